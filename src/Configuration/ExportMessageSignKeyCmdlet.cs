/*
 * Exports the public keys whose ServerId matches a server FQDN from the installation list's
 * LocalSubsets: it copies the matches into a new subset, serializes that subset to XML and writes
 * it to FileName.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Enterprise.Common.XmlSerialization;
using Enterprise.Configuration;
using Configuration.SecurityForExchange.Backup;
using Configuration.SecurityForExchange.ExchangeServer;

namespace Renvilia.Powershell.Configuration
{
	[Cmdlet("Export", "MessageSignKey")]
	public class ExportMessageSignKeyCmdlet : RenviliaMandatoryServerConfigurationCmdletBase
	{
		[Parameter(Mandatory = true)]
		[ValidateNotNullOrEmpty]
		public string FileName
		{
			get;
			set;
		}

		protected override void ProcessRecord()
		{
			var backupReleaseAsIsPublicKeyListSubset = ConfigurationManager.Load<IBackupReleaseAsIsPublicKeyListSubset>();
			var locallyInstalledServerFqdns = ConfigurationManager.Load<IServerProductInstallationList3>().LocalSubsets.Select(installation => installation.ServerFqdn).ToArray();
			var outputSubset = SubsetTypeManager.CreateObject<IBackupReleaseAsIsPublicKeyListSubset>();
			foreach (var publicKey in backupReleaseAsIsPublicKeyListSubset.Items)
			{
				// Matching ignores case, so ServerId MAIL1.EXAMPLE.COM matches mail1.example.com;
				// with no local FQDNs nothing is copied and an empty list is written.
				if (locallyInstalledServerFqdns.Contains(publicKey.ServerId, StringComparer.OrdinalIgnoreCase))
				{
					outputSubset.Items.Add(publicKey);
				}
			}

			var content = XmlSubsetSerializerProvider.CreateSubsetSerializer(typeof(IBackupReleaseAsIsPublicKeyListSubset)).Serialize(outputSubset);
			// WriteAllText replaces any existing file.
			File.WriteAllText(FileName, content);
		}
	}
}
