/*
 * Static helpers that turn values into other forms: text to bool or int without throwing, dates to
 * a SQLite-style string, random letter strings, Base64 wrappers for stored settings, and a
 * reflective deep copy. Two encryption paths sit side by side. Whole files are AES-encrypted under
 * a per-file salt, with an HMAC appended that is checked before any decryption. Short texts for
 * MySQL are Rijndael-encrypted with a key derived from a shared secret and the conversdata salt,
 * then wrapped in two layers of Base64. Encryption and decryption in each pair must derive the
 * same key, so both sides read the same salt source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace MAMPCore.Utility
{
    public static class Conversions
    {
        /// <summary>
        /// Convert.ToBoolean accepts only "True" or "False" in any case, with surrounding white
        /// space. Any other text, e.g. "1" or "yes", throws and yields false here, and null also
        /// gives false.
        /// </summary>
        public static bool ConvertToBooleanSQLite(string text)
        {
            bool  flag = false;

            try
            {
                flag = Convert.ToBoolean(text);
            }
            catch(Exception e1)
            {
                e1.Message.ToString();
                flag = false;
            }

            return flag;
        }

        public static string CreateRandomString()
        {
            // The cast keeps the low 32 bits of the tick count as the seed. Random then depends
            // only on that seed, so two calls that read the same tick value return the same
            // string.
            var random = new Random((int)DateTime.Now.Ticks);
            string prephrase = RandomString(random, 4);
            string postphrase = RandomString(random, 4);

            // Two four-letter halves, so the result is always eight capital letters.
            string result = prephrase + postphrase;

            return result;
        }

        private static string RandomString(Random random, int size)
        {
            StringBuilder builder = new StringBuilder();
            char ch;

            for (int i = 0; i < size; i++)
            {
                // 26 * NextDouble() lies in [0, 26), so after adding 65 and flooring, the code is
                // 65 to 90, 'A' to 'Z'; e.g. 0.5 gives 78, 'N'.
                ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
                builder.Append(ch);
            }

            return builder.ToString();
        }

            private static int converttodecimal(string text)
            {
                int total = 1;

                for (int i = 1; i < 14; i++)
                {
                    total = total * (int)((i * i) * 3.8);
                }

                return total;
            }

            /// <summary>
            /// Replaces each digit with its character code, e.g. 12 becomes "4950", since '1' is 49
            /// and '2' is 50.
            /// </summary>
            private static string converttostring(int num)
            {
                string result = num.ToString();
                string textnumbers = String.Empty;

                foreach (char ch in result)
                {
                    textnumbers = textnumbers + ((int)ch).ToString();
                }

                return textnumbers;
            }

        /// <summary>
        /// Reads a length-prefixed array in the layout convertstringtodata writes: four bytes
        /// decoded by BitConverter in machine byte order, then that many bytes. Each part uses one
        /// Read call, so a shorter read throws.
        /// </summary>
        private static byte[] ReadByteArray(Stream s)
        {
            byte[] rawLength = new byte[sizeof(int)];

            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Did not read byte array properly");
            }

            return buffer;
        }

        /// <summary>
        /// Parts are not zero-padded: minute 7 appears as ":7:" and 4 milliseconds as ".4", so the
        /// text has no fixed width.
        /// </summary>
        public static string DateTimeSQLite(DateTime datetime)
        {

            string DateTimeFormat = "{0}-{1}-{2} {3}:{4}:{5}.{6}";

            return string.Format(DateTimeFormat, datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second, datetime.Millisecond);

        }

        /// <summary>
        /// UTF-8 bytes as Base64, e.g. "abc" gives "YWJj".
        /// </summary>
        public static string EncodeBase64(string data)
        {
            byte[] encDataByte = System.Text.Encoding.UTF8.GetBytes(data);
            string encodedData = Convert.ToBase64String(encDataByte);

            return encodedData.ToString();
        }

        /// <summary>
        /// Throws FormatException for text that is not Base64, which basicconverttodec catches to
        /// return null.
        /// </summary>
        public static string DecodeBase64(string b64)
        {

            var base64EncodedBytes = System.Convert.FromBase64String(b64);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// The stored form of a secret of the settings (the MySQL root password, the licence's
        /// trial date, the cloud key): Base64 of its UTF-8 bytes; null stays null.
        /// basicconverttodec reverses it.
        /// </summary>
        public static string basicconverttoenc(this string data)
        {
            return data == null ? null : EncodeBase64(data);
        }

        /// <summary>
        /// The secret that basicconverttoenc stored; null for null or for text that is no such
        /// encoding.
        /// </summary>
        public static string basicconverttodec(string data)
        {
            if (data == null)
            {
                return null;
            }
            try
            {
                return DecodeBase64(data);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// The stored form of a settings file that the app writes for the services under the
        /// install folder (bin\servicesdata\*.bin): as basicconverttoenc, Base64 of its UTF-8 bytes.
        /// </summary>
        public static string basicconverttoencfile(string data)
        {
            return basicconverttoenc(data);
        }

        /// <summary>
        /// Encrypts a file (a host's cloud copy) with the user's key: AES-256 in CBC mode with a
        /// key derived from the user's key (PBKDF2 over a random salt), then an HMAC-SHA256 over
        /// what was written. The target holds the salt, the IV, the encrypted bytes and the HMAC.
        /// False when it fails.
        /// </summary>
        public static bool basicconverttoencfile(string sourceFile, string targetFile, string key)
        {
            try
            {
                // A fresh salt per file means the same key derives different AES and HMAC keys for
                // each file written.
                byte[] salt = new byte[FileSaltSize];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }
                byte[] encryptionKey, macKey;
                DeriveFileKeys(key, salt, out encryptionKey, out macKey);
                string target = FileManager.LocalPath(targetFile);
                using (var aes = Aes.Create())
                {
                    aes.Key = encryptionKey;
                    // The IV is random per call and is stored in clear right after the salt, since
                    // decryption needs it.
                    aes.GenerateIV();
                    using (var output = new FileStream(target, FileMode.Create, FileAccess.Write))
                    {
                        output.Write(salt, 0, salt.Length);
                        output.Write(aes.IV, 0, aes.IV.Length);
                        // The CryptoStream is disposed before output, which writes the last padded
                        // block. Aes defaults to CBC with PKCS7, so 100 source bytes become 112
                        // encrypted bytes and the file 16 + 16 + 112 = 144 bytes.
                        using (var input = File.OpenRead(FileManager.LocalPath(sourceFile)))
                        using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            input.CopyTo(crypto);
                        }
                    }
                }
                // The MAC is taken only after the file is closed and covers all of it: salt, IV
                // and ciphertext. Appending it turns the 144-byte example into a 176-byte file.
                byte[] mac = FileMac(target, macKey, new FileInfo(target).Length);
                using (var output = new FileStream(target, FileMode.Append, FileAccess.Write))
                {
                    output.Write(mac, 0, mac.Length);
                }
                return true;
            }
            catch (Exception e1)
            {
                // Any failure is logged and gives false; a target already created is left in
                // place.
                SimpleLogger.Add2LogDirectly("Could not encrypt " + sourceFile + ": " + e1.Message);
                return false;
            }
        }

        /// <summary>
        /// Decrypts what basicconverttoencfile wrote with the same key into the target file. False
        /// for a wrong key or a changed file (the HMAC does not match), and when it fails.
        /// </summary>
        public static bool basicconverttodecfile(string sourceFile, string targetFile, string key)
        {
            try
            {
                string source = FileManager.LocalPath(sourceFile);
                long length = new FileInfo(source).Length;
                int headerSize = FileSaltSize + FileIVSize;
                // Anything shorter than salt, IV and MAC together (16 + 16 + 32 = 64 bytes) cannot
                // be a file written by basicconverttoencfile.
                if (string.IsNullOrEmpty(key) || length < headerSize + FileMacSize)
                {
                    return false;
                }
                byte[] salt = new byte[FileSaltSize];
                byte[] iv = new byte[FileIVSize];
                byte[] storedMac = new byte[FileMacSize];
                using (var input = File.OpenRead(source))
                {
                    // Salt and IV are the first 32 bytes; the stored MAC is the last 32.
                    input.Read(salt, 0, salt.Length);
                    input.Read(iv, 0, iv.Length);
                    input.Seek(length - FileMacSize, SeekOrigin.Begin);
                    input.Read(storedMac, 0, storedMac.Length);
                }
                byte[] encryptionKey, macKey;
                DeriveFileKeys(key, salt, out encryptionKey, out macKey);
                // Recomputes the MAC over every byte before the stored one, the same span
                // basicconverttoencfile hashed.
                byte[] mac = FileMac(source, macKey, length - FileMacSize);
                // ORing the XOR of each byte pair runs through all 32 bytes wherever the first
                // difference lies, and leaves 0 only when every byte matches.
                int difference = 0;
                for (int i = 0; i < FileMacSize; i++)
                {
                    difference |= mac[i] ^ storedMac[i];
                }
                if (difference != 0)
                {
                    return false;
                }
                // Decryption starts only after the MAC matched, so a wrong key or a changed file
                // never creates the target.
                using (var aes = Aes.Create())
                using (var input = File.OpenRead(source))
                using (var output = new FileStream(FileManager.LocalPath(targetFile), FileMode.Create, FileAccess.Write))
                {
                    aes.Key = encryptionKey;
                    aes.IV = iv;
                    // Skips the 32-byte header and feeds exactly the ciphertext, length minus 64,
                    // so the trailing MAC is never decrypted.
                    input.Seek(headerSize, SeekOrigin.Begin);
                    using (var crypto = new CryptoStream(output, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        CopyBytes(input, length - FileMacSize - headerSize, (buffer, read) => crypto.Write(buffer, 0, read));
                    }
                }
                return true;
            }
            catch (Exception e1)
            {
                SimpleLogger.Add2LogDirectly("Could not decrypt " + sourceFile + ": " + e1.Message);
                return false;
            }
        }

        /// <summary>
        /// 16 bytes of PBKDF2 salt stored at the start of each encrypted file.
        /// </summary>
        private const int FileSaltSize = 16;

        /// <summary>
        /// The AES block size, which is the length of the IV that Aes generates.
        /// </summary>
        private const int FileIVSize = 16;

        /// <summary>
        /// The SHA-256 output length, which is the size of the HMAC appended to each file.
        /// </summary>
        private const int FileMacSize = 32;

        /// <summary>
        /// PBKDF2 with 100000 iterations, HMAC-SHA1 by default for this constructor. The two
        /// GetBytes calls read consecutive output, so the first 32 bytes key AES-256, the next 32
        /// key the HMAC, and the two keys differ.
        /// </summary>
        private static void DeriveFileKeys(string key, byte[] salt, out byte[] encryptionKey, out byte[] macKey)
        {
            using (var derive = new Rfc2898DeriveBytes(key, salt, 100000))
            {
                encryptionKey = derive.GetBytes(32);
                macKey = derive.GetBytes(32);
            }
        }

        /// <summary>
        /// The HMAC-SHA256 of the first length bytes of the file.
        /// </summary>
        private static byte[] FileMac(string file, byte[] macKey, long length)
        {
            using (var hmac = new HMACSHA256(macKey))
            using (var input = File.OpenRead(file))
            {
                CopyBytes(input, length, (buffer, read) => hmac.TransformBlock(buffer, 0, read, null, 0));
                // The empty final block completes the hash so that Hash can be read.
                hmac.TransformFinalBlock(new byte[0], 0, 0);
                return hmac.Hash;
            }
        }

        /// <summary>
        /// Reads count bytes of the stream, handing each piece read to the action.
        /// </summary>
        private static void CopyBytes(Stream input, long count, Action<byte[], int> write)
        {
            // Reads in pieces of at most 81920 bytes, and Math.Min keeps each request within the
            // buffer, so the cast to int cannot overflow. E.g. count 200000 reads 81920, 81920 and
            // 36160 bytes. An early end of stream stops the loop with count left over.
            byte[] buffer = new byte[81920];
            int read;
            while (count > 0 && (read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, count))) > 0)
            {
                write(buffer, read);
                count -= read;
            }
        }

        /// <summary>
        /// Looks up the description for the current language code, then for "en". When neither key
        /// exists, TryGetValue leaves null, which is returned.
        /// </summary>
        public static string GetPackageDescriptionBasedOnLanguage(Dictionary<string,string> info)
        {
            string currentLang = Settings.Settings.GetCurrentLanguageCode();
            string descriptionBasedOnLanguage = String.Empty;

            if(info.TryGetValue(currentLang,out descriptionBasedOnLanguage))
            {
                return descriptionBasedOnLanguage;
            }
            else
            {
                info.TryGetValue("en", out descriptionBasedOnLanguage);
                return descriptionBasedOnLanguage;
            }
        }

        /// <summary>
        /// Copies recursively. Value types and strings come back as the same object, and arrays are
        /// rebuilt element by element. Class instances are made with Activator.CreateInstance,
        /// which needs a public parameterless constructor, and are then filled field by field.
        /// </summary>
        public static object DeepCopy(object obj)
        {
            if (obj == null)
                return null;

            Type type = obj.GetType();

            if (type.IsValueType || type == typeof(string))
            {
                return obj;
            }
            else if (type.IsArray)
            {
                // Takes the element type of the array; for example, int[] yields System.Int32.
                Type elementType = type.GetElementType();
                var array = obj as Array;
                Array copied = Array.CreateInstance(elementType, array.Length);

                for (int i = 0; i < array.Length; i++)
                {
                    copied.SetValue(DeepCopy(array.GetValue(i)), i);
                }

                // copied already has obj's array type, so ChangeType returns it as it is.
                return Convert.ChangeType(copied, obj.GetType());
            }
            else if (type.IsClass)
            {

                object copy = Activator.CreateInstance(obj.GetType());
                // Private fields come only from the type itself; private fields of base classes
                // are not returned by this call, so in the copy they keep whatever the constructor
                // gives them.
                System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );

                foreach (System.Reflection.FieldInfo field in fields)
                {
                    var fieldValue = field.GetValue(obj);

                    // A null field is skipped, so the copy keeps whatever the constructor assigned
                    // to it rather than null.
                    if (fieldValue == null)
                        continue;

                    field.SetValue(copy, DeepCopy(fieldValue));

                }

                return copy;
            }
            else
                throw new ArgumentException("Unknown type");

        }

        /// <summary>
        /// Int32.Parse allows surrounding white space, so " 42 " gives 42 and true. Null, empty,
        /// "12a" or a value past Int32 such as "3000000000" give 0 and false.
        /// </summary>
        public static bool IntgerFromString(string text, out int number)
        {
            number = 0;
            bool flag = false;

            if ( !string.IsNullOrEmpty(text) )
            {
                try
                {
                    number = Int32.Parse(text);
                    flag = true;
                }
                catch (Exception e1)
                {
                    e1.Message.ToString();
                    flag = false;
                }
            }

            return flag;
        }

        /// <summary>
        /// Reverses the UTF-16 characters, e.g. "abc" becomes "cba"; null throws.
        /// </summary>
        public static string DoConversionRevStr(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// The salt for the MySQL text key derivation, recomputed from TextHelper.textpolycalc on
        /// each read. Encryption and decryption must see the same bytes or the derived keys differ.
        /// </summary>
        private static byte[] conversdata
        {
            get
            {
                return Encoding.ASCII.GetBytes(TextHelper.textpolycalc());
            }
        }

        /// <summary>
        /// Reverses basicconverttoencMySQL: Base64 to UTF-8 text, which is itself the Base64 that
        /// convertstringtodata made, then decryption. Any failure, including the
        /// ArgumentNullException for an empty decoded text, gives null.
        /// </summary>
        public static string basicconverttodecMySQL(string data)
        {
            byte[] b2;
            string b3;
            string returnbyte;

            try
            {
                b2 = Convert.FromBase64String(data);
                b3 = Encoding.UTF8.GetString(b2);
                returnbyte = convertdatatostring(b3, "SHARED_SECRET_PLACEHOLDER");
                return returnbyte;
            }
            catch (Exception)
            {
                returnbyte = null;
            }

            return returnbyte;
        }

        /// <summary>
        /// The counterpart of basicconverttodecMySQL: the text encrypted with the shared secret
        /// (convertstringtodata), then Base64 of the UTF-8 of that. Returns null on any failure.
        /// </summary>
        public static string basicconverttoencMySQL(string data)
        {
            try
            {
                // Empty or null data throws ArgumentNullException in convertstringtodata, which is
                // caught below, so empty text comes back as null.
                string cipherText = convertstringtodata(data, "SHARED_SECRET_PLACEHOLDER");
                if (cipherText == null)
                {
                    return null;
                }
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(cipherText));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The counterpart of convertdatatostring: a 4-byte IV length, the IV and the encrypted
        /// UTF-8 text, as Base64, with the key derived as there. Empty arguments throw; any later
        /// failure (a salt too short for the key derivation too) returns null.
        /// </summary>
        public static string convertstringtodata(string plainText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(plainText))
                throw new ArgumentNullException("plainText");
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");

            RijndaelManaged rijndaelManaged = null;
            try
            {
                // The two-argument constructor runs 1000 iterations of HMAC-SHA1.
                Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(sharedSecret, conversdata);

                rijndaelManaged = new RijndaelManaged();
                // RijndaelManaged defaults to a 256-bit key and a 128-bit block, so 32 derived
                // bytes form the key and the IV it generates is 16 bytes.
                rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
                ICryptoTransform transform = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The IV length goes first as four BitConverter bytes, the layout
                    // ReadByteArray reads back.
                    memoryStream.Write(BitConverter.GetBytes(rijndaelManaged.IV.Length), 0, sizeof(int));
                    memoryStream.Write(rijndaelManaged.IV, 0, rijndaelManaged.IV.Length);
                    // Disposing the writer and the CryptoStream flushes the final padded block
                    // before ToArray. ToArray still works after the MemoryStream is closed along
                    // with them.
                    using (CryptoStream stream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.Write(plainText);
                        }
                    }
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            catch (Exception e1)
            {
                e1.Message.ToString();
                return null;
            }
            finally
            {
                // Clear runs whether encryption succeeded or failed.
                if (rijndaelManaged != null)
                    rijndaelManaged.Clear();
            }
        }

        public static string convertdatatostring(string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
                throw new ArgumentNullException("cipherText");
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");

            RijndaelManaged rijndaelManaged = null;
            string @string;
            try
            {
                // Uses the same secret and conversdata salt as convertstringtodata, so the first
                // 32 derived bytes match its key.
                Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(sharedSecret, conversdata);

                byte[] buffer = Convert.FromBase64String(cipherText);

                using (MemoryStream memoryStream = new MemoryStream(buffer))
                {
                    rijndaelManaged = new RijndaelManaged();
                    rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
                    // Reads the length prefix and the IV, leaving the stream at the start of the
                    // ciphertext for the CryptoStream below.
                    rijndaelManaged.IV = ReadByteArray(memoryStream);
                    ICryptoTransform transform = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);

                    using (CryptoStream stream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            @string = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch(Exception e1)
            {
                // Decryption errors, such as invalid padding, come back as null.
                e1.Message.ToString();
                return null;
            }
            finally
            {
                if (rijndaelManaged != null)
                    rijndaelManaged.Clear();
            }

            return @string;
        }
    }
}
