/*
 * Builds and reads back license keys made of three fields written in a 36-symbol alphabet, A–Z
 * followed by 0–9. GenerateLicenseKey picks two random indices and writes them as the first two
 * letters. It encodes each field with EncryptString, which shifts every symbol by entries of COES
 * and appends a checksum symbol, and it then groups the result with dashes. The three getters read
 * the two letters back to rebuild the same indices, cut out their field by the given lengths and
 * decode it with DecryptString, which returns null on a checksum mismatch; VerifyLicenseKey
 * requires all three to succeed.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.talvivel.licensekey
{
    public class KeyTransform
    {
        public static Char DigitToKeyCharacter(byte digit)
        {
            // 65 = 'A', 48 = '0', 0 ~ 25 -> 'A' ~ 'Z', 26 ~ 35 -> '0' ~ '9'
            if (digit >= 36)
            {
                // Digits out of range map to lowercase 'n', which KeyCharacterToDigit does not
                // accept.
                return 'n';
            }
            if (digit < 26)
            {
                return (Char)(digit + 65);
            }
            return (Char)(digit - 26 + 48);
        }

        public static byte KeyCharacterToDigit(Char keychar)
        {
            // 65 = 'A', 48 = '0', 0 ~ 25 -> 'A' ~ 'Z', 26 ~ 35 -> '0' ~ '9'
            if (keychar >= 'A' && keychar <= 'Z')
            {
                // Example: 'C' gives 2 and '3' gives 29; any other character, including lowercase
                // letters and '-', gives 255.
                return (byte)(keychar - 65);
            }
            if (keychar >= '0' && keychar <= '9')
            {
                return (byte)(keychar - 48 + 26);
            }
            return 255;
        }

        public static String GenerateLicenseKey(String CustomerID, String ProductID, String serialno)
        {
            // The first index ranges over 0–11 and, multiplied by 4, picks a COES start position
            // from 0 to 44. The second ranges over 0–7 and sets how many shifts each symbol gets,
            // from 1 to 8. They are stored as the letters A–L and A–H.
            int hashidx0 = rand.Next(12);
            int hashidx1 = rand.Next(8);
            StringBuilder sb = new StringBuilder();

            sb.Append((Char)(65 + hashidx0));
            sb.Append((Char)(65 + hashidx1));

            int hashidx = hashidx0 * 4;
            // Each field starts again from the same COES position, because hashidx is passed by
            // value.
            sb.Append(EncryptString(CustomerID, hashidx0, hashidx1, hashidx));
            sb.Append(EncryptString(ProductID, hashidx0, hashidx1, hashidx));
            sb.Append(EncryptString(serialno, hashidx0, hashidx1, hashidx));

            String str1 = sb.ToString();

            StringBuilder sb2 = new StringBuilder();
            int alpahcountg = 0;
            int alpahcount = 1;
            foreach (Char c in str1)
            {
                sb2.Append(c);
                // alpahcountg counts the dashes already added, so the test fires after every
                // NUMGROUP key characters. Example: 12 characters become ABCDE-FGHIJ-KL; exactly
                // 10 would end in a dash, which is removed below.
                if (sb2.Length > 0 && (sb2.Length - alpahcountg) % NUMGROUP == 0)
                {
                    sb2.Append('-');
                    ++alpahcountg;
                }
                ++alpahcount;
            }
            if (sb2[sb2.Length - 1] == '-')
            {
                sb2.Remove(sb2.Length - 1, 1);
            }

            return sb2.ToString();
        }

        /// <summary>
        /// Strips dashes and every character outside A–Z and 0–9; the getters index by raw
        /// position, so dashes left in a key would shift every field.
        /// </summary>
        public static String RemoveUnusedChar(String source)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Char c in source)
            {
                if ((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        public static Boolean VerifyLicenseKey(String licensekey,
                                               Int32 cidLength,
                                               Int32 pidLength)
        {
            // Each getter returns null for a key too short for its field, and for a checksum
            // mismatch.
            if (GetCustomerID(licensekey, cidLength) == null)
            {
                return false;
            }
            if (GetProductID(licensekey, cidLength, pidLength) == null)
            {
                return false;
            }
            if (GetSerialNumber(licensekey, cidLength, pidLength) == null)
            {
                return false;
            }
            return true;
        }

        public static String GetCustomerID(String licensekey,
                                           Int32 cidLength)
        {
            // Field layout after the two index letters: the customer ID plus its checksum, the
            // product ID plus its checksum, then the serial and its checksum up to the end.
            // Example: cidLength 4 and pidLength 3 read positions 2–6, 7–10 and 11 onward.
            if (licensekey == null || licensekey.Length < 2 + cidLength + 1)
            {
                return null;
            }

            // Reverses the prefix: 'C' gives hashidx0 2 and so hashidx 8, and 'D' gives hashidx1 3
            // and so 4 passes per symbol.
            int hashidx0 = (byte)(licensekey[0] - 65);
            int hashidx1 = (byte)(licensekey[1] - 65);
            int hashidx = hashidx0 * 4;

            return DecryptString(licensekey.Substring(2, cidLength + 1), hashidx0, hashidx1, hashidx);
        }

        public static String GetProductID(String licensekey,
                                          Int32 cidLength,
                                          Int32 pidLength)
        {
            if (licensekey == null || licensekey.Length < 2 + cidLength + pidLength + 2)
            {
                return null;
            }

            int hashidx0 = (byte)(licensekey[0] - 65);
            int hashidx1 = (byte)(licensekey[1] - 65);
            int hashidx = hashidx0 * 4;

            return DecryptString(licensekey.Substring(2 + cidLength + 1, pidLength + 1), hashidx0, hashidx1, hashidx);
        }

        public static String GetSerialNumber(String licensekey,
                                             Int32 cidLength,
                                             Int32 pidLength)
        {
            if (licensekey == null || licensekey.Length < 2 + cidLength + pidLength + 2)
            {
                return null;
            }

            int hashidx0 = (byte)(licensekey[0] - 65);
            int hashidx1 = (byte)(licensekey[1] - 65);
            int hashidx = hashidx0 * 4;

            // The length is licensekey.Length - 4 - cidLength - pidLength, which is everything
            // after the start position.
            return DecryptString(licensekey.Substring(2 + cidLength + pidLength + 2, licensekey.Length - 4 - cidLength - pidLength),
                                 hashidx0, hashidx1, hashidx);
        }

        public static String EncryptString(String token,
                                           int baseFactor,
                                           int scaleFactor,
                                           int hashidx)
        {
            StringBuilder sbToken = new StringBuilder();
            byte checksum = 0;
            StringBuilder sbLog = new StringBuilder();
            sbLog.Append("Encrypt:");
            sbLog.Append(token);
            foreach (Char c in token)
            {
                byte b = KeyCharacterToDigit(c);
                sbLog.Append(":[");
                sbLog.Append(b);
                sbLog.Append(' ');
                // The checksum is the sum of the unshifted digits mod 36; it is shifted once by
                // the COES entry that follows the last symbol's and then appended.
                checksum = (byte)((checksum + b) % 36);
                // This runs scaleFactor + 1 times, and each pass adds the same COES entry mod 36.
                for (int i = 0; i <= scaleFactor; ++i)
                {
                    b = (byte)((b + COES[hashidx]) % 36);
                    sbLog.Append(b + ":hashidx=" + hashidx + ":irun=" + i);
                    sbLog.Append(' ');
                }
                // Steps through COES cyclically, wrapping to 0 after the last of its 48 entries.
                hashidx = ++hashidx >= COES.Length ? 0 : hashidx;
                sbLog.Append("] ");
                sbToken.Append(DigitToKeyCharacter(b));
            }

            sbLog.Append("checksum: ");
            sbLog.Append(checksum);
            // Every call writes the token and each intermediate digit to the console.
            System.Console.WriteLine(sbLog.ToString());
            sbToken.Append(DigitToKeyCharacter((Byte)((checksum + COES[hashidx]) % 36)));

            return sbToken.ToString();
        }

        public static String DecryptString(String entoken,
                                           int baseFactor,
                                           int scaleFactor,
                                           int hashidx)
        {
            // Null or empty input returns null, which makes the calling getter, and so
            // VerifyLicenseKey, fail.
            if (entoken == null || entoken.Length == 0)
            {
                return null;
            }

            StringBuilder sbToken = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            sbLog.Append("Decrypt:");
            sbLog.Append(entoken);
            int checksum = 0;
            // The last character is the checksum, so only the characters before it are decoded.
            for (int i = 0; i < entoken.Length - 1; ++i)
            {
                sbLog.Append(":[");
                Char c = entoken[i];
                int digit = KeyCharacterToDigit(c);
                sbLog.Append(digit);
                sbLog.Append(' ');

                for (int j = 0; j <= scaleFactor; ++j)
                {
                    digit -= (int)COES[hashidx];
                    if (digit < 0)
                    {
                        // Wraps a negative value back into range. Example: -5 becomes 31, the same
                        // value mod 36.
                        digit = 36 - Math.Abs(digit) % 36;
                    }
                    sbLog.Append(digit + ":hashid=" + hashidx + ":scaleFactor - irun=" + ((int)scaleFactor - j));
                    sbLog.Append(' ');
                }
                hashidx = ++hashidx >= COES.Length ? 0 : hashidx;
                sbLog.Append("] ");

                checksum += digit;
                checksum %= 36;
                sbToken.Append(DigitToKeyCharacter((Byte)digit));
            }

            sbLog.Append("checksume: " + checksum);
            System.Console.WriteLine(sbLog.ToString());

            // verify checksum
            if (KeyCharacterToDigit(entoken[entoken.Length - 1]) != ((Byte)((checksum + COES[hashidx]) % 36)))
            {
                // The checksum is recomputed from the decoded digits with the same trailing shift
                // that EncryptString used, and any mismatch rejects the field.
                return null;
            }
            return sbToken.ToString();
        }

        /// <summary>
        /// Group size for the dashes in GenerateLicenseKey; it is public and writable, so changing
        /// it alters the layout of keys generated later.
        /// </summary>
        public static int NUMGROUP = 5;
        // product_key_hash_factors - COE
        private static byte[] COES = {
                                         0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                         0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                         0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                         0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                         0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                         0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                     };

        /// <summary>
        /// Shared by all calls and seeded from the current tick count.
        /// </summary>
        private static Random rand = new Random((Int32)DateTime.Now.Ticks);
    }
}
