/*
 * Binds the shared big-list getter to the block-list settings and item types.
 */
using System.Management.Automation;
using Configuration.SecurityForExchange.Antispam.Engine;

namespace Renvilia.Powershell.Configuration.AntiSpam
{
    [Cmdlet(VerbsCommon.Get, "RENVILIAAntiSpamBlackList")]
    public class GetRenviliaAntiSpamBlackList : GetBigListSubsetListBase<IAntispamBlacklistSettings2, IAntispamBlacklistItem>
    {
    }
}
