/*
 * Removes a recipient exclusion from the antivirus exclusion subset, found either by Active
 * Directory GUID or by SMTP address. It works through the hooks of the removal base class.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Configuration.SecurityForExchange.Antivirus;
using Configuration.SecurityForExchange.ScanExcludedItem;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration;
using Renvilia.Containers.Mmc;
using Renvilia.Containers.Mmc.CliContainers;

namespace Renvilia.Powershell.Configuration.Antivirus
{
	[Cmdlet(VerbsCommon.Remove, "KSEAVRecipientWhiteList")]
	public class RemoveRenviliaAvRecipientWhiteList : RemoveItemFromSubsetListBase<IAntivirusExclusionSettings3, IScanExcludedItem>
	{
		[Parameter]
		public string SmtpAddress { get; set; }

		[Parameter]
		public string ADObject { get; set; }

		protected override string GetRemovingItemName()
		{
			return SmtpAddress ?? ADObject;
		}

		protected override IScanExcludedItem FindExcludedItem(IAntivirusExclusionSettings3 subset)
		{
			// ADObject is checked first, so when both parameters are given only the GUID is used.
			// The value must parse as a GUID, or the Guid constructor throws.
			if (!(String.IsNullOrEmpty(ADObject)))
				return subset.ExcludedEmailAddresses.List.SingleOrDefault(item => item.DoesMatch(new Guid(ADObject)));
			if (!(String.IsNullOrEmpty(SmtpAddress)))
				return subset.ExcludedEmailAddresses.List.SingleOrDefault(item => item.DoesMatch(SmtpAddress));

			// Reached only when both parameters are null or empty.
			throw new ArgumentException("Please provide SmtpAddress or ADObject attribute.");
		}

		protected override void RemoveExcludedItem(IAntivirusExclusionSettings3 subset, IScanExcludedItem item)
		{
			subset.ExcludedEmailAddresses.List.Remove(item);
		}
	}
}
