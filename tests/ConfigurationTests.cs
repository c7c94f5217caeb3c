/*
 * Covers module-wide behaviour: the exported cmdlet count, replacing the updater timeout, keeping
 * the two antivirus exclusion flags apart, and refusing an unreachable server or a missing target.
 */
using System.IO;
using Enterprise.Configuration.Subsets.Updates;
using Xunit;

namespace Renvilia.Powershell.Tests
{
	public class ConfigurationTests
	{
		[Fact]
		public void ModuleExportsEveryCmdlet()
		{
			using (var shell = new Shell())
			{
				// Adding or removing a cmdlet changes this expected count of 24.
				Assert.Equal(24, (int)shell.Run("(Get-Command -Module Renvilia.Powershell).Count")[0].BaseObject);
			}
		}

		[Fact]
		public void UpdaterConnectionTimeoutIsStoredAndReplaced()
		{
			using (var shell = new Shell())
			{
				shell.Run("Set-RENVILIAUpdaterConnectionSettings -Server S -ConnectionTimeout 30");
				Assert.Equal(30, shell.Stored<IUpdaterConnectionSettingsSubset3>("S").ConnectionTimeout);

				shell.Run("Set-RENVILIAUpdaterConnectionSettings -Server S -ConnectionTimeout 45");
				Assert.Equal(45, shell.Stored<IUpdaterConnectionSettingsSubset3>("S").ConnectionTimeout);
			}
		}

		[Theory]
		[InlineData("Set-KSEAVFileMaskWhiteListFlag", "Set-KSEAVRecipientWhiteListFlag")]
		[InlineData("Set-KSEAVRecipientWhiteListFlag", "Set-KSEAVFileMaskWhiteListFlag")]
		public void ExclusionFlagIsReadAndWrittenApartFromTheOther(string flagCmdlet, string otherFlagCmdlet)
		{
			using (var shell = new Shell())
			{
				// Without -Enabled the cmdlet returns the current flag, which is false before any
				// write.
				Assert.Equal(false, shell.Run(flagCmdlet + " -Server S")[0].BaseObject);

				shell.Run(flagCmdlet + " -Server S -Enabled $true");

				Assert.Equal(true, shell.Run(flagCmdlet + " -Server S")[0].BaseObject);
				// Both flags live in one stored settings object, so writing one must leave the
				// other unchanged.
				Assert.Equal(false, shell.Run(otherFlagCmdlet + " -Server S")[0].BaseObject);
			}
		}

		[Fact]
		public void UnreachableServerOrNoTargetIsRefused()
		{
			using (var shell = new Shell())
			{
				// The error names the server in quotes, and no folder is created for it.
				Assert.Contains("'T'", shell.Fails("Set-KSEAVFileMaskWhiteListFlag -Server T -Enabled $true"));
				Assert.False(Directory.Exists(shell.DataPath("servers", "T")));

				Assert.Equal("Please provide Server or Profile attribute.", shell.Fails("Set-RENVILIAUpdaterConnectionSettings -ConnectionTimeout 30"));
				Assert.Empty(Directory.GetFiles(shell.DataPath("servers", "S")));
			}
		}
	}
}
