/*
 * Exercises the message signing key cmdlets against the stored public key list and private key
 * subsets. It covers regeneration, export of a server's own key, and import that replaces a
 * server's entry.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Configuration.SecurityForExchange.Backup;
using Xunit;

namespace Renvilia.Powershell.Tests
{
	public class MessageSignKeyTests
	{
		[Fact]
		public void RegenerationReplacesTheKeyPairInOneEntry()
		{
			using (var shell = new Shell())
			{
				shell.Run("Regenerate-MessageSignKey -Server mail1");
				// With no stored public key the first run warns and creates a key pair. The
				// warning shows the server's FQDN, not the name given.
				Assert.Equal("Previous public key wasn't found for serverId 'mail1.example.test'. Creating new key...", shell.Streams.Warning.Single().Message);
				byte[] firstKey = shell.Stored<IBackupReleaseAsIsPublicKeyListSubset>("mail1").Items.Single().Key.ToArray();

				shell.Run("Regenerate-MessageSignKey -Server mail1");

				// The warning stream is expected to hold only this run's records, so this second
				// regeneration finds the key and does not warn.
				Assert.Empty(shell.Streams.Warning);
				var publicKey = shell.Stored<IBackupReleaseAsIsPublicKeyListSubset>("mail1").Items.Single();
				Assert.Equal("mail1.example.test", publicKey.ServerId);
				Assert.NotEqual(firstKey, publicKey.Key);
				using (RSA rsa = RSA.Create())
				{
					// ImportRSAPrivateKey reads PKCS#1 and ExportRSAPublicKey writes PKCS#1, so
					// equal bytes show that the stored private key belongs to the stored public
					// key.
					rsa.ImportRSAPrivateKey(shell.Stored<IBackupReleaseAsIsPrivateKeySubset>("mail1").Key.ToArray(), out _);
					Assert.Equal(publicKey.Key, rsa.ExportRSAPublicKey());
				}
			}
		}

		[Fact]
		public void ExportHoldsTheLocalServersKeysAlone()
		{
			using (var shell = new Shell())
			{
				string file = shell.DataPath("keys.xml");
				shell.Run("Export-MessageSignKey -Server S -FileName '" + file + "'");
				Assert.True(File.Exists(file));
				shell.Run("Regenerate-MessageSignKey -Server mail1; Regenerate-MessageSignKey -Server mail2");
				shell.Run("Export-MessageSignKey -Server mail2 -FileName '" + file + "'; Import-MessageSignKey -Server mail1 -FileName '" + file + "'");

				shell.Run("Export-MessageSignKey -Server mail1 -FileName '" + file + "'");

				// mail1 now holds its own entry plus the one imported from mail2, but its export
				// is expected to carry only mail1's key.
				Assert.Equal(2, shell.Stored<IBackupReleaseAsIsPublicKeyListSubset>("mail1").Items.Count);
				Assert.Contains("mail1.example.test", File.ReadAllText(file));
				Assert.DoesNotContain("mail2.example.test", File.ReadAllText(file));
			}
		}

		[Fact]
		public void ImportReplacesTheKeyOfEachServer()
		{
			using (var shell = new Shell())
			{
				string file = shell.DataPath("keys.xml");
				shell.Run("Regenerate-MessageSignKey -Server mail2; Export-MessageSignKey -Server mail2 -FileName '" + file + "'; Import-MessageSignKey -Server mail1 -FileName '" + file + "'");
				shell.Run("Regenerate-MessageSignKey -Server mail2; Export-MessageSignKey -Server mail2 -FileName '" + file + "'");

				shell.Run("Import-MessageSignKey -Server mail1 -FileName '" + file + "'");

				var imported = shell.Stored<IBackupReleaseAsIsPublicKeyListSubset>("mail1").Items.Single();
				// A single entry equal to mail2's current key shows that the second import
				// replaced the earlier entry instead of adding one.
				Assert.Equal(shell.Stored<IBackupReleaseAsIsPublicKeyListSubset>("mail2").Items.Single().Key, imported.Key);
			}
		}

		[Fact]
		public void ImportOfMissingFileChangesNothing()
		{
			using (var shell = new Shell())
			{
				shell.Fails("Import-MessageSignKey -Server mail1 -FileName '" + shell.DataPath("missing.xml") + "'");

				// Keys are kept as one XML file per subset interface under the server folder, and
				// a failed import must not create it.
				Assert.False(File.Exists(shell.DataPath("servers", "mail1", "IBackupReleaseAsIsPublicKeyListSubset.xml")));
			}
		}
	}
}
