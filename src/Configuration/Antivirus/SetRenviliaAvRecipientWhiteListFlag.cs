/*
 * Reads or sets the enabled flag of the antivirus email-address exclusion list. Without -Enabled,
 * the cmdlet outputs the current value. With -Enabled, it stores that value through
 * ConfigurationManager.Modify.
 */
using System.Management.Automation;
using Configuration.SecurityForExchange.Antivirus;
using Enterprise.Configuration;

namespace Renvilia.Powershell.Configuration.Antivirus
{
    [Cmdlet(VerbsCommon.Set, "KSEAVRecipientWhiteListFlag")]
    public class SetRenviliaAvRecipientWhiteListFlag : RenviliaConfigurationCmdlet
    {
        [Parameter]
        public bool? Enabled { get; set; }

        protected override void ProcessRecord()
        {
            // An omitted -Enabled means the value is only read; an explicit $false disables the
            // list.
            if (!Enabled.HasValue)
            {
                var subset = ConfigurationManager.Load<IAntivirusExclusionSettings3>();
                WriteObject(subset.ExcludedEmailAddresses.Enabled);
            }
            else
            {
                ConfigurationManager.Modify<IAntivirusExclusionSettings3>(subset => { subset.ExcludedEmailAddresses.Enabled = Enabled.Value; });
            }
        }
    }
}
