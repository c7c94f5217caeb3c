// Stand-in for the directory's global catalog: the objects listed in the data folder's
// directory.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Renvilia.TestFacade;

namespace Enterprise.Common.ActiveDirectory
{
	public interface IDirectoryEntry : IDisposable
	{
		bool IsSecurityGroup();
	}

	public interface IDirectoryEntryFactory
	{
		/// <summary>
		/// Null when the directory holds no object with the GUID.
		/// </summary>
		IDirectoryEntry SearchInGlobalCatalogByGuid(Guid guid);
	}

	public class DirectoryEntry : IDirectoryEntry
	{
		public Guid Guid { get; set; }

		public bool SecurityGroup { get; set; }

		public bool IsSecurityGroup()
		{
			return SecurityGroup;
		}

		public void Dispose()
		{
			// An entry is read whole from the directory file, so it holds nothing to release.
		}
	}

	public class DirectoryEntryFactory : IDirectoryEntryFactory
	{
		public IDirectoryEntry SearchInGlobalCatalogByGuid(Guid guid)
		{
			return StubData.ReadJson<List<DirectoryEntry>>(StubData.Folder("directory.json")).SingleOrDefault(entry => entry.Guid == guid);
		}
	}
}
