using System;

namespace Renvilia.Powershell.Cmdlet
{
	public static class UserLoginExtractor
	{
		/// <summary>
		/// The login of the user running the cmdlet, in DOMAIN\user form.
		/// </summary>
		public static string GetCurrentWindowsIdentityLogin()
		{
			return Environment.UserDomainName + "\\" + Environment.UserName;
		}
	}
}
