/*
 * Supplies a PowerShell host for tests. Every secure line read returns the fixed answer given to
 * the constructor, plain Write and WriteLine text is collected into a buffer that Written returns,
 * and every other kind of prompt throws NotSupportedException. The outer host only forwards UI to
 * the nested user interface, which holds both the answer and the buffer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Net;
using System.Security;
using System.Text;

namespace Renvilia.Powershell.Tests
{
	/// <summary>
	/// A host whose user answers every password prompt with one answer.
	/// </summary>
	public sealed class AnsweringHost : PSHost
	{
		private readonly AnsweringUserInterface _ui;

		public AnsweringHost(string answer)
		{
			_ui = new AnsweringUserInterface(answer);
		}

		public string Written
		{
			// Holds only text sent through Write and WriteLine, because the error, debug,
			// progress, verbose and warning overrides discard what they get.
			get { return _ui.Written.ToString(); }
		}

		public override PSHostUserInterface UI { get { return _ui; } }
		public override string Name { get { return "AnsweringHost"; } }
		public override Version Version { get { return new Version(1, 0); } }
		public override Guid InstanceId { get; } = Guid.NewGuid();
		/// <summary>
		/// Invariant culture keeps number and date formatting the same on every test machine.
		/// </summary>
		public override CultureInfo CurrentCulture { get { return CultureInfo.InvariantCulture; } }
		public override CultureInfo CurrentUICulture { get { return CultureInfo.InvariantCulture; } }
		public override void SetShouldExit(int exitCode) { }
		public override void EnterNestedPrompt() { throw new NotSupportedException(); }
		public override void ExitNestedPrompt() { throw new NotSupportedException(); }
		public override void NotifyBeginApplication() { }
		public override void NotifyEndApplication() { }

		private sealed class AnsweringUserInterface : PSHostUserInterface
		{
			private readonly string _answer;

			public AnsweringUserInterface(string answer)
			{
				_answer = answer;
			}

			public StringBuilder Written { get; } = new StringBuilder();

			public override SecureString ReadLineAsSecureString()
			{
				// Each call builds a new SecureString from the same answer through
				// NetworkCredential, so repeated password prompts all get the same text.
				return new NetworkCredential(string.Empty, _answer).SecurePassword;
			}

			public override void Write(string value) { Written.Append(value); }
			/// <summary>
			/// Colors are dropped, and only the text is recorded.
			/// </summary>
			public override void Write(ConsoleColor foregroundColor, ConsoleColor backgroundColor, string value) { Written.Append(value); }
			public override void WriteLine(string value) { Written.AppendLine(value); }
			public override void WriteErrorLine(string value) { }
			public override void WriteDebugLine(string message) { }
			public override void WriteProgress(long sourceId, ProgressRecord record) { }
			public override void WriteVerboseLine(string message) { }
			public override void WriteWarningLine(string message) { }
			/// <summary>
			/// There is no raw console, so code that asks for RawUI gets null.
			/// </summary>
			public override PSHostRawUserInterface RawUI { get { return null; } }
			/// <summary>
			/// Any prompt other than a secure line read throws, so a cmdlet that asks for plain
			/// input, fields, credentials or a choice fails instead of waiting.
			/// </summary>
			public override string ReadLine() { throw new NotSupportedException(); }
			public override Dictionary<string, PSObject> Prompt(string caption, string message, Collection<FieldDescription> descriptions) { throw new NotSupportedException(); }
			public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName) { throw new NotSupportedException(); }
			public override PSCredential PromptForCredential(string caption, string message, string userName, string targetName, PSCredentialTypes allowedCredentialTypes, PSCredentialUIOptions options) { throw new NotSupportedException(); }
			public override int PromptForChoice(string caption, string message, Collection<ChoiceDescription> choices, int defaultChoice) { throw new NotSupportedException(); }
		}
	}
}
