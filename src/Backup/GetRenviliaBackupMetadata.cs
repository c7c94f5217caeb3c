/*
 * Writes backup metadata sorted by MetadataId, fetching pages of 100 until a short page arrives or
 * SizeLimit rows are reached.
 */
using System;
using System.Management.Automation;
using Enterprise.Backup.MetadataStore.MetadataFiltering;
using BackupServices.ClientFacade;
using System.ComponentModel;
using System.Linq;

namespace Renvilia.Powershell.Backup
{
	[Cmdlet("Get", "RENVILIABackupMetadata")]
	public class GetRenviliaBackupMetadata : RenviliaBackupCmdlet
	{
		[Parameter]
		public int? SizeLimit { get; set; }

		protected override void ProcessRecord()
		{
			var sizeLimit = SizeLimit ?? int.MaxValue;
			int processedCount = 0, pageNumber = 0, pageCount;
			// The limit is tested after each page, so SizeLimit 150 still writes two full pages
			// (200 rows).
			do
			{
				var page = BackupPresentation.FetchPage(
					100,
					pageNumber++,
					1,
					new EverythingMatchExpression(),
					new SortingRule{ColumnName = "MetadataId", SortDirection = ListSortDirection.Ascending});
				// The whole page goes down the pipeline as one object, not item by item.
				WriteObject(page);
				pageCount = page.Count();
				processedCount += pageCount;
			}
			while (processedCount < sizeLimit && pageCount == 100);
		}
	}
}
