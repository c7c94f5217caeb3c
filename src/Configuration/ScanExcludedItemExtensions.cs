/*
 * Matching and setup helpers for scan exclusion items, used by the recipient whitelist cmdlets.
 */
using System;
using Configuration.SecurityForExchange.ScanExcludedItem;
using Enterprise.Common.ActiveDirectory;

namespace Renvilia.Powershell.Configuration
{
	public static class ScanExcludedItemExtensions
	{
		public static bool DoesMatch(this IScanExcludedItem @this, Guid adObject)
		{
			return @this.ItemGuid.Equals(adObject);
		}

		public static bool DoesMatch(this IScanExcludedItem @this, string smtpAddress)
		{
			return string.Equals(@this.RawExclusionValue, smtpAddress, StringComparison.OrdinalIgnoreCase);
		}

        /// <summary>
        /// Stricter than the string overload: both the GUID and the raw value must agree, and the
        /// raw value is compared case-sensitively.
        /// </summary>
        public static bool DoesMatch(this IScanExcludedItem @this, IScanExcludedItem second)
        {
            return ((@this.ItemGuid == second.ItemGuid) && string.Equals(@this.RawExclusionValue, second.RawExclusionValue, StringComparison.Ordinal));
        }

		/// <summary>
		/// The GUID is stored before the global catalog lookup, so the item keeps it even when the
		/// lookup throws. IsContainer reflects whether the found entry is a security group, and the
		/// entry is disposed afterwards.
		/// </summary>
		public static void AddAdObject(this IScanExcludedItem @this, Guid adObject, IDirectoryEntryFactory directoryEntryFactory)
		{
			@this.ItemGuid = adObject;
			using (IDirectoryEntry entry = directoryEntryFactory.SearchInGlobalCatalogByGuid(@this.ItemGuid))
			{
				if (entry == null)
					throw new ApplicationException(string.Format("Object with the guid {0} was not found in global catalog.", adObject));
				@this.IsContainer = entry.IsSecurityGroup();
			}
		}
	}
}
