/*
 * Streams one backup object, chosen by ObjectId, from the backup service into a local file in
 * 4096-byte chunks.
 */
using System.Management.Automation;
using System.IO;

namespace Renvilia.Powershell.Backup
{
	[Cmdlet("Get", "RENVILIABackupItem")]
	public class GetRenviliaBackupItem : RenviliaBackupCmdlet
	{
		[Parameter(Mandatory = true)]
		public int ObjectId { get; set; }

		[Parameter(Mandatory = true)]
		public string FileName { get; set; }

		protected override void ProcessRecord()
		{
			// The path is resolved against the current PowerShell location, and FileMode.Create
			// overwrites an existing file.
			using (var fs = new FileStream(GetUnresolvedProviderPathFromPSPath(FileName), FileMode.Create, FileAccess.Write))
			using (var os = BackupPresentation.GetObjectStream(ObjectId))
			{
				var buffer = new byte[4096];
				int readCount;
				do
				{
					readCount = os.Read(buffer, 0, buffer.Length);
					fs.Write(buffer, 0, readCount);
				}
				while (readCount > 0);
			}
		}
	}
}
