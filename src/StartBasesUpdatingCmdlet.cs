/*
 * Starts antivirus or antispam bases updating on the server, or both when both switches are set,
 * with antivirus first.
 */
using System.Management.Automation;
using Enterprise.Common;

namespace Renvilia.Powershell
{
	[Cmdlet("Start", "BasesUpdating")]
	public sealed class StartBasesUpdatingCmdlet : ServerCmdletBase
	{
		[Parameter]
		public SwitchParameter Antivirus
		{
			get;
			set;
		}

		[Parameter]
		public SwitchParameter Antispam
		{
			get;
			set;
		}

		protected override void Process()
		{
			// With neither switch the guard check fails before any task starts.
			Guard.CheckTrue(Antivirus || Antispam, "Select Antivirus or Antispam switch");

			if (Antivirus)
			{
				ServerApi.RemoteTaskManager.RunTask("antivirusUpdating");
			}

			if (Antispam)
			{
				ServerApi.RemoteTaskManager.RunTask("antispamUpdating");
			}
		}
	}
}
