
/*
 * Base for cmdlets that list items from a configuration subset; GetList extracts the array, and
 * each item is written separately.
 */
using System.Management.Automation;

namespace Renvilia.Powershell.Configuration
{
	public abstract class GetSubsetListBase<TSubset, TSubsetItem> : RenviliaConfigurationCmdlet
	{
		protected abstract TSubsetItem[] GetList(TSubset subset);

		protected override void ProcessRecord()
		{
			WriteObject(GetList(ConfigurationManager.Load<TSubset>()), enumerateCollection: true);
		}
	}
}
