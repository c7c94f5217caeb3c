
/*
 * Base for cmdlets that add one item to a list in a configuration subset: the subclass creates the
 * item, tests for a duplicate and inserts it, all inside ConfigurationManager.Modify.
 */
using System.Management.Automation;
using Enterprise.Configuration;

namespace Renvilia.Powershell.Configuration
{
	public abstract class AddItemToSubsetListBase<TSubset, TSubsetItem> : RenviliaConfigurationCmdlet
	{
		protected abstract bool DoesAlreadyExist(TSubset subset, TSubsetItem value);
		protected abstract void AddItem(TSubset subset, TSubsetItem newItem);
		protected abstract TSubsetItem CreateItem();

		protected override void ProcessRecord()
		{
			ConfigurationManager.Modify<TSubset>(subset =>
			{
				var newSubsetItem = CreateItem();
				if (!DoesAlreadyExist(subset, newSubsetItem))
				{
					AddItem(subset, newSubsetItem);
					WriteVerbose("The item was succesfully added to the list");
				}
				else
				{
					// A duplicate is reported only in verbose output, not as an error.
					WriteVerbose("The item already exists in the list");
				}
			});
		}
	}
}
