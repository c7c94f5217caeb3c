/*
 * Reads or sets the enabled flag of the antivirus file-mask exclusion list. Without -Enabled, the
 * cmdlet writes the current value to the pipeline. With -Enabled, it writes that value back
 * through ConfigurationManager.Modify.
 */
using System.Management.Automation;
using Configuration.SecurityForExchange.Antivirus;
using Enterprise.Configuration;

namespace Renvilia.Powershell.Configuration.Antivirus
{
    [Cmdlet(VerbsCommon.Set, "KSEAVFileMaskWhiteListFlag")]
    public class SetRenviliaAvFileMaskWhiteListFlag : RenviliaConfigurationCmdlet
    {
        [Parameter]
        public bool? Enabled { get; set; }

        protected override void ProcessRecord()
        {
            // A nullable parameter lets omission mean "read only", as distinct from an explicit
            // $false.
            if (!Enabled.HasValue)
            {
                var subset = ConfigurationManager.Load<IAntivirusExclusionSettings3>();
                WriteObject(subset.ExcludedFileMasks.Enabled);
            }
            else
            {
                ConfigurationManager.Modify<IAntivirusExclusionSettings3>(subset => { subset.ExcludedFileMasks.Enabled = Enabled.Value; });
            }
        }
    }
}
