/*
 * Generates a new RSA key pair and stores both halves. The public half goes into the public key
 * list under this server's FQDN, and the private half into the private key subset. These are two
 * separate Modify calls, and the public key is written first.
 */
using System.Linq;
using System.Management.Automation;
using Common.Helpers;
using Configuration.SecurityForExchange.Backup;
using Configuration.SecurityForExchange.ExchangeServer;
using Enterprise.Common.Collections;
using Enterprise.Common.ExtensionAlgorithms;
using Enterprise.Configuration;

namespace Renvilia.Powershell.Configuration
{
	[Cmdlet("Regenerate", "MessageSignKey")]
	public class RegenerateMessageSignKeyCmdlet : RenviliaMandatoryServerConfigurationCmdletBase
	{
		protected override void ProcessRecord()
		{
			RsaKeys keys = RsaSignatureManager.CreateKeys();
			ConfigurationManager.Modify<IBackupReleaseAsIsPublicKeyListSubset>(
				subset => ReplacePublicKeyContents(subset, keys.PublicKey));
			ConfigurationManager.Modify<IBackupReleaseAsIsPrivateKeySubset>(
				subset => subset.Key.ReplaceContentWithRange(keys.PrivateKey));
		}

		private void ReplacePublicKeyContents(IBackupReleaseAsIsPublicKeyListSubset publicKeyListSubset, byte[] publicKeyBytes)
		{
            // The server's FQDN from the installation settings serves as the ServerId. It is
            // compared ignoring case, and SingleOrDefault throws if two entries share it.
            string serverId = ConfigurationManager.Load<IServerProductInstallation3>().ServerFqdn;

             IBackupReleaseAsIsPublicKey publicKey =
                publicKeyListSubset.Items.SingleOrDefault(existingKey =>
                                                          CommonAlgorithms.EqualsIgnoreCase(existingKey.ServerId, serverId));

			// If there is no entry for this server yet, a warning is written and an empty entry is
			// added, so the key bytes below have somewhere to go.
			if (publicKey == null)
			{
				WriteWarning("Previous public key wasn't found for serverId '" + serverId + "'. Creating new key...");
    			publicKey = SubsetTypeManager.CreateObject<IBackupReleaseAsIsPublicKey>();
				publicKey.ServerId = serverId;
				publicKeyListSubset.Items.Add(publicKey);
			}

			publicKey.Key.ReplaceContentWithRange(publicKeyBytes);
		}
	}
}
