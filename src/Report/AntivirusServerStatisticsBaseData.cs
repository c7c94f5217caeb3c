/*
 * Antivirus counters for a time range, one per verdict, returned as is for the NodeTransport role.
 */
namespace Renvilia.Powershell.Report
{
	public class AntivirusServerStatisticsBaseData
	{
		/// <summary>
		/// Counts items with any known verdict, computed on its own rather than as the sum of the
		/// other fields.
		/// </summary>
		public long TotalCheckedObjects
		{
			get;
			set;
		}

		public long CleanObjects
		{
			get;
			set;
		}

		public long InfectedObjects
		{
			get;
			set;
		}

		public long DisinfectedObjects
		{
			get;
			set;
		}

		public long SuspiciousObjects
		{
			get;
			set;
		}

		public long AttachmentFilteredObjects
		{
			get;
			set;
		}

		public long SkippedByLicenseErrorObjects
		{
			get;
			set;
		}

		public long SkippedByTimeoutObjects
		{
			get;
			set;
		}

		public long SkippedByProcessingErrorObjects
		{
			get;
			set;
		}
	}
}
