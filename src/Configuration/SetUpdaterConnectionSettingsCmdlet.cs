/*
 * Sets the updater connection timeout in the configuration of the server or profile that the base
 * class selects. The value is written as given, with no range check.
 */
using System.Management.Automation;
using Enterprise.Configuration;
using Enterprise.Configuration.Subsets.Updates;

namespace Renvilia.Powershell.Configuration
{
	[Cmdlet(VerbsCommon.Set, "RENVILIAUpdaterConnectionSettings")]
	public class SetUpdaterConnectionSettingsCmdlet : RenviliaConfigurationCmdlet
	{
		[Parameter(Mandatory = true)]
		public int ConnectionTimeout { get; set; }

		protected override void ProcessRecord()
		{
			ConfigurationManager.Modify<IUpdaterConnectionSettingsSubset3>(
				subset => subset.ConnectionTimeout = ConnectionTimeout);
		}
	}
}
