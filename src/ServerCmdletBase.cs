/*
 * Base for server cmdlets: BeginProcessing opens a ServerApi to ServerAddress with the optional
 * Credential, subclasses use it in Process, and it is disposed in EndProcessing or Dispose.
 */
using System;
using System.Net;
using Enterprise.Automation;
using Enterprise.Logging;
using Renvilia.TestFacade;

namespace Renvilia.Powershell
{
	public abstract class ServerCmdletBase : CommandBase, IDisposable
	{
		/// <summary>
		/// Optional; passed to ServerApi as is, and null when not given.
		/// </summary>
		[System.Management.Automation.Parameter]
		public string ServerAddress
		{
			get;
			set;
		}

		[System.Management.Automation.Parameter]
		public NetworkCredential Credential
		{
			get;
			set;
		}

		/// <summary>
		/// Null until BeginProcessing runs.
		/// </summary>
		protected ServerApi ServerApi
		{
			get;
			private set;
		}

		protected override void BeginProcessing()
		{
			ServerApi = new ServerApi(new ConsoleComponentLogger(), ServerAddress, Credential);
		}

		protected override void EndProcessing()
		{
			ServerApi?.Dispose();
		}

		public void Dispose()
		{
			// PowerShell disposes the cmdlet even when a terminating error skips EndProcessing.
			ServerApi?.Dispose();
		}
	}
}
