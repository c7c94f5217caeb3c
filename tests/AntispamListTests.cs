/*
 * Drives the antispam block-list and allow-list cmdlets through a Shell and checks the items they
 * store. Duplicate values warn and are skipped, author and time are recorded, and role and scope
 * map to the two allow-list flags. Piped items are copied or removed, and invalid input leaves
 * both lists empty.
 */
using System;
using System.Linq;
using Configuration.SecurityForExchange.Antispam.Engine;
using Xunit;

namespace Renvilia.Powershell.Tests
{
	public class AntispamListTests
	{
		[Fact]
		public void BlockListItemIsAddedOnceWithIdTimeAndUser()
		{
			using (var shell = new Shell())
			{
				shell.Run("Add-RENVILIAAntiSpamBlackListItem -Server S -Type IPAddress -Value 192.0.2.0/24 -Comment lab");
				// The 200-character comment is exactly at the limit that the last theory refuses
				// at 201. The credential's user name, not the running account, becomes
				// ModifiedByUser.
				shell.Run("Add-RENVILIAAntiSpamBlackListItem -Server S -Type EmailAddress -Value spam@example.test -Comment ('c' * 200) -Credential (New-Object Net.NetworkCredential('CORP\\bob', 'x'))");
				// This item has the same type and value as the first one and no comment, so the
				// test expects a warning naming the value and no third item.
				shell.Run("Add-RENVILIAAntiSpamBlackListItem -Server S -Type IPAddress -Value 192.0.2.0/24");
				Assert.Contains("192.0.2.0/24", shell.Streams.Warning.Single().Message);

				var items = shell.Run("Get-RENVILIAAntiSpamBlackList -Server S").Select(item => (IAntispamBlacklistItem)item.BaseObject).ToArray();
				Assert.Equal(2, items.Length);
				Assert.Equal(AntispamBlacklistItemType.IPAddress, items[0].ItemType);
				Assert.Equal("lab", items[0].Comment);
				Assert.True(Guid.TryParse(items[0].Id, out _));
				Assert.Equal(Environment.UserDomainName + "\\" + Environment.UserName, items[0].ModifiedByUser);
				Assert.InRange(items[0].ModificationDateTimeUtc, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
				Assert.Equal(AntispamBlacklistItemType.EmailAddress, items[1].ItemType);
				Assert.Equal("CORP\\bob", items[1].ModifiedByUser);
			}
		}

		[Fact]
		public void AllowListItemKeepsRoleAndScope()
		{
			using (var shell = new Shell())
			{
				// Role Sender with Scope Massmail sets both IsSender and IsMassMailExclusionOnly,
				// while Recipient with All clears both.
				shell.Run("Add-RENVILIAAntiSpamWhiteListItem -Server S -Type EmailAddress -Value a@example.test -Role Sender -Scope Massmail");
				shell.Run("Add-RENVILIAAntiSpamWhiteListItem -Server S -Type EmailAddress -Value b@example.test -Role Recipient -Scope All");

				var items = shell.Run("Get-RENVILIAAntiSpamWhiteList -Server S").Select(item => (IAntispamWhitelistItem)item.BaseObject).ToArray();
				Assert.Equal(new[] { "a@example.test", "b@example.test" }, items.Select(item => item.ItemValue));
				Assert.All(items, item => Assert.Equal(AntispamWhitelistItemType.EmailAddress, item.ItemType));
				Assert.True(items[0].IsSender && items[0].IsMassMailExclusionOnly);
				Assert.False(items[1].IsSender || items[1].IsMassMailExclusionOnly);
			}
		}

		[Fact]
		public void PipedItemsAreCopiedWithNewIdsSkippingHeldValues()
		{
			using (var shell = new Shell())
			{
				shell.Run("'a', 'b' | ForEach-Object { Add-RENVILIAAntiSpamWhiteListItem -Server S -Type EmailAddress -Value \"$_@example.test\" -Role Sender -Scope All }");
				// mail2 already holds b as a recipient before the copy.
				shell.Run("Add-RENVILIAAntiSpamWhiteListItem -Server mail2 -Type EmailAddress -Value b@example.test -Role Recipient -Scope All");

				// Per the asserts below, b is skipped with a warning because mail2 already holds
				// it, and a is appended after it with a new Id.
				shell.Run("Get-RENVILIAAntiSpamWhiteList -Server S | Add-RENVILIAAntiSpamWhiteListItem -Server mail2");

				Assert.Contains("b@example.test", shell.Streams.Warning.Single().Message);
				var source = shell.Stored<IAntispamWhitelistSettings2>("S").Items;
				var copied = shell.Stored<IAntispamWhitelistSettings2>("mail2").Items;
				Assert.Equal(new[] { "b@example.test", "a@example.test" }, copied.Select(item => item.ItemValue));
				// copied[0] is mail2's own b, so IsSender being false shows the held item was not
				// overwritten by S's sender entry.
				Assert.False(copied[0].IsSender);
				Assert.NotEqual(source[0].Id, copied[1].Id);
			}
		}

		[Theory]
		[InlineData("BlackList", "-Type IPAddress")]
		[InlineData("WhiteList", "-Type EmailAddress -Role Sender -Scope All")]
		public void PipedItemIsRemovedFromTheStoredList(string list, string parameters)
		{
			using (var shell = new Shell())
			{
				// The list name is spliced into each cmdlet name, so one row exercises the Add,
				// Get and Remove cmdlets of a single list.
				shell.Run("'192.0.2.1', '192.0.2.2' | ForEach-Object { Add-RENVILIAAntiSpam" + list + "Item -Server S " + parameters + " -Value $_ }");

				// Remove takes the piped item itself plus its own -Server, and only the item whose
				// value matched is expected to go.
				shell.Run("Get-RENVILIAAntiSpam" + list + " -Server S | Where-Object ItemValue -eq 192.0.2.1 | Remove-RENVILIAAntiSpam" + list + "Item -Server S");

				Assert.Equal(new object[] { "192.0.2.2" }, shell.Run("Get-RENVILIAAntiSpam" + list + " -Server S | ForEach-Object ItemValue").Select(item => item.BaseObject));
			}
		}

		/// <summary>
		/// In the rows where the value is also wrong for its type, the expected message is still
		/// the role message, so the role and type check runs before the value check.
		/// </summary>
		[Theory]
		[InlineData("BlackListItem -Type IPAddress -Value 300.1.1.1", "Provided IP address is not valid")]
		[InlineData("WhiteListItem -Type IPAddress -Value 192.0.2.1/33 -Role Sender -Scope All", "Provided IP address is not valid.")]
		[InlineData("WhiteListItem -Type IPAddress -Value 192.0.2.1 -Role Recipient -Scope All", "Recipient can only be specified by email address or AD object guid.")]
		[InlineData("WhiteListItem -Type AdGroup -Value 300.1.1.1 -Role Sender -Scope All", "Sender can only be specified by email or IP address.")]
		[InlineData("WhiteListItem -Type AdObject -Value x@example.test -Role Sender -Scope All", "Sender can only be specified by email or IP address.")]
		[InlineData("WhiteListItem -Type AdGroup -Value not-a-guid -Role Recipient -Scope All", "Provided value is not valid GUID.")]
		[InlineData("WhiteListItem -Type AdObject -Value 00000000-0000-0000-0000-000000000000 -Role Recipient -Scope All", "Provided GUID is empty.")]
		[InlineData("BlackListItem -Type EmailAddress -Value ' '", "Please provide correct value.")]
		[InlineData("BlackListItem -Type EmailAddress -Value x@example.test -Comment ('c' * 201)", "Max comment length is 200 symbols.")]
		public void InvalidItemIsRefusedAndNotStored(string command, string message)
		{
			using (var shell = new Shell())
			{
				// Every row gets -Server S appended, and the text Fails returns must equal the
				// message exactly, trailing period included.
				Assert.Equal(message, shell.Fails("Add-RENVILIAAntiSpam" + command + " -Server S"));

				Assert.Empty(shell.Stored<IAntispamBlacklistSettings2>("S").Items);
				Assert.Empty(shell.Stored<IAntispamWhitelistSettings2>("S").Items);
			}
		}
	}
}
