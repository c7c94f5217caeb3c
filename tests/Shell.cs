/*
 * Each Shell copies the sample-data tree into its own temporary directory, adds an empty servers/S
 * folder, points RENVILIA_STUB_DATA at the copy and opens a runspace with the module imported. Run
 * and Fails both go through Invoke, which runs a script on a new PowerShell bound to that runspace
 * and keeps its streams in Streams; Run then demands no errors, Fails at least one. Dispose closes
 * the runspace and removes the copy. Because the environment variable is process-wide, parallel
 * shells would overwrite each other's value, which the assembly-level setting prevents.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Management.Automation.Runspaces;
using Enterprise.Logging;
using Renvilia.TestFacade;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renvilia.Powershell.Tests
{
	/// <summary>
	/// A runspace with the built module imported, over a fresh copy of the sample data that
	/// RENVILIA_STUB_DATA points at.
	/// </summary>
	public sealed class Shell : IDisposable
	{
		private readonly Runspace _runspace;

		public Shell(PSHost host = null)
		{
			Data = Path.Combine(Path.GetTempPath(), "renvilia-tests", Guid.NewGuid().ToString());
			string sample = Path.Combine(AppContext.BaseDirectory, "sample-data");
			foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(Data, Path.GetRelativePath(sample, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			// Tests can target server S whether or not the sample data contains a folder for it.
			Directory.CreateDirectory(DataPath("servers", "S"));
			// The variable is process-wide, so the most recently constructed Shell decides which
			// copy is current.
			Environment.SetEnvironmentVariable("RENVILIA_STUB_DATA", Data);

			InitialSessionState state = InitialSessionState.CreateDefault();
			state.ImportPSModule(Path.Combine(AppContext.BaseDirectory, "Renvilia.Powershell.dll"));
			_runspace = host == null ? RunspaceFactory.CreateRunspace(state) : RunspaceFactory.CreateRunspace(host, state);
			_runspace.Open();
		}

		public string Data { get; private set; }

		/// <summary>
		/// The streams of the last script run; disposing its PowerShell would clear them.
		/// </summary>
		public PSDataStreams Streams { get; private set; }

		public string DataPath(params string[] parts)
		{
			return Path.Combine(Data, Path.Combine(parts));
		}

		public Collection<PSObject> Run(string script)
		{
			Collection<PSObject> results = Invoke(script);
			// Errors are turned into strings so a failing assertion shows their messages.
			Assert.Empty(Streams.Error.Select(error => error.ToString()));
			return results;
		}

		public string Fails(string script)
		{
			Invoke(script);
			Assert.NotEmpty(Streams.Error);
			// Only the first error's message is returned, even when several were written.
			return Streams.Error[0].Exception.Message;
		}

		public T Stored<T>(string server)
		{
			return new ServerApi(new ConsoleComponentLogger(), server, null).ConfigurationManager.Load<T>();
		}

		public void Dispose()
		{
			_runspace.Dispose();
			// The runspace is disposed first, and the delete is recursive so the whole copy goes.
			Directory.Delete(Data, true);
		}

		private Collection<PSObject> Invoke(string script)
		{
			PowerShell shell = PowerShell.Create();
			shell.Runspace = _runspace;
			Collection<PSObject> results = shell.AddScript(script).Invoke();
			// Replaced on every call, so it only ever reflects the latest script.
			Streams = shell.Streams;
			return results;
		}
	}
}
