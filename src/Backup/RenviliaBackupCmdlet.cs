/*
 * Base for the backup cmdlets: BeginProcessing opens a ServerApi to Server with the optional
 * Credential, subclasses reach the backup service through BackupPresentation, and the connection
 * is disposed in EndProcessing or Dispose.
 */
using System;
using System.Management.Automation;
using System.Net;
using BackupServices.ClientFacade;
using Enterprise.Logging;
using Renvilia.TestFacade;

namespace Renvilia.Powershell.Backup
{
	public abstract class RenviliaBackupCmdlet : PSCmdlet, IDisposable
	{
		private ServerApi _server;

		[Parameter(Mandatory = true)]
		public string Server { get; set; }

		[Parameter]
		public NetworkCredential Credential { get; set; }

		/// <summary>
		/// Valid only after BeginProcessing; before that _server is null and the getter throws.
		/// </summary>
		protected IBackupPresentation BackupPresentation
		{
			get { return _server.BackupPresentation; }
		}

		protected override void BeginProcessing()
		{
			base.BeginProcessing();

			var logger = new ConsoleComponentLogger();
			_server = new ServerApi(logger, Server, Credential);
		}

		protected override void EndProcessing()
		{
			if (_server != null)
			{
				_server.Dispose();
			}
		}

		public void Dispose()
		{
			// PowerShell disposes the cmdlet even when a terminating error skips EndProcessing.
			_server?.Dispose();
		}
	}
}
