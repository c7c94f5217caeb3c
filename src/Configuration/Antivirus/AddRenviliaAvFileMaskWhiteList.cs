/*
 * Adds a file mask to the mask list of the antivirus exclusion subset. It gives its base class
 * three hooks: one builds the item from Mask, one tests for an equal mask already listed, and one
 * appends the item.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Configuration.SecurityForExchange.Antivirus;
using Enterprise.Configuration;
using Enterprise.Configuration.Subsets.Miscellaneous;

namespace Renvilia.Powershell.Configuration.Antivirus
{
	[Cmdlet(VerbsCommon.Add, "KSEAVFileMaskWhiteList")]
	public class AddRenviliaAvFileMaskWhiteList : AddItemToSubsetListBase<IAntivirusExclusionSettings3, IFileMask>
	{
		[Parameter(Mandatory = true)]
		public string Mask { get; set; }

		#region Overrides

		protected override bool DoesAlreadyExist(IAntivirusExclusionSettings3 subset, IFileMask value)
		{
			// Equality ignores case, so adding '*.LOG' when '*.log' is already listed counts as
			// already present.
			return subset.ExcludedFileMasks.List.Any(fileMask => String.Equals(fileMask.Item, value.Item, StringComparison.OrdinalIgnoreCase));
		}

		protected override void AddItem(IAntivirusExclusionSettings3 subset, IFileMask newItem)
		{
			subset.ExcludedFileMasks.List.Add(newItem);
		}

		protected override IFileMask CreateItem()
		{
			var item = SubsetTypeManager.CreateObject<IFileMask>();
			item.Item = Mask;
			return item;
		}
		#endregion
	}
}
