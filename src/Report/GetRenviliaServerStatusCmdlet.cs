/*
 * Reports one server's status: Execute connects with ServerApi, fetches the brief dashboard data,
 * and maps license, component states and antivirus and antispam bases into a ServerStatusData,
 * turning missing values into DateTime.MinValue or BasesCumulativeStatus.NotAvailable.
 */
using System;
using System.Management.Automation;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using Common.Dashboard;
using Enterprise.Common;
using Enterprise.Common.Updater;
using Enterprise.Eka.Interfaces.Licensing;
using Renvilia.TestFacade;

namespace Renvilia.Powershell.Report
{
	[Cmdlet("Get", "RENVILIAServerStatus")]
	public class GetRenviliaServerStatusCmdlet : ServerReportCmdletBase<ServerStatusData>
	{
        /// <summary>
        /// Maps the calculator's age result to the reported status; an age value outside these
        /// three keys makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<BasesAgeStatus, BasesCumulativeStatus> _basesAgeStatusToCumulativeStatusDictionary = new Dictionary<BasesAgeStatus, BasesCumulativeStatus>
		{
            { BasesAgeStatus.NotOutdated, BasesCumulativeStatus.UpToDate },
            { BasesAgeStatus.Outdated, BasesCumulativeStatus.Outdated },
            { BasesAgeStatus.Unknown, BasesCumulativeStatus.Error }
		};

		/// <summary>
		/// Passed to ServerApi together with ServerFqdn; it is null when not given.
		/// </summary>
		[Parameter]
		public NetworkCredential Credential
		{
			get;
			set;
		}

		[Parameter]
		public SwitchParameter RequestedByScom
		{
			get;
			set;
		}

		/// <summary>
		/// All reads happen inside the using block, before the connection is disposed;
		/// RequestedByScom reaches ProvideBriefData as a plain bool.
		/// </summary>
		protected override ServerStatusData Execute()
		{
			using (var serverApi = new ServerApi(new EmptyComponentLogger(), ServerFqdn, Credential))
			{
				var dashboardData = serverApi.DashboardDataProvider.ProvideBriefData(RequestedByScom.IsPresent);

				return new ServerStatusData
				{
					ServerFqdn = ServerFqdn,

					LicenseStatus = dashboardData.BaseLicensingDetails.LicenseStatus,
					LicenseExpirationDate = GetLicenseExpirationDate(dashboardData),

					TransportAntivirusStatus = dashboardData.DeploymentDetails.TransportAntivirus.State,
					MailboxAntivirusStatus = dashboardData.DeploymentDetails.MailboxAntivirus.State,

					AntispamStatus = dashboardData.DeploymentDetails.Antispam.State,
					AttachmentFilteringStatus = dashboardData.DeploymentDetails.AttachmentFiltering.State,

					SqlServerStatus = dashboardData.DeploymentDetails.SqlServer.State,

					AntivirusBasesCumulativeStatus = GetBasesStatus(dashboardData, DatabaseType.Antivirus, serverApi.AntivirusBasesAgeStatusCalculator),
					AntivirusBasesIssueDateUtc = GetBasesIssueDate(dashboardData, DatabaseType.Antivirus) ?? DateTime.MinValue,

					AntispamBasesCumulativeStatus = GetBasesStatus(dashboardData, DatabaseType.Antispam, serverApi.AntispamBasesAgeStatusCalculator),
					AntispamBasesIssueDateUtc = GetBasesIssueDate(dashboardData, DatabaseType.Antispam) ?? DateTime.MinValue
				};
			}
		}

		/// <summary>
		/// Checks run in order: no status of this type gives NotAvailable, an inconsistent one
		/// gives Error, a recorded failed last update gives Error, and otherwise the age of
		/// IssueDate decides.
		/// </summary>
		private BasesCumulativeStatus GetBasesStatus(DashboardBriefData dashboardData, DatabaseType databaseType, IBasesAgeStatusCalculator basesAgeStatusCalculator)
		{
			// SingleOrDefault throws InvalidOperationException if two statuses share the type.
			var databaseUpdateStatus = dashboardData.DatabaseUpdateStatuses.SingleOrDefault(status => status.Type == databaseType);

			if (databaseUpdateStatus == null)
			{
				return BasesCumulativeStatus.NotAvailable;
			}
			if (!databaseUpdateStatus.IsConsistent)
			{
				return BasesCumulativeStatus.Error;
			}

			// With no LastUpdateResultCode this check is skipped, and the status can still be
			// UpToDate from its age alone.
			if (databaseUpdateStatus.LastUpdateResultCode.HasValue && !databaseUpdateStatus.LastUpdateSucceeded)
			{
				return BasesCumulativeStatus.Error;
			}

			var basesAgeStatus = basesAgeStatusCalculator.GetBasesAgeStatus(databaseUpdateStatus.IssueDate);
			return _basesAgeStatusToCumulativeStatusDictionary[basesAgeStatus];
		}

		private static DateTime GetLicenseExpirationDate(DashboardBriefData dashboardData)
		{
			var licenseExpirationDate = dashboardData.BaseLicensingDetails.LicenseExpirationDate;

			// A missing expiration date is reported as DateTime.MinValue.
			if (!licenseExpirationDate.HasValue)
			{
				return DateTime.MinValue;
			}
			else
			{
				return licenseExpirationDate.Value;
			}
		}

		private static DateTime? GetBasesIssueDate(DashboardBriefData dashboardData, DatabaseType databaseType)
		{
			var databaseUpdateStatus = dashboardData.DatabaseUpdateStatuses.SingleOrDefault(status => status.Type == databaseType);
			// Null here becomes DateTime.MinValue in Execute.
			if (databaseUpdateStatus == null)
			{
				return null;
			}
			else
			{
				return databaseUpdateStatus.IssueDate;
			}
		}
	}
}
