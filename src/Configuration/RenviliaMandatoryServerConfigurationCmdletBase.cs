/*
 * Redeclares Server as mandatory and non-empty for cmdlets that work only against a server, and
 * stores the value in the base property.
 */
using System.Management.Automation;

namespace Renvilia.Powershell.Configuration
{
	public abstract class RenviliaMandatoryServerConfigurationCmdletBase : RenviliaServerConfigurationCmdlet
	{
		[Parameter(Mandatory = true)]
		[ValidateNotNullOrEmpty]
		public new string Server
		{
			get { return base.Server; }
			set { base.Server = value; }
		}
	}
}
