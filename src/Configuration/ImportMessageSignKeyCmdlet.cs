/*
 * Imports public keys from an XML file into the server's public key list subset. Each imported key
 * replaces the entry with the same ServerId or is added if none exists. Entries not in the file
 * stay as they are.
 */
using System.IO;
using System.Linq;
using System.Management.Automation;
using Configuration.SecurityForExchange.Backup;
using Enterprise.Common.XmlSerialization;
using Enterprise.Configuration;

namespace Renvilia.Powershell.Configuration
{
	[Cmdlet(VerbsData.Import, "MessageSignKey")]
	public class ImportMessageSignKeyCmdlet : RenviliaMandatoryServerConfigurationCmdletBase
	{
		[Parameter(Mandatory = true)]
		[ValidateNotNullOrEmpty]
		public string FileName { get; set; }

		protected override void ProcessRecord()
		{
			IBackupReleaseAsIsPublicKeyListSubset importedSubset =
				XmlSubsetSerializerProvider.CreateSubsetSerializer(typeof(IBackupReleaseAsIsPublicKeyListSubset))
                    .Deserialize<IBackupReleaseAsIsPublicKeyListSubset>(File.ReadAllText(FileName));

			ConfigurationManager.Modify<IBackupReleaseAsIsPublicKeyListSubset>(subset =>
				{
					// Removing before adding keeps one entry per ServerId. If the file holds two
					// keys for the same ServerId, the second removes the first one just added, so
					// the last one wins.
					foreach (IBackupReleaseAsIsPublicKey importedKey in importedSubset.Items)
					{
						IBackupReleaseAsIsPublicKey matchingKey =
							subset.Items.SingleOrDefault(
								item => item.ServerId == importedKey.ServerId);

						if (matchingKey != null)
							subset.Items.Remove(matchingKey);

						subset.Items.Add(importedKey);
					}
				});
		}
	}
}
