// Stand-in for the server's statistics store and its schemas: the records of the server's
// statistics.json, summed per step of the requested time frame.
using System;
using System.Collections.Generic;
using System.Linq;
using Enterprise.Statistics;
using Enterprise.Statistics.Reports.Model;
using Enterprise.Statistics.Schema;
using Renvilia.TestFacade;
using Statistics.Reports.Model;
using Statistics.Schema;

namespace BusinessRules.Antispam.Statistics
{
	public enum AntispamVerdictForStatistics
	{
		Ok,
		Spam,
		ProbableSpam,
		Phishing,
		FormalSpam,
		MassMail,
		TrustedSender,
		InBlackList
	}
}

namespace BusinessRules.Scanning
{
	public enum BusinessRulesAntivirusVerdict
	{
		NoVirus,
		Infected,
		Cured,
		Suspicious,
		FilteredContainer,
		LicenseError,
		ScanError,
		Timeout,
		PasswordProtected
	}

	public static class BusinessRulesAntivirusVerdictValueValidator
	{
		public static bool IsKnownAntivirusVerdict(int verdict)
		{
			return Enum.IsDefined(typeof(BusinessRulesAntivirusVerdict), verdict);
		}
	}
}

namespace Enterprise.Statistics
{
	public class TimeFrame
	{
		public TimeFrame(DateTime from, DateTime to, TimeSpan step)
		{
			From = from;
			To = to;
			Step = step;
		}

		public DateTime From { get; private set; }

		public DateTime To { get; private set; }

		public TimeSpan Step { get; private set; }
	}
}

namespace Enterprise.Statistics.Schema
{
	public class StatisticsSchema
	{
		public StatisticsSchema(string name)
		{
			Name = name;
		}

		/// <summary>
		/// The Schema value of the records that belong to this schema.
		/// </summary>
		public string Name { get; private set; }
	}
}

namespace Statistics.Schema
{
	public class StatisticsSchemaConverter
	{
		public StatisticsSchema Convert(string schemaName)
		{
			return new StatisticsSchema(schemaName);
		}
	}
}

namespace Enterprise.Statistics.Reports.Model
{
	public class ReportStatisticsItem<TItem>
	{
		public List<TItem> Items { get; set; }
	}

	public class GenericReportStatisticsData<TItem>
	{
		/// <summary>
		/// One item per step of the time frame.
		/// </summary>
		public List<ReportStatisticsItem<TItem>> StatisticsItems { get; } = new List<ReportStatisticsItem<TItem>>();
	}
}

namespace Statistics.Reports.Model
{
	public class ScanResultReportStatisticsDataItem
	{
		public int Source { get; set; }
		public int Verdict { get; set; }
		public long Count { get; set; }
	}
}

namespace Common.Statistics
{
	public enum AntivirusStatisticsElementSource
	{
		NodeTransport,
		NodeMailbox
	}

	public class RenviliaStatisticsSchemaRegistry
	{
		public RenviliaStatisticsSchemaRegistry(StatisticsSchemaConverter converter)
		{
			AntispamStatisticsSchema = converter.Convert("Antispam");
			AntivirusStatisticsSchema = converter.Convert("Antivirus");
		}

		public StatisticsSchema AntispamStatisticsSchema { get; private set; }

		public StatisticsSchema AntivirusStatisticsSchema { get; private set; }
	}

	/// <summary>
	/// One statistics.json record: a count of one source and verdict, at a UTC time.
	/// </summary>
	public class StatisticsRecord : ScanResultReportStatisticsDataItem
	{
		public string Schema { get; set; }

		public DateTime TimeUtc { get; set; }
	}

	public class ServerReportStatisticsDataLoader
	{
		private readonly string _statisticsPath;

		public ServerReportStatisticsDataLoader(string statisticsPath)
		{
			_statisticsPath = statisticsPath;
		}

		public GenericReportStatisticsData<ScanResultReportStatisticsDataItem> Load(StatisticsSchema schema, TimeFrame timeFrame)
		{
			var records = StubData.ReadJson<List<StatisticsRecord>>(_statisticsPath).Where(record => record.Schema == schema.Name).ToList();
			var data = new GenericReportStatisticsData<ScanResultReportStatisticsDataItem>();
			for (DateTime stepFrom = timeFrame.From; stepFrom < timeFrame.To; stepFrom += timeFrame.Step)
			{
				DateTime stepTo = stepFrom + timeFrame.Step;
				data.StatisticsItems.Add(new ReportStatisticsItem<ScanResultReportStatisticsDataItem>
				{
					Items = records.Where(record => record.TimeUtc >= stepFrom && record.TimeUtc < stepTo)
						.GroupBy(record => new { record.Source, record.Verdict })
						.Select(group => new ScanResultReportStatisticsDataItem { Source = group.Key.Source, Verdict = group.Key.Verdict, Count = group.Sum(record => record.Count) })
						.ToList()
				});
			}
			return data;
		}
	}
}
