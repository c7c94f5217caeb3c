// Stand-in for the server's dashboard: component states and bases statuses read from the server's
// dashboard.json. Licensing stands in for the licence check: it always reports that no valid
// licence key is installed.
using System;
using System.Collections.Generic;
using Enterprise.Common.Updater;
using Enterprise.Eka.Interfaces.Licensing;
using Renvilia.TestFacade;

namespace Enterprise.Eka.Interfaces.Licensing
{
	public enum InvalidityReason
	{
		None,
		KeyNotInstalled,
		KeyExpired
	}
}

namespace Enterprise.Common.Updater
{
	public enum DatabaseType
	{
		Antivirus,
		Antispam
	}
}

namespace Common.Dashboard
{
	public enum ProductComponentState
	{
		NotInstalled,
		Running,
		Stopped,
		Error
	}

	public class ComponentDetails
	{
		public ProductComponentState State { get; set; }
	}

	public class DeploymentDetails
	{
		public ComponentDetails TransportAntivirus { get; set; } = new ComponentDetails();
		public ComponentDetails MailboxAntivirus { get; set; } = new ComponentDetails();
		public ComponentDetails Antispam { get; set; } = new ComponentDetails();
		public ComponentDetails AttachmentFiltering { get; set; } = new ComponentDetails();
		public ComponentDetails SqlServer { get; set; } = new ComponentDetails();
	}

	public class BaseLicensingDetails
	{
		public InvalidityReason LicenseStatus { get; set; }

		public DateTime? LicenseExpirationDate { get; set; }
	}

	public class DatabaseUpdateStatus
	{
		public DatabaseType Type { get; set; }
		public bool IsConsistent { get; set; }
		public int? LastUpdateResultCode { get; set; }
		public bool LastUpdateSucceeded { get; set; }
		public DateTime IssueDate { get; set; }
	}

	public class DashboardBriefData
	{
		public BaseLicensingDetails BaseLicensingDetails { get; set; }

		public DeploymentDetails DeploymentDetails { get; set; } = new DeploymentDetails();

		public List<DatabaseUpdateStatus> DatabaseUpdateStatuses { get; set; } = new List<DatabaseUpdateStatus>();
	}

	public class DashboardDataProvider
	{
		private readonly string _dashboardPath;

		public DashboardDataProvider(string dashboardPath)
		{
			_dashboardPath = dashboardPath;
		}

		public DashboardBriefData ProvideBriefData(bool requestedByScom)
		{
			var data = StubData.ReadJson<DashboardBriefData>(_dashboardPath);
			data.BaseLicensingDetails = new BaseLicensingDetails { LicenseStatus = InvalidityReason.KeyNotInstalled };
			return data;
		}
	}

	public enum BasesAgeStatus
	{
		NotOutdated,
		Outdated,
		Unknown
	}

	public interface IBasesAgeStatusCalculator
	{
		BasesAgeStatus GetBasesAgeStatus(DateTime issueDate);
	}

	/// <summary>
	/// Bases older than the allowed age are outdated; a missing or future issue date is unknown.
	/// </summary>
	public class BasesAgeStatusCalculator : IBasesAgeStatusCalculator
	{
		private readonly TimeSpan _allowedAge;

		public BasesAgeStatusCalculator(TimeSpan allowedAge)
		{
			_allowedAge = allowedAge;
		}

		public BasesAgeStatus GetBasesAgeStatus(DateTime issueDate)
		{
			TimeSpan age = DateTime.UtcNow - issueDate.ToUniversalTime();
			if (issueDate == DateTime.MinValue || age < TimeSpan.Zero)
				return BasesAgeStatus.Unknown;
			return age > _allowedAge ? BasesAgeStatus.Outdated : BasesAgeStatus.NotOutdated;
		}
	}
}
