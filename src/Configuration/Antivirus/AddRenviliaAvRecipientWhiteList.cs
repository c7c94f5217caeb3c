/*
 * Adds a recipient exclusion to the excluded e-mail address list of the antivirus exclusion
 * subset. The item is built from either an SMTP address or an Active Directory object GUID.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Configuration.SecurityForExchange.Antivirus;
using Configuration.SecurityForExchange.ScanExcludedItem;
using Enterprise.Configuration;

namespace Renvilia.Powershell.Configuration.Antivirus
{
	[Cmdlet(VerbsCommon.Add, "KSEAVRecipientWhiteList")]
	public class AddRenviliaAvRecipientWhiteList : AddItemToSubsetListBase<IAntivirusExclusionSettings3, IScanExcludedItem>
	{
		[Parameter]
		public string SmtpAddress { get; set; }

		[Parameter]
		public string ADObject { get; set; }

		#region Overrides

		protected override bool DoesAlreadyExist(IAntivirusExclusionSettings3 subset, IScanExcludedItem value)
		{
			// Uses the strict DoesMatch overload: an existing item counts only if it has the same
			// GUID and a raw value that matches case-sensitively.
			return subset.ExcludedEmailAddresses.List.Any(excludedItem => excludedItem.DoesMatch(value));
		}

		protected override void AddItem(IAntivirusExclusionSettings3 subset, IScanExcludedItem newItem)
		{
			subset.ExcludedEmailAddresses.List.Add(newItem);
		}

		protected override IScanExcludedItem CreateItem()
		{
			bool bSmtp = !String.IsNullOrEmpty(SmtpAddress);
			bool bAdObject = !String.IsNullOrEmpty(ADObject);

            // Exactly one of the two parameters must be non-empty. If both are missing or both are
            // given, an ArgumentException is thrown before any item is created.
            if (!bSmtp && !bAdObject)
                throw new ArgumentException("Please provide SmtpAddress or ADObject attribute.");
            

			if (bSmtp && bAdObject)
				throw new ArgumentException("Please provide SmtpAddress or ADObject attribute exclusively.");

			var item = SubsetTypeManager.CreateObject<IScanExcludedItem>();
			if (bSmtp)
				item.RawExclusionValue = SmtpAddress;
			if (bAdObject)
				item.AddAdObject(new Guid(ADObject), DirectoryEntryFactory);
            return item;
            
		}
		#endregion
	}
}
