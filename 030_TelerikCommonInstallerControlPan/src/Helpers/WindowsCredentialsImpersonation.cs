/*
 * Logs a user on with name, domain and password through the Win32 LogonUserA call, duplicates the
 * resulting token, and impersonates that identity on the calling thread. The context returned by
 * ImpersonateValidUser must later be passed to UndoImpersonation to return to the caller's own
 * identity.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
	/// <summary>
	/// Handles the impersonation of a user (user credentials).
	/// </summary>
	public class WindowsCredentialsImpersonation : IWindowsCredentialsImpersonator
	{
		/// <summary>
		/// Logon32 Logon interactive.
		/// </summary>
		public const int LOGON32_LOGON_INTERACTIVE = 2;

		/// <summary>
		/// Logon32 provider default.
		/// </summary>
		public const int LOGON32_PROVIDER_DEFAULT = 0;

		/// <summary>
		/// LogonUserA 
		/// </summary>
		[DllImport("advapi32.dll")]
		public static extern int LogonUserA(String lpszUserName, String lpszDomain, 
			String lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

		/// <summary>
		/// Duplicating the token.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);

		/// <summary>
		/// Reverting to self.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool RevertToSelf();
		
		/// <summary>
		/// Closes the handle.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		public extern static bool CloseHandle(IntPtr handle);

		/// <summary>
		/// Impersonates a user's identity.
		/// </summary>
		/// <param name="userName">User name.</param>
		/// <param name="domain">Domain.</param>
		/// <param name="password">Password.</param>
		/// <param name="impersonationContext">Windows impersonation context (the user impersonated).</param>
		/// <returns>A value indicating whether the action succeeded.</returns>
		public bool ImpersonateValidUser(String userName, String domain, String password, out WindowsImpersonationContext impersonationContext)
		{
			WindowsIdentity tempWindowsIdentity;
			IntPtr token = IntPtr.Zero;
			IntPtr tokenDuplicate = IntPtr.Zero;

			// Any current impersonation is dropped first, so the logon runs as the process
			// identity. If reverting fails, no logon is tried.
			if (RevertToSelf())
			{
				if (LogonUserA(userName, domain, password, LOGON32_LOGON_INTERACTIVE,
					LOGON32_PROVIDER_DEFAULT, ref token) != 0)
				{
					// The logon token is duplicated, and the impersonated identity is built from
					// the copy.
					if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
					{
						tempWindowsIdentity = new WindowsIdentity(tokenDuplicate);
						impersonationContext = tempWindowsIdentity.Impersonate();
						if (impersonationContext != null)
						{
							// On success both raw handles are closed right away. The impersonation
							// continues through the context that is returned.
							CloseHandle(token);
							CloseHandle(tokenDuplicate);
							return true;
						}
					}
				}
			}

			// Every failed step ends up here: whichever handles were opened get closed, and the
			// out context is null.
			if (token != IntPtr.Zero)
			{
				CloseHandle(token);
			}

			if (tokenDuplicate != IntPtr.Zero)
			{
				CloseHandle(tokenDuplicate);
			}

			impersonationContext = null;
			return false;
		}

		/// <summary>
		/// Undoes the impersonation.
		/// </summary>
		/// <param name="impersonationContext">The Windows impersonation context (the impersonated user).</param>
		public void UndoImpersonation(WindowsImpersonationContext impersonationContext)
		{
			// The context must be the non-null one from a successful ImpersonateValidUser, or this
			// call throws.
			impersonationContext.Undo();
		}
	}
}
