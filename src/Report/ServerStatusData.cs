/*
 * Holds one server's status as reported by GetRenviliaServerStatusCmdlet: license state and
 * expiry, the states of the product components and SQL Server, and the status and issue date of
 * the antivirus and antispam bases.
 */
using System;
using Common.Dashboard;
using Enterprise.Eka.Interfaces.Licensing;

namespace Renvilia.Powershell.Report
{
	public sealed class ServerStatusData
	{
		public string ServerFqdn
		{
			get;
			set;
		}

		public InvalidityReason LicenseStatus
		{
			get;
			set;
		}

		/// <summary>
		/// DateTime.MinValue when no expiration date was reported.
		/// </summary>
		public DateTime LicenseExpirationDate
		{
			get;
			set;
		}

		public ProductComponentState TransportAntivirusStatus
		{
			get;
			set;
		}

		public ProductComponentState MailboxAntivirusStatus
		{
			get;
			set;
		}

		public ProductComponentState AntispamStatus
		{
			get;
			set;
		}

		public ProductComponentState AttachmentFilteringStatus
		{
			get;
			set;
		}

		public ProductComponentState SqlServerStatus
		{
			get;
			set;
		}

		public BasesCumulativeStatus AntivirusBasesCumulativeStatus
		{
			get;
			set;
		}

		/// <summary>
		/// DateTime.MinValue when the server reported no status for these bases.
		/// </summary>
		public DateTime AntivirusBasesIssueDateUtc
		{
			get;
			set;
		}

		public BasesCumulativeStatus AntispamBasesCumulativeStatus
		{
			get;
			set;
		}

		public DateTime AntispamBasesIssueDateUtc
		{
			get;
			set;
		}
	}
}
