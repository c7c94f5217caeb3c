/*
 * Gives removal cmdlets one shared flow inside a single Modify call. It asks the subclass for the
 * item, removes it and writes a verbose message. If the lookup returns null, it throws an
 * ArgumentException that names the item.
 */
using Enterprise.Configuration;

namespace Renvilia.Powershell.Configuration
{
	public abstract class RemoveItemFromSubsetListBase<TSubset, TSubsetItem> : RenviliaConfigurationCmdlet
		where TSubsetItem : class
	{
		protected override void ProcessRecord()
		{
			ConfigurationManager.Modify<TSubset>(subset =>
				{
					TSubsetItem excludedItem = FindExcludedItem(subset);

					if (excludedItem != null)
					{
						RemoveExcludedItem(subset, excludedItem);
						WriteVerbose("The item succesfully removed from the list");
					}
					else
					{
						throw new System.ArgumentException("The '" + GetRemovingItemName() + "' item was not found.");
					}
				});
		}

		protected abstract string GetRemovingItemName();
		protected abstract TSubsetItem FindExcludedItem(TSubset subset);
		protected abstract void RemoveExcludedItem(TSubset subset, TSubsetItem item);
	}
}
