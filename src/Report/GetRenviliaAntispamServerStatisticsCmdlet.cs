/*
 * Builds antispam counters for a time range: the base constructor selects the antispam schema, the
 * base loads the data, and BuildReportData sums item counts per verdict over every source.
 */
using System;
using System.Management.Automation;
using BusinessRules.Antispam.Statistics;
using Common.Statistics;
using Enterprise.Statistics.Reports.Model;
using Enterprise.Statistics.Schema;
using Statistics.Reports.Model;
using Statistics.Schema;

namespace Renvilia.Powershell.Report
{
	[Cmdlet("Get", "KSEASServerStatistics")]
	public class GetRenviliaAntispamServerStatisticsCmdlet : ServerStatisticsCmdletBase<AntispamServerStatisticsData>
	{
		/// <summary>
		/// Accepts every source, so all counts span all sources.
		/// </summary>
		private readonly Predicate<int> _sourceSelector = (int source) => true;

		/// <summary>
		/// The schema is chosen once, when the cmdlet is constructed.
		/// </summary>
		public GetRenviliaAntispamServerStatisticsCmdlet()
			: base((RenviliaStatisticsSchemaRegistry statisticsSchemaRegistry) => statisticsSchemaRegistry.AntispamStatisticsSchema)
		{
		}

		/// <summary>
		/// Each property makes its own pass over the entries of the first statistics item.
		/// </summary>
		protected override AntispamServerStatisticsData BuildReportData(GenericReportStatisticsData<ScanResultReportStatisticsDataItem> statisticsData)
		{
			// TotalCheckedMessages matches every verdict, so it also includes the values -1 and
			// -10; with items Spam count 3 and -1 count 2, Total is 5, SpamMessages 3 and
			// NotCheckedMessages 2.
			return new AntispamServerStatisticsData
			{
				TotalCheckedMessages = GetCountBySourceAndVerdict(statisticsData, _sourceSelector, (int verdict) => true),
				CleanMessages = GetCountBySourceAndVerdict(statisticsData, AntispamVerdictForStatistics.Ok),
				SpamMessages = GetCountBySourceAndVerdict(statisticsData, AntispamVerdictForStatistics.Spam),
				ProbableSpamMessages = GetCountBySourceAndVerdict(statisticsData, AntispamVerdictForStatistics.ProbableSpam),
				PhishingMessages = GetCountBySourceAndVerdict(statisticsData, AntispamVerdictForStatistics.Phishing),
				FormalMessages = GetCountBySourceAndVerdict(statisticsData, AntispamVerdictForStatistics.FormalSpam),
				MassMailMessages = GetCountBySourceAndVerdict(statisticsData, AntispamVerdictForStatistics.MassMail),
				TrustedMessages = GetCountBySourceAndVerdict(statisticsData, AntispamVerdictForStatistics.TrustedSender),
				BlackListedMessages = GetCountBySourceAndVerdict(statisticsData, AntispamVerdictForStatistics.InBlackList),
				NotCheckedMessages = GetCountBySourceAndVerdict(statisticsData, _sourceSelector, (int verdict) => verdict == -1 || verdict == -10)
			};
		}

		/// <summary>
		/// Compares each item's verdict with the enum's integer value, over all sources.
		/// </summary>
		private long GetCountBySourceAndVerdict(GenericReportStatisticsData<ScanResultReportStatisticsDataItem> statisticsData, AntispamVerdictForStatistics verdictToMatch)
		{
			return GetCountBySourceAndVerdict(statisticsData, _sourceSelector, (int verdict) => verdict == (int)verdictToMatch);
		}
	}
}
