// Stand-in for the server's backup store: the server's backup/metadata.json lists the backed-up
// objects, and backup/ID.bin holds the bytes of object ID.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Enterprise.Backup.MetadataStore.MetadataFiltering;
using Renvilia.TestFacade;

namespace Enterprise.Backup.MetadataStore.MetadataFiltering
{
	public class EverythingMatchExpression
	{
		public bool Matches(BackupServices.ClientFacade.BackupMetadata metadata)
		{
			return true;
		}
	}

	public class SortingRule
	{
		public string ColumnName { get; set; }

		public ListSortDirection SortDirection { get; set; }
	}
}

namespace BackupServices.ClientFacade
{
	public class BackupMetadata
	{
		public long MetadataId { get; set; }
		public string ObjectName { get; set; }
		public string Sender { get; set; }
		public DateTime BackupTimeUtc { get; set; }
	}

	public interface IBackupPresentation
	{
		Stream GetObjectStream(long metadataId);

		BackupMetadata[] FetchPage(int pageSize, int pageNumber, int pagesCount, EverythingMatchExpression filter, SortingRule sortingRule);
	}

	public class BackupPresentation : IBackupPresentation
	{
		private readonly string _folder;

		public BackupPresentation(string folder)
		{
			_folder = folder;
		}

		public Stream GetObjectStream(long metadataId)
		{
			string path = Path.Combine(_folder, metadataId + ".bin");
			if (!File.Exists(path))
				throw new ArgumentException("Backup object " + metadataId + " was not found.");
			return File.OpenRead(path);
		}

		/// <summary>
		/// Page pageNumber, counted from 0, of the matching metadata sorted by the rule's column;
		/// pagesCount pages at once.
		/// </summary>
		public BackupMetadata[] FetchPage(int pageSize, int pageNumber, int pagesCount, EverythingMatchExpression filter, SortingRule sortingRule)
		{
			PropertyInfo column = typeof(BackupMetadata).GetProperty(sortingRule.ColumnName);
			IEnumerable<BackupMetadata> matching = StubData.ReadJson<List<BackupMetadata>>(Path.Combine(_folder, "metadata.json")).Where(filter.Matches);
			matching = sortingRule.SortDirection == ListSortDirection.Ascending
				? matching.OrderBy(column.GetValue)
				: matching.OrderByDescending(column.GetValue);
			return matching.Skip(pageSize * pageNumber).Take(pageSize * pagesCount).ToArray();
		}
	}
}
