/*
 * Base for report cmdlets: the sealed Process runs the subclass's Execute and writes its result as
 * one pipeline object.
 */
using System.Management.Automation;
using Enterprise.Automation;

namespace Renvilia.Powershell.Report
{
	public abstract class ServerReportCmdletBase<TReportData> : CommandBase where TReportData : class
	{
		[Parameter(Mandatory = true)]
		[ValidateNotNullOrEmpty]
		public string ServerFqdn
		{
			get;
			set;
		}

		protected sealed override void Process()
		{
			var result = Execute();
			WriteObject(result);
		}

		protected abstract TReportData Execute();
	}
}
