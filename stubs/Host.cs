// Stand-in for the product's automation base classes: plain PowerShell cmdlet bases and the
// advanced-protection password check of the local server.
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Renvilia.TestFacade;

namespace Enterprise.Automation
{
	public abstract class CommandBase : PSCmdlet
	{
		protected override void ProcessRecord()
		{
			Process();
		}

		protected abstract void Process();
	}
}

namespace Enterprise.Automation.AdvancedProtection
{
	/// <summary>
	/// The password is kept as the hex SHA-256 of its UTF-8 bytes, under "PasswordSha256" in
	/// servers/localhost/advanced-protection.json.
	/// </summary>
	public abstract class AdvancedSecurityUsingCommandBase : CommandBase
	{
		protected sealed override void Process()
		{
			ProcessAdvancedProtection();
		}

		protected abstract void ProcessAdvancedProtection();

		protected void IfAuthorized(string prompt, string noPasswordMessage, Action action)
		{
			string passwordHash = StubData.ReadJson<Dictionary<string, string>>(
				StubData.Folder("servers", "localhost", "advanced-protection.json")).GetValueOrDefault("PasswordSha256");
			if (string.IsNullOrEmpty(passwordHash))
			{
				WriteWarning(noPasswordMessage);
				return;
			}

			Host.UI.Write(prompt);
			string password = new NetworkCredential(string.Empty, Host.UI.ReadLineAsSecureString()).Password;
			string enteredHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
			if (!string.Equals(enteredHash, passwordHash, StringComparison.OrdinalIgnoreCase))
			{
				WriteError(new ErrorRecord(new UnauthorizedAccessException("Wrong password."), "WrongPassword", ErrorCategory.PermissionDenied, null));
				return;
			}

			action();
		}
	}
}
