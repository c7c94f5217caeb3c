/*
 * Base for statistics report cmdlets: the subclass passes a schema selector to the constructor,
 * Execute loads that schema's data for From to To from ServerFqdn, and the subclass turns it into
 * a report through BuildReportData and GetCountBySourceAndVerdict.
 */
using System;
using System.Linq;
using System.Management.Automation;
using System.Net;
using Common.Statistics;
using Enterprise.Common;
using Enterprise.Statistics;
using Enterprise.Statistics.Reports.Model;
using Enterprise.Statistics.Schema;
using Renvilia.TestFacade;
using Statistics.Reports.Model;
using Statistics.Schema;

namespace Renvilia.Powershell.Report
{
	public abstract class ServerStatisticsCmdletBase<TReportData> : ServerReportCmdletBase<TReportData> where TReportData : class
	{
		private readonly StatisticsSchema _statisticsSchema;

		[Parameter(Mandatory = true)]
		public DateTime From
		{
			get;
			set;
		}

		[Parameter(Mandatory = true)]
		public DateTime To
		{
			get;
			set;
		}

		[Parameter]
		public NetworkCredential Credential
		{
			get;
			set;
		}

		/// <summary>
		/// A new registry is built for each cmdlet instance, and only the selected schema is kept.
		/// </summary>
		protected ServerStatisticsCmdletBase(Func<RenviliaStatisticsSchemaRegistry, StatisticsSchema> statisticsSchemaGetter)
		{
			var statisticsSchemaConverter = new StatisticsSchemaConverter();
			var statisticsSchemaRegistry = new RenviliaStatisticsSchemaRegistry(statisticsSchemaConverter);
			_statisticsSchema = statisticsSchemaGetter(statisticsSchemaRegistry);
		}

		protected abstract TReportData BuildReportData(GenericReportStatisticsData<ScanResultReportStatisticsDataItem> statisticsData);

		protected sealed override TReportData Execute()
		{
			using (var serverApi = new ServerApi(new EmptyComponentLogger(), ServerFqdn, Credential))
			{
				// ToUniversalTime treats a DateTime of unspecified kind as local time.
				var statisticsFrom = From.ToUniversalTime();
				var statisticsTo = To.ToUniversalTime();

				// The third argument is the full length of the range, so From 10:00 to 12:00 gives
				// two hours.
				var timeFrame = new TimeFrame(statisticsFrom, statisticsTo, statisticsTo - statisticsFrom);
				var genericStatisticsData = serverApi.ServerReportStatisticsDataLoader.Load(_statisticsSchema, timeFrame);

				return BuildReportData(genericStatisticsData);
			}
		}

		protected static long GetCountBySourceAndVerdict(GenericReportStatisticsData<ScanResultReportStatisticsDataItem> statisticsData, Predicate<int> sourceSelector, Predicate<int> verdictSelector)
		{
			// Only the first StatisticsItems entry is read; an item must pass both predicates to
			// be counted, and with no match the sum is 0.
			return statisticsData.StatisticsItems[0].Items.Where(item => sourceSelector(item.Source) && verdictSelector(item.Verdict)).Sum(item => item.Count);
		}
	}
}
