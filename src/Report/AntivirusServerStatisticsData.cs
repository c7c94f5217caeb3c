/*
 * Adds the password-protected count, filled for roles other than NodeTransport.
 */
namespace Renvilia.Powershell.Report
{
	public sealed class AntivirusServerStatisticsData : AntivirusServerStatisticsBaseData
	{
		public long PasswordProtectedObjects
		{
			get;
			set;
		}
	}
}
