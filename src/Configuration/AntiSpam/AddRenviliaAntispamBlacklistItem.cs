/*
 * Adds one block-list entry through the shared add pipeline in the base class; this class only
 * adds an IP-format check and copies the item type.
 */
using System;
using Configuration.SecurityForExchange.Antispam.Engine;
using Enterprise.Common;
using Renvilia.Powershell.Cmdlet;
using System.Management.Automation;
using System.Text.RegularExpressions;

namespace Renvilia.Powershell.Configuration.AntiSpam
{
    [Cmdlet(VerbsCommon.Add, "RENVILIAAntiSpamBlackListItem")]
    public class AddRenviliaAntispamBlacklistItem : AddRenviliaAntispamSubsetListItemBase<IAntispamBlacklistSettings2, IAntispamBlacklistItem, AntispamBlacklistItemType>
    {
        protected override void CheckParameters()
        {
            if (Type == AntispamBlacklistItemType.IPAddress)
            {
                Guard.CheckTrue(Regex.IsMatch(Value, @"^(([01]?\d{1,2}|2[0-4]\d|25[0-5])\.){3}([01]?\d{1,2}|2[0-4]\d|25[0-5])(/([12]?\d|3[0-2]))?$|^$"), "Provided IP address is not valid");
            }
        }

        protected override void FillItem(IAntispamBlacklistItem newItem)
        {
            // Besides value and comment, which the base class sets, a block entry carries only its
            // type.
            newItem.ItemType = Type; 
        }
    }
}
