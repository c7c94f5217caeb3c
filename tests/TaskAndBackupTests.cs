/*
 * Tests drive the module's cmdlets through a fresh Shell each and check their effects in the
 * copied data: started tasks land in servers/<server>/tasks.json, and backups are read from
 * servers/<server>/backup as metadata.json and <id>.bin files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using BackupServices.ClientFacade;
using Renvilia.TestFacade;
using Xunit;

namespace Renvilia.Powershell.Tests
{
	public class TaskAndBackupTests
	{
		private static string[] Tasks(Shell shell, string server)
		{
			string log = shell.DataPath("servers", server, "tasks.json");
			// With no tasks.json, an empty array is returned, so "nothing started" shows as length
			// zero instead of an exception.
			return File.Exists(log) ? JsonSerializer.Deserialize<StartedTask[]>(File.ReadAllText(log)).Select(task => task.Name).ToArray() : new string[0];
		}

		[Fact]
		public void BackgroundScanningStartsOnTheGivenOrLocalServer()
		{
			using (var shell = new Shell())
			{
				// The second call names no server and is expected to record its task under
				// localhost.
				shell.Run("Start-BackgroundScanning -ServerAddress S; Start-BackgroundScanning");

				Assert.Equal(new[] { "backgroundScanning" }, Tasks(shell, "S"));
				Assert.Equal(new[] { "backgroundScanning" }, Tasks(shell, "localhost"));
			}
		}

		[Fact]
		public void BasesUpdatingStartsTheSelectedUpdatesInOrder()
		{
			using (var shell = new Shell())
			{
				shell.Run("Start-BasesUpdating -ServerAddress S -Antivirus -Antispam; Start-BasesUpdating -ServerAddress S -Antispam");

				Assert.Equal("Select Antivirus or Antispam switch", shell.Fails("Start-BasesUpdating -ServerAddress S"));
				// Antivirus comes before antispam within one call, and the rejected call adds
				// nothing, giving exactly three entries.
				Assert.Equal(new[] { "antivirusUpdating", "antispamUpdating", "antispamUpdating" }, Tasks(shell, "S"));
			}
		}

		[Theory]
		[InlineData(null, "Чтобы запустить фоновое сканирование сначала установите пароль.", 0)]
		[InlineData("secret", "Wrong password.", 0)]
		[InlineData("opensesame", "Фоновое сканирование запущено.", 1)]
		public void ScanTaskStartsOnlyWithTheRightPassword(string storedPassword, string message, int started)
		{
			var host = new AnsweringHost("opensesame");
			using (var shell = new Shell(host))
			{
				// With no stored password, no advanced-protection.json is written; the hex SHA-256
				// of the UTF-8 text goes into PasswordSha256.
				if (storedPassword != null)
					shell.Run("@{ PasswordSha256 = [Convert]::ToHexString([Security.Cryptography.SHA256]::HashData([Text.Encoding]::UTF8.GetBytes('" + storedPassword
						+ "'))) } | ConvertTo-Json | Set-Content $env:RENVILIA_STUB_DATA/servers/localhost/advanced-protection.json");

				// Error and warning streams are merged into output, so the single expected message
				// is caught whichever stream carries it.
				var output = shell.Run("Start-BackgroundScanTask 2>&1 3>&1").Select(item => item.ToString());

				Assert.Equal(message, output.Single());
				Assert.Equal(started, Tasks(shell, "localhost").Length);
				// The password prompt must appear only when a password is stored.
				Assert.Equal(storedPassword != null, host.Written.Contains("Для запуска фонового сканирования введите пароль: "));
			}
		}

		[Theory]
		[InlineData("", new[] { 100, 100, 50 })]
		[InlineData(" -SizeLimit 150", new[] { 100, 100 })]
		[InlineData(" -SizeLimit 100", new[] { 100 })]
		public void BackupMetadataIsPagedByIdUpToTheSizeLimit(string sizeLimit, int[] pageSizes)
		{
			using (var shell = new Shell())
			{
				Directory.CreateDirectory(shell.DataPath("servers", "S", "backup"));
				File.WriteAllText(shell.DataPath("servers", "S", "backup", "metadata.json"),
					JsonSerializer.Serialize(Enumerable.Range(1, 250).Reverse().Select(id => new BackupMetadata { MetadataId = id })));

				var pages = shell.Run("Get-RENVILIABackupMetadata -Server S" + sizeLimit).Select(page => (BackupMetadata[])page.BaseObject).ToArray();

				// Pages hold at most 100 items, and paging stops once the limit is reached: with
				// 150, 100 is below it, so a second page follows, and 200 meets it.
				Assert.Equal(pageSizes, pages.Select(page => page.Length));
				Assert.Equal(Enumerable.Range(1, pageSizes.Sum()).Select(id => (long)id), pages.SelectMany(page => page).Select(metadata => metadata.MetadataId));
			}
		}

		[Fact]
		public void BackupItemIsWrittenByteForByte()
		{
			using (var shell = new Shell())
			{
				byte[] stored = new byte[10000];
				// A fixed seed keeps the 10000 bytes the same on every run.
				new Random(7).NextBytes(stored);
				Directory.CreateDirectory(shell.DataPath("servers", "S", "backup"));
				File.WriteAllBytes(shell.DataPath("servers", "S", "backup", "7.bin"), stored);
				string file = shell.DataPath("out.bin");

				shell.Run("Get-RENVILIABackupItem -Server S -ObjectId 7 -FileName '" + file + "'");

				Assert.Equal(stored, File.ReadAllBytes(file));
				// A relative FileName is resolved against the PowerShell location set here, so the
				// file lands in the servers folder.
				shell.Run("Set-Location '" + shell.DataPath("servers") + "'; Get-RENVILIABackupItem -Server S -ObjectId 7 -FileName out.bin");
				Assert.Equal(stored, File.ReadAllBytes(shell.DataPath("servers", "out.bin")));
				Assert.Equal("Backup object 9 was not found.", shell.Fails("Get-RENVILIABackupItem -Server S -ObjectId 9 -FileName '" + file + "'"));
			}
		}
	}
}
