using System;
using System.IO;
using System.Linq;
using Common.Dashboard;
using Enterprise.Eka.Interfaces.Licensing;
using Renvilia.Powershell.Report;
using Xunit;

namespace Renvilia.Powershell.Tests
{
	public class ReportTests
	{
		/// <summary>
		/// This one-day range is shared by the statistics tests; its start is included and its end
		/// excluded.
		/// </summary>
		private const string FirstDecember = " -From 2026-12-01T00:00:00Z -To 2026-12-02T00:00:00Z";

		[Fact]
		public void ServerStatusReportsComponentsLicenceAndBases()
		{
			using (var shell = new Shell())
			{
				var status = (ServerStatusData)shell.Run("Get-RENVILIAServerStatus -ServerFqdn mail1 -RequestedByScom")[0].BaseObject;

				Assert.Equal("mail1", status.ServerFqdn);
				// With no key installed, the expiration date is expected to be DateTime.MinValue.
				Assert.Equal(InvalidityReason.KeyNotInstalled, status.LicenseStatus);
				Assert.Equal(DateTime.MinValue, status.LicenseExpirationDate);
				Assert.Equal(
					new[] { ProductComponentState.Running, ProductComponentState.Stopped, ProductComponentState.Running, ProductComponentState.NotInstalled, ProductComponentState.Running },
					new[] { status.TransportAntivirusStatus, status.MailboxAntivirusStatus, status.AntispamStatus, status.AttachmentFilteringStatus, status.SqlServerStatus });
				Assert.Equal(BasesCumulativeStatus.Outdated, status.AntivirusBasesCumulativeStatus);
				// DateTime equality compares ticks only, so the expected value needs no
				// DateTimeKind.
				Assert.Equal(new DateTime(2026, 11, 20, 3, 0, 0), status.AntivirusBasesIssueDateUtc);
				Assert.Equal(BasesCumulativeStatus.Error, status.AntispamBasesCumulativeStatus);
			}
		}

		/// <summary>
		/// An inconsistent base, or a consistent one whose last result code is non-zero, gives
		/// Error. A null code with a base issued an hour ago gives UpToDate. A successful update
		/// whose base was issued 240 hours, that is ten days, ago gives Outdated, while one issued
		/// a day in the future gives Error.
		/// </summary>
		[Theory]
		[InlineData(false, "null", false, -1, BasesCumulativeStatus.Error)]
		[InlineData(true, "2", false, -1, BasesCumulativeStatus.Error)]
		[InlineData(true, "null", false, -1, BasesCumulativeStatus.UpToDate)]
		[InlineData(true, "0", true, -240, BasesCumulativeStatus.Outdated)]
		[InlineData(true, "0", true, 24, BasesCumulativeStatus.Error)]
		public void BasesStatusFollowsConsistencyLastUpdateAndAge(bool isConsistent, string resultCode, bool succeeded, int issueHours, BasesCumulativeStatus expected)
		{
			using (var shell = new Shell())
			{
				// The file replaces S's dashboard data with one antivirus entry. resultCode is
				// spliced in raw, so "null" becomes a JSON null.
				File.WriteAllText(shell.DataPath("servers", "S", "dashboard.json"), "{ \"DatabaseUpdateStatuses\": [ { \"Type\": \"Antivirus\", \"IsConsistent\": " + isConsistent.ToString().ToLower()
					+ ", \"LastUpdateResultCode\": " + resultCode + ", \"LastUpdateSucceeded\": " + succeeded.ToString().ToLower() + ", \"IssueDate\": \"" + DateTime.UtcNow.AddHours(issueHours).ToString("o") + "\" } ] }");

				var status = (ServerStatusData)shell.Run("Get-RENVILIAServerStatus -ServerFqdn S")[0].BaseObject;

				Assert.Equal(expected, status.AntivirusBasesCumulativeStatus);
				// With no antispam entry, the antispam status is NotAvailable and its issue date
				// is DateTime.MinValue.
				Assert.Equal(BasesCumulativeStatus.NotAvailable, status.AntispamBasesCumulativeStatus);
				Assert.Equal(DateTime.MinValue, status.AntispamBasesIssueDateUtc);
			}
		}

		[Fact]
		public void AntispamStatisticsCountEachVerdictInTheRange()
		{
			using (var shell = new Shell())
			{
				var data = (AntispamServerStatisticsData)shell.Run("Get-KSEASServerStatistics -ServerFqdn mail1" + FirstDecember)[0].BaseObject;

				Assert.Equal(new long[] { 170, 150, 14, 3, 3, 0 }, new[] { data.TotalCheckedMessages, data.CleanMessages, data.SpamMessages, data.BlackListedMessages, data.NotCheckedMessages, data.PhishingMessages });
			}
		}

		[Fact]
		public void AntivirusStatisticsCountTheRolesRecordsWithKnownVerdicts()
		{
			using (var shell = new Shell())
			{
				var transport = shell.Run("Get-KSEAVServerStatistics -ServerFqdn mail1 -AntivirusRole NodeTransport" + FirstDecember)[0].BaseObject;
				var mailbox = (AntivirusServerStatisticsData)shell.Run("Get-KSEAVServerStatistics -ServerFqdn mail1 -AntivirusRole NodeMailbox" + FirstDecember)[0].BaseObject;

				// The transport role yields exactly AntivirusServerStatisticsBaseData, while the
				// mailbox role yields AntivirusServerStatisticsData with the extra counters.
				Assert.Equal(typeof(AntivirusServerStatisticsBaseData), transport.GetType());
				var transportData = (AntivirusServerStatisticsBaseData)transport;
				Assert.Equal(new long[] { 204, 200, 4 }, new[] { transportData.TotalCheckedObjects, transportData.CleanObjects, transportData.InfectedObjects });
				Assert.Equal(new long[] { 86, 80, 1, 5 }, new[] { mailbox.TotalCheckedObjects, mailbox.CleanObjects, mailbox.DisinfectedObjects, mailbox.PasswordProtectedObjects });
			}
		}

		[Fact]
		public void StatisticsRangeIncludesItsStartAndExcludesItsEnd()
		{
			using (var shell = new Shell())
			{
				// The counts 1, 2, 4 and 8 mark the four records. Only the second and third
				// timestamps fall inside the range, so SpamMessages must be 2 + 4 = 6, with
				// verdict 1 expected to count as spam.
				File.WriteAllText(shell.DataPath("servers", "S", "statistics.json"), "[" + string.Join(",", new[] { "2026-11-30T23:59:59Z", "2026-12-01T00:00:00Z", "2026-12-01T23:59:59Z", "2026-12-02T00:00:00Z" }
					.Select((time, index) => "{ \"Schema\": \"Antispam\", \"TimeUtc\": \"" + time + "\", \"Verdict\": 1, \"Count\": " + (1 << index) + " }")) + "]");

				var data = (AntispamServerStatisticsData)shell.Run("Get-KSEASServerStatistics -ServerFqdn S" + FirstDecember)[0].BaseObject;

				Assert.Equal(2 + 4, data.SpamMessages);
			}
		}

		[Fact]
		public void UnknownServerIsNotReachable()
		{
			using (var shell = new Shell())
			{
				Assert.Equal("Server 'T' is not reachable.", shell.Fails("Get-RENVILIAServerStatus -ServerFqdn T"));
			}
		}
	}
}
