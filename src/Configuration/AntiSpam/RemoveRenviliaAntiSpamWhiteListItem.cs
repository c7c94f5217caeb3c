using System.Linq;
using Configuration.SecurityForExchange.Antispam.Engine;
using System.Management.Automation;

namespace Renvilia.Powershell.Configuration.AntiSpam
{
    /// <summary>
    /// Deletes by Id only, so items must come from the allow list, for example by piping from
    /// Get-RENVILIAAntiSpamWhiteList.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "RENVILIAAntiSpamWhiteListItem")]
    public class RemoveRenviliaAntiSpamWhiteListItem : RenviliaConfigurationCmdlet
    {
        [Parameter(ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, ValueFromRemainingArguments = true)]
        public IAntispamWhitelistItem[] Items { get; set; }

        protected override void ProcessRecord()
        {
            var modifier = BigListSubsetModifierFactory.Create<IAntispamWhitelistSettings2, IAntispamWhitelistItem>();
            // All requested Ids are passed to the modifier in one call.
            modifier.DeleteRange(Items.Select(item=>item.Id).ToArray());
        }
    }
}
