/*
 * Starts the backgroundScanning task on the server through the ServerApi that the base class
 * opens.
 */
using System.Management.Automation;

namespace Renvilia.Powershell
{
	[Cmdlet("Start", "BackgroundScanning")]
	public sealed class StartBackgroundScanningCmdlet : ServerCmdletBase
	{
		protected override void Process()
		{
			ServerApi.RemoteTaskManager.RunTask("backgroundScanning");
		}
	}
}
