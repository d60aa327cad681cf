using System;
using System.Security.Cryptography;
using System.Text;

namespace RegCore
{
    public static class RegHelper
    {
        /// <summary>
        /// This machine's id: the MD5 of its name as 32 upper-case hex characters.
        /// </summary>
        public static string PCID
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                    return BitConverter.ToString(hash).Replace("-", "");
                }
            }
        }
    }
}
