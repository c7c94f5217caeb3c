// Stand-in for the product's configuration subsets and list items: one interface each, as the
// module uses them, and one plain class each that SubsetTypeManager creates and the store keeps.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Configuration.SecurityForExchange.ScanExcludedItem;
using Enterprise.Configuration.Subsets.Miscellaneous;

namespace Configuration.SecurityForExchange
{
	public interface IBigListSubset<TItem>
	{
		List<TItem> Items { get; }
	}
}

namespace Configuration.SecurityForExchange.Antispam.Engine
{
	public enum AntispamBlacklistItemType
	{
		EmailAddress,
		IPAddress
	}

	public enum AntispamWhitelistItemType
	{
		EmailAddress,
		IPAddress,
		AdGroup,
		AdObject
	}

	public interface IAntispamExclusionsItem
	{
		string Id { get; set; }
		string ItemValue { get; set; }
		string Comment { get; set; }
		DateTime ModificationDateTimeUtc { get; set; }
		string ModifiedByUser { get; set; }
	}

	public interface IAntispamBlacklistItem : IAntispamExclusionsItem
	{
		AntispamBlacklistItemType ItemType { get; set; }
	}

	public interface IAntispamWhitelistItem : IAntispamExclusionsItem
	{
		AntispamWhitelistItemType ItemType { get; set; }
		bool IsSender { get; set; }
		bool IsMassMailExclusionOnly { get; set; }
	}

	public interface IAntispamBlacklistSettings2 : IBigListSubset<IAntispamBlacklistItem>
	{
	}

	public interface IAntispamWhitelistSettings2 : IBigListSubset<IAntispamWhitelistItem>
	{
	}

	[DataContract]
	public abstract class AntispamExclusionsItem : IAntispamExclusionsItem
	{
		[DataMember] public string Id { get; set; }
		[DataMember] public string ItemValue { get; set; }
		[DataMember] public string Comment { get; set; }
		[DataMember] public DateTime ModificationDateTimeUtc { get; set; }
		[DataMember] public string ModifiedByUser { get; set; }
	}

	[DataContract]
	public class AntispamBlacklistItem : AntispamExclusionsItem, IAntispamBlacklistItem
	{
		[DataMember] public AntispamBlacklistItemType ItemType { get; set; }
	}

	[DataContract]
	public class AntispamWhitelistItem : AntispamExclusionsItem, IAntispamWhitelistItem
	{
		[DataMember] public AntispamWhitelistItemType ItemType { get; set; }
		[DataMember] public bool IsSender { get; set; }
		[DataMember] public bool IsMassMailExclusionOnly { get; set; }
	}

	[DataContract]
	public class AntispamBlacklistSettings2 : IAntispamBlacklistSettings2
	{
		[DataMember] public List<IAntispamBlacklistItem> Items { get; set; } = new List<IAntispamBlacklistItem>();
	}

	[DataContract]
	public class AntispamWhitelistSettings2 : IAntispamWhitelistSettings2
	{
		[DataMember] public List<IAntispamWhitelistItem> Items { get; set; } = new List<IAntispamWhitelistItem>();
	}
}

namespace Configuration.SecurityForExchange.Antivirus
{
	[DataContract]
	public class ExclusionList<TItem>
	{
		[DataMember] public bool Enabled { get; set; }
		[DataMember] public List<TItem> List { get; set; } = new List<TItem>();
	}

	public interface IAntivirusExclusionSettings3
	{
		ExclusionList<IFileMask> ExcludedFileMasks { get; }
		ExclusionList<IScanExcludedItem> ExcludedEmailAddresses { get; }
	}

	[DataContract]
	public class AntivirusExclusionSettings3 : IAntivirusExclusionSettings3
	{
		[DataMember] public ExclusionList<IFileMask> ExcludedFileMasks { get; set; } = new ExclusionList<IFileMask>();
		[DataMember] public ExclusionList<IScanExcludedItem> ExcludedEmailAddresses { get; set; } = new ExclusionList<IScanExcludedItem>();
	}
}

namespace Enterprise.Configuration.Subsets.Miscellaneous
{
	public interface IFileMask
	{
		string Item { get; set; }
	}

	[DataContract]
	public class FileMask : IFileMask
	{
		[DataMember] public string Item { get; set; }
	}
}

namespace Configuration.SecurityForExchange.ScanExcludedItem
{
	public interface IScanExcludedItem
	{
		Guid ItemGuid { get; set; }
		string RawExclusionValue { get; set; }
		bool IsContainer { get; set; }
	}

	[DataContract]
	public class ExcludedScanItem : IScanExcludedItem
	{
		[DataMember] public Guid ItemGuid { get; set; }
		[DataMember] public string RawExclusionValue { get; set; }
		[DataMember] public bool IsContainer { get; set; }
	}
}

namespace Enterprise.Configuration.Subsets.Updates
{
	public interface IUpdaterConnectionSettingsSubset3
	{
		int ConnectionTimeout { get; set; }
	}

	[DataContract]
	public class UpdaterConnectionSettingsSubset3 : IUpdaterConnectionSettingsSubset3
	{
		[DataMember] public int ConnectionTimeout { get; set; }
	}
}

namespace Configuration.SecurityForExchange.Backup
{
	public interface IBackupReleaseAsIsPublicKey
	{
		string ServerId { get; set; }
		List<byte> Key { get; }
	}

	public interface IBackupReleaseAsIsPublicKeyListSubset
	{
		List<IBackupReleaseAsIsPublicKey> Items { get; }
	}

	public interface IBackupReleaseAsIsPrivateKeySubset
	{
		List<byte> Key { get; }
	}

	[DataContract]
	public class BackupReleaseAsIsPublicKey : IBackupReleaseAsIsPublicKey
	{
		[DataMember] public string ServerId { get; set; }
		[DataMember] public List<byte> Key { get; set; } = new List<byte>();
	}

	[DataContract]
	public class BackupReleaseAsIsPublicKeyListSubset : IBackupReleaseAsIsPublicKeyListSubset
	{
		[DataMember] public List<IBackupReleaseAsIsPublicKey> Items { get; set; } = new List<IBackupReleaseAsIsPublicKey>();
	}

	[DataContract]
	public class BackupReleaseAsIsPrivateKeySubset : IBackupReleaseAsIsPrivateKeySubset
	{
		[DataMember] public List<byte> Key { get; set; } = new List<byte>();
	}
}

namespace Configuration.SecurityForExchange.ExchangeServer
{
	/// <summary>
	/// This server's own installation.
	/// </summary>
	public interface IServerProductInstallation3
	{
		string ServerFqdn { get; set; }
	}

	/// <summary>
	/// The installations local to this configuration.
	/// </summary>
	public interface IServerProductInstallationList3
	{
		List<IServerProductInstallation3> LocalSubsets { get; }
	}

	[DataContract]
	public class ServerProductInstallation3 : IServerProductInstallation3
	{
		[DataMember] public string ServerFqdn { get; set; }
	}

	[DataContract]
	public class ServerProductInstallationList3 : IServerProductInstallationList3
	{
		[DataMember] public List<IServerProductInstallation3> LocalSubsets { get; set; } = new List<IServerProductInstallation3>();
	}
}

namespace Configuration.SecurityForExchange.Profiles
{
	public interface IProfileSettings
	{
		string DisplayName { get; set; }
	}

	public interface IProfilesListSubset
	{
		List<IProfileSettings> Profiles { get; }
	}

	[DataContract]
	public class ProfileSettings : IProfileSettings
	{
		[DataMember] public string DisplayName { get; set; }
	}

	[DataContract]
	public class ProfilesListSubset : IProfilesListSubset
	{
		[DataMember] public List<IProfileSettings> Profiles { get; set; } = new List<IProfileSettings>();
	}
}
