/*
 * Encrypts the text of a SecureString with Windows DPAPI in CurrentUser scope, using a fixed
 * entropy array, and returns the result as Base64. DecryptString reverses these steps and returns
 * a read-only SecureString. Any failure during decryption produces an empty SecureString instead
 * of an exception.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.InteropServices;

namespace GarlaNix
{
    public class StringSecurityProvider
    {

        /// <summary>
        /// Unprotect must be given these same bytes. Changing them makes earlier stored strings
        /// decrypt to an empty SecureString.
        /// </summary>
        private static byte[] entropy = System.Text.Encoding.Unicode.GetBytes("ENTROPY_PLACEHOLDER");

        public static string EncryptString(SecureString input)
        {
            // CurrentUser scope means only the same Windows user account can decrypt the result.
            byte[] encryptedData = System.Security.Cryptography.ProtectedData.Protect(
                System.Text.Encoding.Unicode.GetBytes(ToInsecureString(input)),
                entropy,
                System.Security.Cryptography.DataProtectionScope.CurrentUser);

            return Convert.ToBase64String(encryptedData);
        }
        public static SecureString DecryptString(string encryptedData)
        {
            try
            {
                byte[] decryptedData = System.Security.Cryptography.ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    System.Security.Cryptography.DataProtectionScope.CurrentUser);

                return ToSecureString(System.Text.Encoding.Unicode.GetString(decryptedData));
            }
            catch
            {
                // Bad Base64, a null input, another user's data or different entropy all end up
                // here.
                return new SecureString();
            }
        }
        public static SecureString ToSecureString(string input)
        {
            SecureString secure = new SecureString();
            foreach (char c in input)
            {
                secure.AppendChar(c);
            }
            // Read-only so callers cannot append to the decrypted value.
            secure.MakeReadOnly();
            return secure;
        }
        public static string ToInsecureString(SecureString input)
        {
            string returnValue = string.Empty;
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                // The unmanaged BSTR copy is zeroed and freed even if the conversion throws. The
                // returned managed string is not cleared.
                Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;
        }
    }
}
