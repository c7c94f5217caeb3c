/*
 * Adds allow-list entries. On top of the base pipeline, it adds a role (sender or recipient) and a
 * scope (all mail or mass mail only). It first checks that the role fits the value type, then
 * checks the value's format, and finally maps role and scope onto the item's flags.
 */
using System;
using Configuration.SecurityForExchange.Antispam.Engine;
using Enterprise.Common;
using Renvilia.Powershell.Cmdlet;
using System.Management.Automation;
using System.Text.RegularExpressions;

namespace Renvilia.Powershell.Configuration.AntiSpam
{
    public enum AntispamWhitelistItemRole
    {
        Recipient,
        Sender
    }

    public enum AntispamWhitelistItemScope
    {
        All,
        Massmail
    }

    [Cmdlet(VerbsCommon.Add, "RENVILIAAntiSpamWhiteListItem")]
    public class AddRenviliaAntispamWhitelistItem : AddRenviliaAntispamSubsetListItemBase<IAntispamWhitelistSettings2, IAntispamWhitelistItem, AntispamWhitelistItemType>
    {
        [Parameter(Mandatory = true, ParameterSetName = "NoPipe")]
        public AntispamWhitelistItemRole Role { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "NoPipe")]
        public AntispamWhitelistItemScope Scope { get; set; }

        protected override void CheckParameters()
        {
            // The role check runs first. So a Recipient given an IP fails with the role message
            // before the IP format is ever checked.
            CheckParametersByRole();
            CheckParametersByType();
        }

        protected override void FillItem(IAntispamWhitelistItem newItem)
        {
            newItem.ItemType = Type;
            // Only Sender sets IsSender; Recipient leaves it false.
            newItem.IsSender = Role == AntispamWhitelistItemRole.Sender;
            // Only Massmail sets the flag; the All scope maps to false.
            newItem.IsMassMailExclusionOnly = Scope == AntispamWhitelistItemScope.Massmail;
        }

        private void CheckParametersByType()
        {
            switch (Type)
            {
                // Email addresses are not format-checked here; only the blank check in the base
                // class applies.
                case AntispamWhitelistItemType.EmailAddress:
                    break;
                case AntispamWhitelistItemType.IPAddress:
                    Guard.CheckTrue(Regex.IsMatch(Value, @"^(([01]?\d{1,2}|2[0-4]\d|25[0-5])\.){3}([01]?\d{1,2}|2[0-4]\d|25[0-5])(/([12]?\d|3[0-2]))?$|^$"), "Provided IP address is not valid.");
                    break;
                case AntispamWhitelistItemType.AdGroup:
                case AntispamWhitelistItemType.AdObject:
                    Guid guidValue;
                    // The value must parse as a GUID and must not be Guid.Empty.
                    Guard.CheckTrue(Guid.TryParse(Value, out guidValue), "Provided value is not valid GUID.");
                    Guard.CheckFalse(guidValue == Guid.Empty, "Provided GUID is empty.");
                    break;
                default:
                    // This branch is reached only by an enum value outside the named members, such
                    // as an out-of-range integer cast.
                    throw new InvalidEnumValueException(Type);
            }
        }

        private void CheckParametersByRole()
        {
            switch (Role)
            {
                case AntispamWhitelistItemRole.Recipient:
                    // Recipients may be identified by an email address, an AD group or an AD
                    // object, but not by an IP address.
                    Guard.CheckTrue(Type != AntispamWhitelistItemType.IPAddress, "Recipient can only be specified by email address or AD object guid.");
                    break;
                case AntispamWhitelistItemRole.Sender:
                    // Senders may be identified by an email address or an IP address, but not by
                    // an AD group or AD object.
                    Guard.CheckTrue((Type != AntispamWhitelistItemType.AdGroup && Type != AntispamWhitelistItemType.AdObject), "Sender can only be specified by email or IP address.");
                    break;
                default:
                    throw new InvalidEnumValueException(Role);
            }

        }
    }
}
