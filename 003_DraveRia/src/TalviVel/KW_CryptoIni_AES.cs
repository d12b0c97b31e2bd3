using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TalviVel
{
    /// <summary>
    /// Encrypts a string with AES (CBC, a new random IV each time) under the class's own key and
    /// returns Base64 of IV, cipher text and an HMAC-SHA256 over both. Decrypt throws on text that
    /// Encrypt did not produce: FormatException when it is not Base64, CryptographicException when
    /// it is too short or its HMAC does not match.
    /// </summary>
    public class KW_CryptoIni_AES
    {
        private static readonly byte[] m_byteKey = Hash("TalviVel.KW_CryptoIni_AES.Key");
        private static readonly byte[] m_byteMacKey = Hash("TalviVel.KW_CryptoIni_AES.Mac");

        public string Encrypt(string sPlainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_byteKey;
                aes.GenerateIV();
                byte[] bytePlain = Encoding.UTF8.GetBytes(sPlainText);
                byte[] byteBody;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    byteBody = aes.IV.Concat(encryptor.TransformFinalBlock(bytePlain, 0, bytePlain.Length)).ToArray();
                return Convert.ToBase64String(byteBody.Concat(Mac(byteBody)).ToArray());
            }
        }

        public string Decrypt(string sCipherText)
        {
            byte[] byteAll = Convert.FromBase64String(sCipherText);
            // IV (16) + at least one block (16) + HMAC (32)
            if (byteAll.Length < 64)
                throw new CryptographicException("The value is not an encrypted value.");
            byte[] byteBody = byteAll.Take(byteAll.Length - 32).ToArray();
            if (!Mac(byteBody).SequenceEqual(byteAll.Skip(byteBody.Length)))
                throw new CryptographicException("The encrypted value is not valid.");
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_byteKey;
                aes.IV = byteBody.Take(16).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(byteBody, 16, byteBody.Length - 16));
            }
        }

        private static byte[] Mac(byte[] byteData)
        {
            using (HMACSHA256 hmac = new HMACSHA256(m_byteMacKey))
                return hmac.ComputeHash(byteData);
        }

        private static byte[] Hash(string sText)
        {
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(sText));
        }
    }
}
