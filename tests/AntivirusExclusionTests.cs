/*
 * Checks the antivirus exclusion cmdlets against the stored IAntivirusExclusionSettings3. File
 * masks and recipient addresses are matched ignoring case, and directory objects are stored by
 * GUID with a container flag. Every refused change leaves the server folder without files.
 */
using System;
using System.IO;
using System.Linq;
using Configuration.SecurityForExchange.Antivirus;
using Xunit;

namespace Renvilia.Powershell.Tests
{
	public class AntivirusExclusionTests
	{
		/// <summary>
		/// Per the asserts below, the first GUID is stored as a container and the second is not.
		/// </summary>
		private const string SecurityGroup = "6f1c2a9e-3b7d-4c55-9a0e-1d2f3b4c5d6e";
		private const string PlainObject = "0b8e7d6c-5a4f-4e3d-8c2b-1a0f9e8d7c6b";

		[Fact]
		public void FileMaskIsAddedOnceAndRemovedIgnoringCase()
		{
			using (var shell = new Shell())
			{
				// Both flags are switched on first, so the end of the test can show that adding
				// and removing masks leaves them on.
				shell.Run("Set-KSEAVFileMaskWhiteListFlag -Server S -Enabled $true; Set-KSEAVRecipientWhiteListFlag -Server S -Enabled $true");
				shell.Run("Add-KSEAVFileMaskWhiteList -Server S -Mask '*.iso'");
				// -Verbose is needed for the duplicate notice to reach the verbose stream. The
				// mask differs only in case, so it is not added and the first casing is kept.
				shell.Run("Add-KSEAVFileMaskWhiteList -Server S -Mask '*.ISO' -Verbose");

				Assert.Equal("The item already exists in the list", shell.Streams.Verbose.Single().Message);
				Assert.Equal(new[] { "*.iso" }, shell.Stored<IAntivirusExclusionSettings3>("S").ExcludedFileMasks.List.Select(mask => mask.Item));

				shell.Run("Remove-KSEAVFileMaskWhiteList -Server S -Mask '*.Iso'");

				var settings = shell.Stored<IAntivirusExclusionSettings3>("S");
				Assert.Empty(settings.ExcludedFileMasks.List);
				Assert.True(settings.ExcludedFileMasks.Enabled && settings.ExcludedEmailAddresses.Enabled);
			}
		}

		[Fact]
		public void RecipientAddressIsAddedAndRemovedIgnoringCase()
		{
			using (var shell = new Shell())
			{
				shell.Run("Add-KSEAVRecipientWhiteList -Server S -SmtpAddress boss@example.test");
				Assert.Equal("boss@example.test", shell.Stored<IAntivirusExclusionSettings3>("S").ExcludedEmailAddresses.List.Single().RawExclusionValue);

				// The address matches ignoring case in both the local part and the domain.
				shell.Run("Remove-KSEAVRecipientWhiteList -Server S -SmtpAddress BOSS@example.TEST");

				Assert.Empty(shell.Stored<IAntivirusExclusionSettings3>("S").ExcludedEmailAddresses.List);
			}
		}

		[Fact]
		public void DirectoryObjectIsAddedAsContainerWhenSecurityGroup()
		{
			using (var shell = new Shell())
			{
				shell.Run("Add-KSEAVRecipientWhiteList -Server S -ADObject " + SecurityGroup + "; Add-KSEAVRecipientWhiteList -Server S -ADObject " + PlainObject);

				var recipients = shell.Stored<IAntivirusExclusionSettings3>("S").ExcludedEmailAddresses.List;
				Assert.Equal(new[] { Guid.Parse(SecurityGroup), Guid.Parse(PlainObject) }, recipients.Select(recipient => recipient.ItemGuid));
				Assert.Equal(new[] { true, false }, recipients.Select(recipient => recipient.IsContainer));

				// Removal by GUID leaves the other object in place.
				shell.Run("Remove-KSEAVRecipientWhiteList -Server S -ADObject " + SecurityGroup);

				Assert.Equal(Guid.Parse(PlainObject), shell.Stored<IAntivirusExclusionSettings3>("S").ExcludedEmailAddresses.List.Single().ItemGuid);
			}
		}

		/// <summary>
		/// Each row fails with its exact message: a missing item, a GUID unknown to the global
		/// catalog, both recipient forms at once, or neither.
		/// </summary>
		[Theory]
		[InlineData("Remove-KSEAVFileMaskWhiteList -Mask '*.tmp'", "The '*.tmp' item was not found.")]
		[InlineData("Remove-KSEAVRecipientWhiteList -SmtpAddress x@example.test", "The 'x@example.test' item was not found.")]
		[InlineData("Add-KSEAVRecipientWhiteList -ADObject 11111111-2222-3333-4444-555555555555", "Object with the guid 11111111-2222-3333-4444-555555555555 was not found in global catalog.")]
		[InlineData("Add-KSEAVRecipientWhiteList -SmtpAddress x@example.test -ADObject " + PlainObject, "Please provide SmtpAddress or ADObject attribute exclusively.")]
		[InlineData("Add-KSEAVRecipientWhiteList", "Please provide SmtpAddress or ADObject attribute.")]
		public void RefusedChangeStoresNothing(string command, string message)
		{
			using (var shell = new Shell())
			{
				Assert.Equal(message, shell.Fails(command + " -Server S"));

				// Directory.GetFiles throws if the folder is absent, so this expects the S folder
				// to exist beforehand and to stay empty.
				Assert.Empty(Directory.GetFiles(shell.DataPath("servers", "S")));
			}
		}
	}
}
