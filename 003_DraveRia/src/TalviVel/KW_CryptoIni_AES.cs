using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TalviVel
{
    /// <summary>
    /// Encrypts a string with AES (CBC, a new random IV each time) under the class's own key and
    /// returns Base64 of IV and cipher text. Decrypt throws FormatException on text that is not
    /// Base64 and CryptographicException on bytes that do not decrypt.
    /// </summary>
    public class KW_CryptoIni_AES
    {
        private static readonly byte[] m_byteKey = Hash("TalviVel.KW_CryptoIni_AES.Key");

        public string Encrypt(string sPlainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_byteKey;
                aes.GenerateIV();
                byte[] bytePlain = Encoding.UTF8.GetBytes(sPlainText);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(bytePlain, 0, bytePlain.Length)).ToArray());
            }
        }

        public string Decrypt(string sCipherText)
        {
            byte[] byteBody = Convert.FromBase64String(sCipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_byteKey;
                aes.IV = byteBody.Take(16).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(byteBody, 16, byteBody.Length - 16));
            }
        }

        private static byte[] Hash(string sText)
        {
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(sText));
        }
    }
}
