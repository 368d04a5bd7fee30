/*
 * Computes the MD5 hash of a file's contents and returns it as a 32-character lowercase hex
 * string.
 */
namespace ProductSuiteManager
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using Catel;
    using Catel.Logging;

    public static class Md5Helper
    {
        #region Methods
        public static string GetFileHash(string fileName)
        {
            Argument.IsNotNullOrWhitespace(() => fileName);

            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(fileName))
                {
                    var hash = md5.ComputeHash(stream);
                    // BitConverter gives text like 'AB-CD'; removing the dashes and lowering the
                    // case yields 'abcd'.
                    var md5Hash = BitConverter.ToString(hash).Replace("-", "").ToLower();
                    return md5Hash;
                }
            }
        }
        #endregion
    }
}
