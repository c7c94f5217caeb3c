/*
 * Builds antivirus counters for one AntivirusRole over a time range: the base constructor selects
 * the antivirus schema, the base loads the data, and BuildReportData sums item counts per verdict,
 * keeping only items whose Source equals the role.
 */
using System;
using System.Management.Automation;
using Common.Statistics;
using Enterprise.Statistics.Reports.Model;
using Enterprise.Statistics.Schema;
using Statistics.Reports.Model;
using Statistics.Schema;

namespace Renvilia.Powershell.Report
{
	[Cmdlet("Get", "KSEAVServerStatistics")]
	public class GetRenviliaAntivirusServerStatisticsCmdlet : ServerStatisticsCmdletBase<AntivirusServerStatisticsBaseData>
	{
		/// <summary>
		/// Source filter shared by every count in this cmdlet.
		/// </summary>
		private readonly Predicate<int> _sourceSelector;

		public GetRenviliaAntivirusServerStatisticsCmdlet()
			: base((RenviliaStatisticsSchemaRegistry statisticsSchemaRegistry) => statisticsSchemaRegistry.AntivirusStatisticsSchema)
		{
			// The lambda reads AntivirusRole each time it runs, so it sees the bound parameter
			// even though it is created in the constructor, before parameter binding.
			_sourceSelector = (int source) => source == (int)AntivirusRole;
		}

		/// <summary>
		/// Mandatory; it also decides which data type is returned.
		/// </summary>
		[Parameter(Mandatory = true)]
		public AntivirusStatisticsElementSource AntivirusRole
		{
			get;
			set;
		}

        protected override AntivirusServerStatisticsBaseData BuildReportData(GenericReportStatisticsData<ScanResultReportStatisticsDataItem> statisticsData)
		{
			// NodeTransport gets the base counters only; any other role gets the derived type with
			// PasswordProtectedObjects as well.
			if (AntivirusRole == AntivirusStatisticsElementSource.NodeTransport)
			{
				var transportAntivirusData = new AntivirusServerStatisticsBaseData();
				InitializeBaseStatisticsData(transportAntivirusData, statisticsData);
				return transportAntivirusData;
			}

			var mailboxAntivirusData = new AntivirusServerStatisticsData();
			InitializeBaseStatisticsData(mailboxAntivirusData, statisticsData);
			mailboxAntivirusData.PasswordProtectedObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.PasswordProtected);

			return mailboxAntivirusData;
		}

		/// <summary>
		/// Works like the base helper, with the verdict given as an enum and compared by its
		/// integer value.
		/// </summary>
		private long GetCountBySourceAndVerdict(GenericReportStatisticsData<ScanResultReportStatisticsDataItem> statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict verdictToMatch)
		{
			return GetCountBySourceAndVerdict(statisticsData, _sourceSelector, (int verdict) => verdict == (int)verdictToMatch);
		}

		private void InitializeBaseStatisticsData(AntivirusServerStatisticsBaseData baseData, GenericReportStatisticsData<ScanResultReportStatisticsDataItem> statisticsData)
		{
			// The total counts items whose verdict the validator accepts, unlike the antispam
			// total, which counts every verdict.
			baseData.TotalCheckedObjects = GetCountBySourceAndVerdict(statisticsData, _sourceSelector,
				(int verdict) => BusinessRules.Scanning.BusinessRulesAntivirusVerdictValueValidator.IsKnownAntivirusVerdict(verdict));
			baseData.CleanObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.NoVirus);
			// With role items Infected count 2 and NoVirus count 10, plus an Infected count 5 item
			// from another source, InfectedObjects is 2 and CleanObjects is 10.
			baseData.InfectedObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.Infected);
			baseData.DisinfectedObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.Cured);
			baseData.SuspiciousObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.Suspicious);
			baseData.AttachmentFilteredObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.FilteredContainer);
			baseData.SkippedByLicenseErrorObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.LicenseError);
			baseData.SkippedByProcessingErrorObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.ScanError);
			baseData.SkippedByTimeoutObjects = GetCountBySourceAndVerdict(statisticsData, BusinessRules.Scanning.BusinessRulesAntivirusVerdict.Timeout);
		}
	}
}
