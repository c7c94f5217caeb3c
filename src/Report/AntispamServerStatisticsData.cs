namespace Renvilia.Powershell.Report
{
	/// <summary>
	/// Antispam counters for a time range, one count per verdict, filled by
	/// GetRenviliaAntispamServerStatisticsCmdlet.
	/// </summary>
	public sealed class AntispamServerStatisticsData
	{
		public long TotalCheckedMessages
		{
			get;
			set;
		}

		public long CleanMessages
		{
			get;
			set;
		}

		public long SpamMessages
		{
			get;
			set;
		}

		public long ProbableSpamMessages
		{
			get;
			set;
		}

		public long FormalMessages
		{
			get;
			set;
		}

		public long BlackListedMessages
		{
			get;
			set;
		}

		public long TrustedMessages
		{
			get;
			set;
		}

		public long MassMailMessages
		{
			get;
			set;
		}

		public long PhishingMessages
		{
			get;
			set;
		}

		public long NotCheckedMessages
		{
			get;
			set;
		}
	}
}
