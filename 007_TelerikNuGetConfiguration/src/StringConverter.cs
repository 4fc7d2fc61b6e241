/*
 * Converts passwords between string and SecureString, and wipes managed strings by overwriting
 * their characters in place. The repository uses the SecureString-to-string direction together
 * with the wipe around credential saves.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Telerik.NuGet.Configuration
{
    internal class StringConverter : IStringConverter
    {
        public SecureString ToSecureString(string input, bool clearInput=false)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            SecureString result = new SecureString();

            foreach (char ch in input)
                result.AppendChar(ch);

            // Made read-only so nothing can be appended to the returned value later.
            result.MakeReadOnly();

            if (clearInput)
            {
                // Clearing runs after the copy, so the SecureString keeps the characters while the
                // caller's string is zeroed.
                this.ClearString(input);
            }

            return result;
        }

        public string SecureStringToString(SecureString secureString)
        {
            if (secureString == null)
            {
                throw new ArgumentNullException("secureString");
            }

            IntPtr ptrToSecureString = IntPtr.Zero;
            try
            {
                // The password is copied into an unmanaged Unicode buffer; the finally block
                // zeroes and frees it even if building the managed string fails.
                ptrToSecureString = Marshal.SecureStringToGlobalAllocUnicode(secureString);

                return Marshal.PtrToStringUni(ptrToSecureString);
            }
            finally
            {
                if (ptrToSecureString != IntPtr.Zero)
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(ptrToSecureString);
                }
            }
        }

        public unsafe void ClearString(string input)
        {
            if (input == null)
            {
                return;
            }

            // Pinning lets the characters be overwritten in place, so every reference to this same
            // string instance sees null characters afterward; the length is unchanged.
            fixed (char* pointerToInput = input)
            {
                for (int i = 0; i < input.Length; i++)
                {
                    pointerToInput[i] = '\0';
                }
            }
        }
    }
}
