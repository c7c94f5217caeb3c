/*
 * Starts the background scanning task behind a password check, passing IfAuthorized a prompt, a
 * no-password message and the action to run.
 */
using System.Management.Automation;
using Enterprise.Automation.AdvancedProtection;
using Enterprise.Logging;
using Renvilia.TestFacade;

namespace Renvilia.Powershell.Certification
{
	[Cmdlet("Start", "BackgroundScanTask")]
	public class StartBackgroundScanTaskCommand : AdvancedSecurityUsingCommandBase
	{
		protected override void ProcessAdvancedProtection()
		{
			IfAuthorized(
				"Для запуска фонового сканирования введите пароль: ",
				"Чтобы запустить фоновое сканирование сначала установите пароль.",
				() => {
					using (var serverApi = new ServerApi(new ConsoleComponentLogger()))
					{
						serverApi.RemoteTaskManager.RunTask("backgroundScanning");
					}
				// Runs only after RunTask returns without throwing and the connection is disposed.
				WriteObject("Фоновое сканирование запущено.");
			});
		}
	}
}
