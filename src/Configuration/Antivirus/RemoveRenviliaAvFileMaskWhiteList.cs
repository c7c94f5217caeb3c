/*
 * Removes a file mask from the antivirus exclusion subset. It gives the removal base class the
 * name for its error message, a lookup and the removal step.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Configuration.SecurityForExchange.Antivirus;
using Enterprise.Configuration.Subsets.Miscellaneous;

namespace Renvilia.Powershell.Configuration.Antivirus
{
	[Cmdlet(VerbsCommon.Remove, "KSEAVFileMaskWhiteList")]
	public class RemoveRenviliaAvFileMaskWhiteList : RemoveItemFromSubsetListBase<IAntivirusExclusionSettings3, IFileMask>
	{
		[Parameter(Mandatory = true)]
		public string Mask { get; set; }

		protected override string GetRemovingItemName()
		{
			return Mask;
		}

		protected override IFileMask FindExcludedItem(IAntivirusExclusionSettings3 subset)
		{
			// Matches ignoring case and returns null when nothing matches. SingleOrDefault throws
			// if two listed masks differ only in case.
			return subset.ExcludedFileMasks.List.SingleOrDefault(fileMask => String.Equals(fileMask.Item, Mask, StringComparison.OrdinalIgnoreCase));
		}

		protected override void RemoveExcludedItem(IAntivirusExclusionSettings3 subset, IFileMask item)
		{
			subset.ExcludedFileMasks.List.Remove(item);
		}
	}
}
