using System.Linq;
using Configuration.SecurityForExchange.Antispam.Engine;
using System.Management.Automation;

namespace Renvilia.Powershell.Configuration.AntiSpam
{
    /// <summary>
    /// Deletes by Id only, so items must come from the block list, for example by piping from
    /// Get-RENVILIAAntiSpamBlackList.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "RENVILIAAntiSpamBlackListItem")]
    public class RemoveRenviliaAntiSpamBlackListItem : RenviliaConfigurationCmdlet
    {
        [Parameter(ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, ValueFromRemainingArguments = true)]
        public IAntispamBlacklistItem[] Items { get; set; }

        protected override void ProcessRecord()
        {
            var modifier = BigListSubsetModifierFactory.Create<IAntispamBlacklistSettings2, IAntispamBlacklistItem>();
            // All requested Ids are passed to the modifier in one call.
            modifier.DeleteRange(Items.Select(item=>item.Id).ToArray());
        }
    }
}
