/*
 * Binds the shared big-list getter to the allow-list settings and item types.
 */
using System.Management.Automation;
using Configuration.SecurityForExchange.Antispam.Engine;

namespace Renvilia.Powershell.Configuration.AntiSpam
{
    [Cmdlet(VerbsCommon.Get, "RENVILIAAntiSpamWhiteList")]
    public class GetRenviliaAntiSpamWhiteList : GetBigListSubsetListBase<IAntispamWhitelistSettings2, IAntispamWhitelistItem>
    {
    }
}
