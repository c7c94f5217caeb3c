/*
 * Checks that -Profile sends configuration changes to the profile's own folder and to no server.
 * It also checks that an unknown profile, or both targets at once, are refused.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Renvilia.Powershell.Tests
{
	public class ProfileTests
	{
		[Fact]
		public void ProfileConfigurationIsChangedInTheProfileStoreAlone()
		{
			using (var shell = new Shell())
			{
				// Each cmdlet writes an XML file named after its subset interface under
				// profiles/Branch.
				shell.Run("Set-RENVILIAUpdaterConnectionSettings -Profile Branch -ConnectionTimeout 60");
				shell.Run("Add-KSEAVFileMaskWhiteList -Profile Branch -Mask '*.tmp'");
				shell.Run("Add-RENVILIAAntiSpamBlackListItem -Profile Branch -Type IPAddress -Value 198.51.100.7");
				shell.Run("Add-RENVILIAAntiSpamBlackListItem -Profile Branch -Type IPAddress -Value 198.51.100.8");

				// The profile is named branch here and BRANCH below, so profile names are matched
				// ignoring case.
				Assert.Equal(new object[] { "198.51.100.7", "198.51.100.8" }, shell.Run("Get-RENVILIAAntiSpamBlackList -Profile branch | ForEach-Object ItemValue").Select(item => item.BaseObject));
				Assert.Contains("*.tmp", File.ReadAllText(shell.DataPath("profiles", "Branch", "IAntivirusExclusionSettings3.xml")));
				Assert.Contains("<ConnectionTimeout>60</ConnectionTimeout>", File.ReadAllText(shell.DataPath("profiles", "Branch", "IUpdaterConnectionSettingsSubset3.xml")));
				// The search covers every server folder, so a stray write to any server fails the
				// test.
				Assert.Empty(Directory.GetFiles(shell.DataPath("servers"), "I*Settings*", SearchOption.AllDirectories));

				shell.Run("Get-RENVILIAAntiSpamBlackList -Profile BRANCH | Where-Object ItemValue -eq 198.51.100.7 | Remove-RENVILIAAntiSpamBlackListItem -Profile Branch");

				Assert.Equal("198.51.100.8", shell.Run("Get-RENVILIAAntiSpamBlackList -Profile Branch")[0].Properties["ItemValue"].Value);
			}
		}

		[Theory]
		[InlineData("-Profile Head", "Profile not found.")]
		[InlineData("-Profile Branch -Server S", "Please provide Server or Profile attribute exclusively.")]
		public void UnknownOrDoubleTargetIsRefused(string target, string message)
		{
			using (var shell = new Shell())
			{
				Assert.Equal(message, shell.Fails("Set-RENVILIAUpdaterConnectionSettings -ConnectionTimeout 60 " + target));

				// Even on refusal nothing is written, neither for the profile nor for S.
				Assert.False(Directory.Exists(shell.DataPath("profiles", "Branch")));
				Assert.Empty(Directory.GetFiles(shell.DataPath("servers", "S")));
			}
		}
	}
}
