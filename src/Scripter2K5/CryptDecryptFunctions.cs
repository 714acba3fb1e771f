/*
 * Encrypts and decrypts files, strings and byte arrays with Rijndael, and also does a character
 * transposition on square grids and splits SQL scripts into GO-separated batches. Each instance
 * holds two key sets. Key/IV come from the caller or from the no-key constructors.
 * KeyForSql/IVForSql are derived from a password string by the constructors. Most file methods
 * follow one pattern: read the whole source into memory, transform it through
 * EncryptString/DecryptString or a CryptoStream, then recreate the output file, so an in-place
 * rewrite only truncates the file after the transform has succeeded. Most failures are reported
 * with a MessageBox rather than rethrown, so callers usually learn of failure only from a null or
 * empty result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace Scripter2K5
{
    /// <summary>
    /// Methods pick their key set by name: the Exl, Xml, Encrypt/Decrypt-file,
    /// EncryptString(string) and DecryptData(inName) paths use Key/IV, while EncryptFile,
    /// DecryptFile, the stream variants and the byte-array methods use KeyForSql/IVForSql. Data
    /// encrypted with one set can only be read back with the same set.
    /// </summary>
    class CryptDecryptFunctions
    {
        /// <summary>
        /// Key for the Key/IV methods; each constructor replaces this initial value before any
        /// method can run. It holds 16 bytes, which RijndaelManaged accepts as a 128-bit key.
        /// </summary>
        byte[] Key = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Holds 16 bytes, matching RijndaelManaged's default 128-bit block size, which
        /// CreateEncryptor/CreateDecryptor require of the IV.
        /// </summary>
        byte[] IV = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Built by the constructors from an 8-character password encoded as UTF-16, giving 16
        /// bytes; IVForSql receives identical bytes.
        /// </summary>
        byte[] KeyForSql;
        byte[] IVForSql;

        /// <summary>
        /// Maps each byte to one character and back, so cipher text read as a string reaches
        /// DecryptString unchanged.
        /// </summary>
        static readonly Encoding CipherTextEncoding = Encoding.GetEncoding(28591);


        /// <summary>
        /// Filled by RetrieveScriptFromFile and returned by GetScriptStringList; stays null until
        /// RetrieveScriptFromFile has run.
        /// </summary>
        List<string> sqlScriptStringList;

        /// <summary>
        /// Takes Key/IV from the caller but still derives KeyForSql/IVForSql from getPassword, so
        /// both key sets are usable afterwards.
        /// </summary>
        public CryptDecryptFunctions(byte[] inKey, byte[] inIV)
        {
            this.Key = inKey;
            this.IV = inIV;

            // UnicodeEncoding writes two bytes per character, so the 8-character string normalised
            // below always yields exactly 16 bytes.
            UnicodeEncoding ue = new UnicodeEncoding();
            string sTemp = getPassword();
            // Forces the password to exactly 8 characters: "longpassword" is cut to "longpass",
            // and a shorter one is padded with digits below.
            if (sTemp.Length > 8)
            {
                sTemp = sTemp.Substring(0, 8);
            }
            else if (sTemp.Length < 8)
            {
                int lengthDiffr = 8 - sTemp.Length;
                for (int i = 0; i < lengthDiffr; i++)
                {
                    // Appends the loop counter as digits: "abc" needs 5 more characters and
                    // becomes "abc01234". At most 8 are added, so each counter value is a single
                    // digit.
                    sTemp = sTemp + i.ToString();
                }
            }
            KeyForSql = ue.GetBytes(sTemp);
            // The IV is the same byte sequence as the key, so the two arrays always agree.
            IVForSql = ue.GetBytes(sTemp);
        }

        /// <summary>
        /// Derives KeyForSql/IVForSql from the caller's password using the same 8-character rule as
        /// the other constructors. A null password throws at the Length check.
        /// </summary>
        public CryptDecryptFunctions(string customPassword)
        {
            Key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            UnicodeEncoding ue = new UnicodeEncoding();
            string sTemp = customPassword;
            if (sTemp.Length > 8)
            {
                sTemp = sTemp.Substring(0, 8);
            }
            else if (sTemp.Length < 8)
            {
                int lengthDiffr = 8 - sTemp.Length;
                for (int i = 0; i < lengthDiffr; i++)
                {
                    sTemp = sTemp + i.ToString();
                }
            }
            KeyForSql = ue.GetBytes(sTemp);
            IVForSql = ue.GetBytes(sTemp);

        }

        /// <summary>
        /// Uses getPassword for KeyForSql/IVForSql and fresh arrays for Key/IV, so instances don't
        /// share arrays with each other.
        /// </summary>
        public CryptDecryptFunctions()
        {
            Key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            UnicodeEncoding ue = new UnicodeEncoding();
            string sTemp = getPassword();
            if (sTemp.Length > 8)
            {
                sTemp = sTemp.Substring(0, 8);
            }
            else if (sTemp.Length < 8)
            {
                int lengthDiffr = 8 - sTemp.Length;
                for (int i = 0; i < lengthDiffr; i++)
                {
                    sTemp = sTemp + i.ToString();
                }
            }
            KeyForSql = ue.GetBytes(sTemp);
            IVForSql = ue.GetBytes(sTemp);

        }

        /// <summary>
        /// Encrypts a text file into a separate destination with KeyForSql/IVForSql. The result is
        /// raw cipher bytes that DecryptFile(fileName, destFileName) or DecryptFile(fileName) can
        /// read back.
        /// </summary>
        public void EncryptFile(string fileName, string destFileName)
        {
            string sourceString = "";
            try
            {
                // Encoding.Default decodes the source with the system code page; EncryptString
                // then re-encodes the text as UTF-8, so the bytes that get encrypted may differ
                // from the file's bytes.
                using (StreamReader reader = new StreamReader(fileName, Encoding.Default))
                {
                    sourceString = reader.ReadToEnd();
                }
                // An empty or unreadable-as-text source produces no destination file at all.
                if (string.IsNullOrEmpty(sourceString))
                {
                    return;
                }
                // Here the destination is created before EncryptString runs. If EncryptString
                // returns null, Write throws ArgumentNullException, the catch shows its message,
                // and an empty destination is left behind.
                using (FileStream fs = new FileStream(destFileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        byte[] encryptedString = EncryptString(
                            sourceString, KeyForSql, IVForSql);

                        // BinaryWriter.Write(byte[]) writes the bytes with no length prefix, so
                        // the file contains exactly the cipher text.
                        br.Write(encryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rewrites the file in place with its encrypted form under KeyForSql/IVForSql.
        /// </summary>
        public void EncryptFile(string fileName)
        {
            string mainString = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
                {
                    mainString = sr.ReadToEnd();
                }
                if (string.IsNullOrEmpty(mainString))
                {
                    return;
                }
                // Encrypted before the file is opened, since opening it empties it.
                byte[] encryptedString = EncryptString(
                    mainString, KeyForSql, IVForSql);
                // EncryptString returns null after reporting its own error. Returning here leaves
                // the original file untouched instead of truncating it.
                if (encryptedString == null)
                {
                    return;
                }
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        br.Write(encryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Encrypts byte for byte, with no text decoding, into fileName + "_tmp", then swaps the
        /// temp file in. Failures are returned through errorMessage instead of a MessageBox, and
        /// errorMessage is left as passed in on success.
        /// </summary>
        public void EncryptFile(string fileName, ref string errorMessage)
        {
            try
            {
                // FileMode.Create overwrites any existing "_tmp" file left from an earlier run.
                FileStream fsOutput = new FileStream(fileName + "_tmp", FileMode.Create);
                RijndaelManaged RijndaelCipher = new RijndaelManaged();

                CryptoStream encStream = new CryptoStream(
                      fsOutput, RijndaelCipher.CreateEncryptor(KeyForSql, IVForSql),
                      CryptoStreamMode.Write);

                FileStream fsInput = new FileStream(fileName, FileMode.Open);

                int data;

                while ((data = fsInput.ReadByte()) != -1)
                {
                    encStream.WriteByte((byte)data);
                }

                // encStream must be closed before the original is replaced, because closing it
                // writes the final padded block; without that step the temp file would lack its
                // last 16 bytes.
                fsInput.Close(); encStream.Close(); fsOutput.Close();

                // The original is deleted first because File.Move fails when the destination
                // exists.
                File.Delete(fileName); File.Move(fileName + "_tmp", fileName);

            }
            catch (Exception ex)
            {
                // Only the message is kept; streams already opened before the failure are not
                // closed on this path.
                errorMessage = ex.Message;
            }
        }


        /// <summary>
        /// Encrypts contents in file using default rijnKey and rijnIV values
        /// </summary>
        public void EncryptExlFile(string fileName)
        {
            string mainString = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
                {
                    mainString = sr.ReadToEnd();
                }
                if (string.IsNullOrEmpty(mainString))
                {
                    return;
                }
                // Encrypted before the file is opened, since opening it empties it.
                byte[] encryptedString = EncryptString(
                    mainString, Key, IV);
                // A null result means encryption failed and was already reported, so the file is
                // left as it was.
                if (encryptedString == null)
                {
                    return;
                }
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        br.Write(encryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as EncryptFile(fileName, destFileName) but keyed with Key/IV, so the matching
        /// decryptors are DecryptExlFile or another Key/IV method.
        /// </summary>
        public void EncryptXmlFile(string fileName, string destFileName)
        {
            string mainString = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
                {
                    mainString = sr.ReadToEnd();
                }
                if (string.IsNullOrEmpty(mainString))
                {
                    return;
                }
                using (FileStream fs = new FileStream(destFileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        byte[] encryptedString = EncryptString(
                            mainString, Key, IV);

                        br.Write(encryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Turns cipher text held as a Latin-1 string back into plain bytes. Writing the string
        /// through a Latin-1 StreamWriter reproduces each original cipher byte before it enters the
        /// decrypting CryptoStream.
        /// </summary>
        public byte[] DecryptString(string sourceString, byte[] rijKey, byte[] rijVI)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            byte[] returnStringBytes = null;

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream csWriter = new CryptoStream(ms, RijndaelCipher.CreateDecryptor(rijKey, rijVI), CryptoStreamMode.Write))
                    {
                        // Latin-1 has an empty preamble, so no marker bytes are prepended to the
                        // cipher text.
                        using (StreamWriter txtWriter = new StreamWriter(csWriter, CipherTextEncoding))
                        {
                            using (StringReader srTemp = new StringReader(sourceString))
                            {
                                txtWriter.Write(srTemp.ReadToEnd());
                                // Closing txtWriter flushes into csWriter, and closing csWriter
                                // decrypts the last block and strips padding. ToArray must come
                                // after both, and MemoryStream still allows ToArray once closed.
                                txtWriter.Close(); csWriter.Close();
                                returnStringBytes = ms.ToArray();
                                ms.Close();

                            }
                        }
                    }
                }

                return returnStringBytes;

            }
            catch (Exception ex)
            {
                // A wrong key or damaged input fails when the final block is unpadded, before
                // returnStringBytes is set, so the result is null.
                MessageBox.Show(ex.Message);
                return returnStringBytes;
            }
        }


        /// <summary>
        /// Decrypts with KeyForSql/IVForSql and returns one entry per plain-text line, each wrapped
        /// in braces. Returns null after showing a message if decryption or reading fails.
        /// </summary>
        public List<string> DecryptByteArrayToStringList(byte[] encryptedByteArray)
        {
            List<string> decryptedStringList = null;

            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            using (MemoryStream msMemoryStream = new MemoryStream(encryptedByteArray))
            {
                // Not in a using block; the finally clause closes it on both paths.
                CryptoStream csCryptoStream = new CryptoStream(msMemoryStream, RijndaelCipher.CreateDecryptor(KeyForSql, IVForSql), CryptoStreamMode.Read);

                using (MemoryStream msPlainTextMemoryStream = new MemoryStream())
                {                  
                    decryptedStringList = new List<string>();
                    int data;
                    string sTemp = "";
                    try
                    {
                        while ((data = csCryptoStream.ReadByte()) != -1)
                        {
                            msPlainTextMemoryStream.WriteByte((byte)data);

                        }
                        // The plain bytes were just written, so the stream is rewound before the
                        // reader starts from the beginning.
                        msPlainTextMemoryStream.Seek(0, SeekOrigin.Begin);

                        // Lines are decoded with the system code page, so the plain bytes must be
                        // in that encoding for characters such as '‡' to match.
                        using (StreamReader sReader = new StreamReader(msPlainTextMemoryStream, Encoding.Default))
                        {
                            while (sReader.Peek() >= 0)
                            {                                
                                sTemp = sReader.ReadLine();
                                // Each '‡' separates brace groups: the line "a‡b" becomes "a}{b"
                                // and is added as "{a}{b}".
                                sTemp = sTemp.Replace("‡", "}{");
                                decryptedStringList.Add("{" + sTemp + "}");
                                
                            }
                        }
                        msPlainTextMemoryStream.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        // The finally block still runs, so the streams are closed even though null
                        // is returned here.
                        return null;
                    }
                    finally
                    {
                        csCryptoStream.Close();
                        msPlainTextMemoryStream.Close();

                    }
                }
            }
            return decryptedStringList;
        }

        /// <summary>
        /// Encrypts the caller's raw bytes with KeyForSql/IVForSql, pulling the cipher text out of
        /// a CryptoStream opened in Read mode over the plain data. On failure it shows a message
        /// and returns null or the partly filled array.
        /// </summary>
        public byte[] EncryptByteArray(byte[] decryptedByteArray)
        {
            byte[] encryptedByteArrayBytes = null;

            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            using (MemoryStream msMemoryStream = new MemoryStream(decryptedByteArray))
            {
                // In Read mode each ReadByte returns encrypted output, and the padded final block
                // is produced once the source is exhausted.
                CryptoStream csCryptoStream = new CryptoStream(msMemoryStream, RijndaelCipher.CreateEncryptor(KeyForSql, IVForSql), CryptoStreamMode.Read);

                using (MemoryStream msCipherTextMemoryStream = new MemoryStream())
                {
                    try
                    {
                        int data;

                        while ((data = csCryptoStream.ReadByte()) != -1)
                        {
                            msCipherTextMemoryStream.WriteByte((byte)data);
                        }
                        // Rewinds the buffer so the Read below starts at the first cipher byte;
                        // without this it would read nothing.
                        msCipherTextMemoryStream.Seek(0, SeekOrigin.Begin);

                        int TextLength = 0;
                        TextLength = (int)msCipherTextMemoryStream.Length;

                        encryptedByteArrayBytes = new byte[TextLength];
                        // One Read over an in-memory stream returns the whole buffer, because its
                        // length was taken just above.
                        msCipherTextMemoryStream.Read(encryptedByteArrayBytes, 0, TextLength);
                        msCipherTextMemoryStream.Close();
                        return encryptedByteArrayBytes;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return encryptedByteArrayBytes;
                    }
                    finally
                    {
                        csCryptoStream.Close();
                        msCipherTextMemoryStream.Close();

                    }
                }
            }
        }

        /// <summary>
        /// Encrypts a string with the given key and IV and returns the raw cipher bytes, or null
        /// after a MessageBox if the key or IV is rejected or writing fails.
        /// </summary>
        public byte[] EncryptString(string sourceString, byte[] rijKey, byte[] rijVI)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            byte[] returnStringBytes = null;
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                CryptoStream csWriter = new CryptoStream(ms, RijndaelCipher.CreateEncryptor(rijKey, rijVI), CryptoStreamMode.Write);
                // StreamWriter's default encoding is UTF-8 without a byte-order mark, so the
                // encrypted plain text is the UTF-8 form of sourceString.
                StreamWriter txtWriter = new StreamWriter(csWriter);
                txtWriter.Write(sourceString);
                // Closing the writer also closes csWriter and ms, which writes the final padded
                // block. ToArray must follow this or the last block would be missing; the later
                // Close calls do nothing more.
                txtWriter.Close();
                returnStringBytes = ms.ToArray();
                csWriter.Close();
                ms.Close();

                return returnStringBytes;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return returnStringBytes;
            }

        }


        /// <summary>
        /// Same as the three-argument overload but always keyed with Key/IV, for use with the
        /// Key/IV decryptors.
        /// </summary>
        public byte[] EncryptString(string sourceString)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            byte[] returnStringBytes = null;

            byte[] rijKey = this.Key;
            byte[] rijVI = this.IV;
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                CryptoStream csWriter = new CryptoStream(ms, RijndaelCipher.CreateEncryptor(rijKey, rijVI), CryptoStreamMode.Write);
                StreamWriter txtWriter = new StreamWriter(csWriter);
                txtWriter.Write(sourceString);
                txtWriter.Close();
                returnStringBytes = ms.ToArray();
                csWriter.Close();
                ms.Close();

                return returnStringBytes;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

                return returnStringBytes;
            }
        }

        #region Decrpyt File Overloads

        /// <summary>
        /// Decrypts a file written by EncryptFile(fileName, destFileName) into destFileName using
        /// KeyForSql/IVForSql.
        /// </summary>
        public void DecryptFile(string fileName, string destFileName)
        {
            string mainString = "";
            try
            {
                // Latin-1 maps every byte to one character, and passing false keeps cipher bytes
                // that happen to look like a byte-order mark from being consumed as one.
                using (StreamReader sr = new StreamReader(fileName, CipherTextEncoding, false))
                {
                    mainString = sr.ReadToEnd();
                }
                if (string.IsNullOrEmpty(mainString))
                {
                    return;
                }
                using (FileStream fs = new FileStream(destFileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        byte[] decryptedString = DecryptString(
                            mainString, KeyForSql, IVForSql);

                        // The decrypted bytes are the UTF-8 text that EncryptString produced, and
                        // they are written out as they are, with no re-encoding.
                        br.Write(decryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Streams the file through a decrypting CryptoStream into fileName + "_tmp", then replaces
        /// the original, byte for byte with no text decoding. It is the inverse of
        /// EncryptFile(fileName, ref errorMessage).
        /// </summary>
        public void DecryptFile(string fileName, ref string errorMessage)
        {
            // These three streams are opened outside the try, so a missing file or an invalid key
            // throws to the caller instead of setting errorMessage.
            FileStream fsInput = new FileStream(fileName, FileMode.Open);

            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            CryptoStream encStream = new CryptoStream(fsInput, RijndaelCipher.CreateDecryptor(KeyForSql, IVForSql), CryptoStreamMode.Read);
            string destFileName = fileName + "_tmp";
            FileStream fsOutput = new FileStream(destFileName, FileMode.Create);

            try
            {
                int data;
                while ((data = encStream.ReadByte()) != -1)
                    fsOutput.WriteByte((byte)data);

                // The output is closed before the swap so that File.Move can take the file; the
                // input must also be closed before File.Delete.
                fsOutput.Close();
                encStream.Close(); fsInput.Close();

                // Because the original is only deleted after decryption completes, a wrong key
                // leaves it intact and leaves a partial "_tmp" file.
                File.Delete(fileName); File.Move(destFileName, fileName);

            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            finally
            {
                // Runs on both paths; Close on an already closed stream does nothing, so the
                // repeat after success has no effect.
                fsOutput.Close(); encStream.Close(); fsInput.Close();

            }
        }

        /// <summary>
        /// Decrypts in place the output of EncryptFile(fileName); the file is only truncated after
        /// decryption has succeeded.
        /// </summary>
        public void DecryptFile(string fileName)
        {
            string mainString = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName, CipherTextEncoding, false))
                {
                    mainString = sr.ReadToEnd();
                }
                if (string.IsNullOrEmpty(mainString))
                {
                    return;
                }
                // Decrypted before the file is opened, since opening it empties it.
                byte[] decryptedString = DecryptString(
                    mainString, KeyForSql, IVForSql);
                // Null means DecryptString failed, for example with the wrong key, and has already
                // reported it, so the encrypted file is kept.
                if (decryptedString == null)
                {
                    return;
                }
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        br.Write(decryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Like DecryptFile(fileName) but with a caller-supplied key and IV, which must match those
        /// used to encrypt.
        /// </summary>
        public void DecryptFile(string fileName, byte[] rijnKey, byte[] rijnIV)
        {
            string mainString = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName, CipherTextEncoding, false))
                {
                    mainString = sr.ReadToEnd();
                }
                if (string.IsNullOrEmpty(mainString))
                {
                    return;
                }
                // Decrypted before the file is opened, since opening it empties it.
                byte[] decryptedString = DecryptString(
                    mainString, rijnKey, rijnIV);
                if (decryptedString == null)
                {
                    return;
                }
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        br.Write(decryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        #endregion

        /// <summary>
        /// Decrypts Key/IV cipher text, such as EncryptXmlFile output, into destFileName. If
        /// decryption fails, Write(null) throws and an empty destination remains.
        /// </summary>
        public void DecryptExlFile(string fileName, string destFileName)
        {
            string mainString = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName, CipherTextEncoding, false))
                {
                    mainString = sr.ReadToEnd();
                }
                if (string.IsNullOrEmpty(mainString))
                {
                    return;
                }
                using (FileStream fs = new FileStream(destFileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        byte[] decryptedString = DecryptString(
                            mainString, Key, IV);

                        br.Write(decryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// In-place counterpart of EncryptExlFile using Key/IV; the file is rewritten only when
        /// decryption succeeds.
        /// </summary>
        public void DecryptExlFile(string fileName)
        {
            string mainString = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName, CipherTextEncoding, false))
                {
                    mainString = sr.ReadToEnd();
                }
                if (string.IsNullOrEmpty(mainString))
                {
                    return;
                }
                // Decrypted before the file is opened, since opening it empties it.
                byte[] decryptedString = DecryptString(
                    mainString, Key, IV);
                if (decryptedString == null)
                {
                    return;
                }
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    using (BinaryWriter br = new BinaryWriter(fs))
                    {
                        br.Write(decryptedString);
                        br.Close();
                    }
                    fs.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns a fixed string that the default and key/IV constructors normalise to 8
        /// characters for KeyForSql/IVForSql.
        /// </summary>
        private string getPassword()
        {
            string sTemp;

            sTemp = "PASSWORD_PLACEHOLDER";
            return sTemp;
        }


        /// <summary>
        /// Decrypts a file in place as text with KeyForSql/IVForSql. The whole plain text is read
        /// into memory before the file is reopened, so a failed decryption leaves the file
        /// unchanged.
        /// </summary>
        public void DecryptFileStreamReader(string fileName)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            string returnString = "";
            try
            {
                using (FileStream fsInput = new FileStream(fileName, FileMode.Open))
                {
                    using (CryptoStream encStream = new CryptoStream(fsInput, RijndaelCipher.CreateDecryptor(KeyForSql, IVForSql),
                        CryptoStreamMode.Read))
                    {
                        // StreamReader with no encoding argument decodes UTF-8 and honours a
                        // byte-order mark if one is present in the decrypted bytes.
                        using (StreamReader srReader = new StreamReader(encStream))
                        {
                            returnString = srReader.ReadToEnd();
                        }
                        encStream.Close();

                    }
                    fsInput.Close();

                }
                // FileMode.Create truncates the file, which is why this comes only after the input
                // streams are closed.
                using (FileStream fsOutput = new FileStream(fileName, FileMode.Create))
                {
                    using (StreamWriter swWriter = new StreamWriter(fsOutput))
                    {
                        swWriter.Write(returnString);
                    }
                    fsOutput.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Inverse of DecryptFileStreamReader: reads the file as text and rewrites it encrypted
        /// with KeyForSql/IVForSql, encoded as UTF-8 without a byte-order mark.
        /// </summary>
        public void EncryptFileStreamReader(string fileName)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            string returnString = "";
            try
            {
                using (FileStream fsInput = new FileStream(fileName, FileMode.Open))
                {

                    using (StreamReader srReader = new StreamReader(fsInput))
                    {
                        returnString = srReader.ReadToEnd();
                    }
                    fsInput.Close();

                }
                using (FileStream fsOutput = new FileStream(fileName, FileMode.Create))
                {
                    using (CryptoStream encStream = new CryptoStream(fsOutput, RijndaelCipher.CreateEncryptor(KeyForSql, IVForSql),
                        CryptoStreamMode.Write))
                    {
                        using (StreamWriter swWriter = new StreamWriter(encStream))
                        {
                            swWriter.Write(returnString);
                        }
                        encStream.Close();
                    }
                    fsOutput.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }





        /// <summary>
        /// Byte-level in-place decryption with KeyForSql/IVForSql, the inverse of
        /// EncryptFileStream. Every plain byte is buffered before the file is recreated, so a
        /// decryption error leaves the original unchanged.
        /// </summary>
        public void DecryptFileStream(string fileName)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            List<int> decryptedContents = null;
            int data = -1;

            try
            {
                decryptedContents = new List<int>();
                using (FileStream fsInput = new FileStream(fileName, FileMode.Open))
                {
                    using (CryptoStream encStream = new CryptoStream(fsInput, RijndaelCipher.CreateDecryptor(KeyForSql, IVForSql),
                        CryptoStreamMode.Read))
                    {
                        while ((data = encStream.ReadByte()) != -1)
                        {
                            // ReadByte returns 0–255 or -1, so each stored int fits back into a
                            // byte when written.
                            decryptedContents.Add(data);
                        }
                        encStream.Close();
                    }
                    fsInput.Close();
                }
                // Reopening with Create discards the cipher text and writes only the buffered
                // plain bytes.
                using (FileStream fsOutput = new FileStream(fileName, FileMode.Create))
                {
                    foreach (int item in decryptedContents)
                    {
                        fsOutput.WriteByte((byte)item);
                    }
                    fsOutput.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Buffers the file's bytes, then recreates it through an encrypting CryptoStream; closing
        /// encStream writes the padded final block, so a 10-byte file becomes 16 bytes.
        /// </summary>
        public void EncryptFileStream(string fileName)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            try
            {
                List<int> plainContents = new List<int>();
                int data = -1;
                using (FileStream fsInput = new FileStream(fileName, FileMode.Open))
                {
                    while ((data = fsInput.ReadByte()) != -1)
                    {
                        plainContents.Add(data);
                    }
                    fsInput.Close();

                }
                using (FileStream fsOutput = new FileStream(fileName, FileMode.Create))
                {
                    using (CryptoStream encStream = new CryptoStream(fsOutput, RijndaelCipher.CreateEncryptor(KeyForSql, IVForSql),
                        CryptoStreamMode.Write))
                    {
                        foreach (int item in plainContents)
                        {
                            encStream.WriteByte((byte)item);
                        }
                        encStream.Close();
                    }
                    fsOutput.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region Enigma

        /// <summary>
        /// Transposition cipher: pads the text with '~' to the next square length, lays it out row
        /// by row in a row×row grid and writes the grid out column by column. Example: "abcde" has
        /// length 5, √5≈2.24, so row=3 and it is padded to "abcde~~~~". The rows are "abc", "de~",
        /// "~~~", and the output is "ad~be~c~~". Empty input gives row 0 and an empty destination.
        /// </summary>
        public void EncryptEnigma(string sourceFile, string destFile)
        {
            try
            {
                using (StreamReader try_R = new StreamReader(sourceFile))
                {

                    string text = "";
                    double n = 0;
                    double p = 0;
                    int row = 0;
                    string nText = "";
                    text = try_R.ReadToEnd();
                    n = text.Length;
                    p = Math.Sqrt(n);
                    // The side length is the ceiling of the square root, so row*row is the
                    // smallest square that holds all n characters.
                    row = (int)Math.Ceiling(p);
                    MessageBox.Show(row.ToString());
                    // Adds row*row - n '~' characters; DecryptEnigma trims them off again.
                    nText = new string('~', (int)((row * row) - n));
                    text += nText;
                    string[] slice = new string[row];
                    char[,] matrix = new char[row, row];
                    char[,] link = new char[row, row];
                    int j = 1;
                    int i = 0;
                    // j walks the 1-based start of each slice in steps of row: for length 9 and
                    // row 3 it takes slices at 0, 3 and 6, then stops when j reaches 10.
                    for (i = 0; j < text.Length; i++)
                    {
                        slice[i] = text.Substring(j - 1, row);
                        j += row;
                        for (int k = 0; k < row; k++)
                        {
                            matrix[i, k] = slice[i][k];
                        }
                    }
                    i = 0;
                    for (; i < row; i++)
                    {
                        for (int k = 0; k < row; k++)
                        {
                            // Swapping indices transposes the grid, so link row i holds column i
                            // of the text.
                            link[k, i] = matrix[i, k];
                        }
                    }
                    try_R.Close();

                    string enigma = "";
                    using (StreamWriter try_W = new StreamWriter(destFile))
                    {
                        // Each link row is written in turn with no separators, so the output is
                        // exactly row*row characters long.
                        for (i = 0; i < row; i++)
                        {
                            enigma = "";
                            for (int k = 0; k < row; k++)
                            {
                                enigma = enigma + link[i, k];
                            }
                            try_W.Write(enigma);
                        }
                        try_W.Close();
                    }
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Encrypts a text file's contents with Rijndael under Key/IV into destFile, encoded as
        /// UTF-8. Decrypt(sourceFile, destFile) reverses it.
        /// </summary>
        public void Encrypt(string sourceFile, string destFile)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            FileStream fsOutput = null;
            try
            {
                fsOutput = new FileStream(destFile, FileMode.Create, FileAccess.ReadWrite);
                CryptoStream encStream = new CryptoStream(fsOutput, RijndaelCipher.CreateEncryptor(Key, IV),
                    CryptoStreamMode.Write);
                StreamWriter txtWriter = new StreamWriter(encStream);
                using (StreamReader sReader = new StreamReader(sourceFile))
                {
                    txtWriter.Write(sReader.ReadToEnd());
                    txtWriter.Close();
                    encStream.Close();
                    fsOutput.Close();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Closing the file again is harmless after success and releases it if an exception
                // struck earlier.
                if (fsOutput != null)
                {
                    fsOutput.Close();
                }
            }
        }
      
        /// <summary>
        /// Reverses EncryptEnigma. Transposing a square grid twice restores it, so the same slicing
        /// and transposition produce the original order. Example: "ad~be~c~~" rebuilds "abcde~~~~",
        /// which is trimmed to "abcde".
        /// </summary>
        public void DecryptEnigma(string sourceFile, string destFile)
        {
            try
            {
                using (StreamReader enigma_R = new StreamReader(sourceFile))
                {
                    string enigma = "";
                    double n = 0;
                    double p = 0;
                    int row = 0;
                    string nText = "";
                    enigma = enigma_R.ReadToEnd();
                    n = enigma.Length;
                    p = Math.Sqrt(n);
                    row = (int)Math.Ceiling(p);
                    MessageBox.Show(row.ToString());
                    // Output from EncryptEnigma is already square, so no spaces are added to it;
                    // other input gets spaces, which survive the trim below.
                    nText = new string(' ', (int)((row * row) - n));
                    enigma += nText;
                    string[] slice = new string[row];
                    char[,] matrix = new char[row, row];
                    char[,] link = new char[row, row];
                    int j = 1;
                    int i = 0;
                    for (i = 0; j < enigma.Length; i++)
                    {
                        slice[i] = enigma.Substring(j - 1, row);
                        j += row;
                        for (int k = 0; k < row; k++)
                        {
                            matrix[i, k] = slice[i][k];
                        }
                    }
                    i = 0;
                    for (; i < row; i++)
                    {
                        for (int k = 0; k < row; k++)
                        {
                            link[k, i] = matrix[i, k];
                        }
                    }
                    enigma_R.Close();
                    string text = "";
                    using (StreamWriter text_W = new StreamWriter(destFile))
                    {
                        i = 0;
                        for (; i < row; i++)
                        {
                            for (int k = 0; k < row; k++)
                            {
                                text = text + link[i, k];
                            }
                        }
                        // Drops the '~' padding added during encryption; a '~' that ended the
                        // original text is trimmed as well.
                        text = text.TrimEnd('~');
                        text_W.Write(text);
                        text_W.Close();
                    }
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        
        /// <summary>
        /// Decrypts a Key/IV file written by Encrypt into destFile as UTF-8 text, the inverse of
        /// Encrypt(sourceFile, destFile).
        /// </summary>
        public void Decrypt(string sourceFile, string destFile)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            FileStream fsInput = null;
            try
            {
                fsInput = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
                CryptoStream encStream = new CryptoStream(fsInput, RijndaelCipher.CreateDecryptor(Key, IV),
                    CryptoStreamMode.Read);
                StreamReader txtReader = new StreamReader(encStream);
                using (StreamWriter txtWriter = new StreamWriter(destFile, false))
                {
                    txtWriter.Write(txtReader.ReadToEnd());
                    txtReader.Close();
                    fsInput.Close();
                    txtWriter.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Returns the decrypted text of a Key/IV file, or whatever had been collected when a
        /// failure was reported, which is usually an empty string.
        /// </summary>
        public string Decrypt(string sourceFile)
        {
            StringBuilder strContents = new StringBuilder();
            try
            {
                FileStream fsInput = null;
                try
                {
                    fsInput = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
                    // SymmetricAlgorithm.Create() yields the platform's default symmetric
                    // algorithm, so this reads files only when that default matches the cipher
                    // that wrote them.
                    SymmetricAlgorithm symAlg = SymmetricAlgorithm.Create();
                    CryptoStream encStream = new CryptoStream(fsInput, symAlg.CreateDecryptor(Key, IV),
                        CryptoStreamMode.Read);
                    StreamReader txtReader = new StreamReader(encStream);
                    using (StringWriter strWriter = new StringWriter(strContents))
                    {
                        strWriter.Write(txtReader.ReadToEnd());
                        txtReader.Close();
                        fsInput.Close();
                        strWriter.Close();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                // Reached after the inner catch too, so a failed read returns the empty or partial
                // text instead of throwing.
                return strContents.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return strContents.ToString();
            }
        }


        /// <summary>
        /// Same as Decrypt(sourceFile) but with explicit Rijndael and a caller-supplied key and IV.
        /// </summary>
        public string Decrypt(string sourceFile, byte[] rijnKey, byte[] rijnIV)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            FileStream fsInput = null;
            StringBuilder strContents = new StringBuilder();
            try
            {
                fsInput = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
                CryptoStream encStream = new CryptoStream(fsInput, RijndaelCipher.CreateDecryptor(rijnKey, rijnIV),
                    CryptoStreamMode.Read);
                StreamReader txtReader = new StreamReader(encStream);
                using (StringWriter strWriter = new StringWriter(strContents))
                {
                    strWriter.Write(txtReader.ReadToEnd());
                    txtReader.Close();
                    fsInput.Close();
                    strWriter.Close();
                }
                return strContents.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return strContents.ToString();
            }

        }
        
        /// <summary>
        /// String-returning form of DecryptEnigma(sourceFile, destFile), using the same grid steps
        /// and the same '~' trim, built in a StringBuilder.
        /// </summary>
        public string DecryptEnigma(string sourceFile)
        {
            StringBuilder textmsg = new StringBuilder();
            try
            {
                using (StreamReader enigma_R = new StreamReader(sourceFile))
                {
                    string enigma = "";
                    double n = 0;
                    double p = 0;
                    int row = 0;
                    string nText = "";
                    enigma = enigma_R.ReadToEnd();
                    n = enigma.Length;
                    p = Math.Sqrt(n);
                    row = (int)Math.Ceiling(p);
                    MessageBox.Show(row.ToString());
                    nText = new string(' ', (int)((row * row) - n));
                    enigma += nText;
                    string[] slice = new string[row];
                    char[,] matrix = new char[row, row];
                    char[,] link = new char[row, row];
                    int j = 1;
                    int i = 0;
                    for (i = 0; j < enigma.Length; i++)
                    {
                        slice[i] = enigma.Substring(j - 1, row);
                        j += row;
                        for (int k = 0; k < row; k++)
                        {
                            matrix[i, k] = slice[i][k];
                        }
                    }
                    i = 0;
                    for (; i < row; i++)
                    {
                        for (int k = 0; k < row; k++)
                        {
                            link[k, i] = matrix[i, k];
                        }
                    }
                    enigma_R.Close();
                    i = 0;
                    for (; i < row; i++)
                    {
                        for (int k = 0; k < row; k++)
                        {
                            textmsg.Append(link[i, k]);
                        }
                    }
                }
                // The trim removes the '~' padding from the end of the text.
                return textmsg.ToString().TrimEnd('~');
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return textmsg.ToString().TrimEnd('~');
            }
        }

        /// <summary>
        /// Reads a whole text file with no decryption; on failure it shows a message and returns an
        /// empty string.
        /// </summary>
        public string ReadFileToString(string sourceFile)
        {
            string strContents = "";
            try
            {
                using (StreamReader txtReader = new StreamReader(sourceFile))
                {
                    strContents = txtReader.ReadToEnd();
                }
                return strContents;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return strContents;
            }
        }

        #endregion

        /// <summary>
        /// Encrypts a text file into outName with the platform's default symmetric algorithm and
        /// the given key and IV, encoding the text as UTF-8.
        /// </summary>
        public void EncryptData(String inName, String outName, byte[] rijnKey, byte[] rijnIV)
        {
            FileStream fsOutput = null;
            try
            {

                fsOutput = new FileStream(outName, FileMode.Create, FileAccess.ReadWrite);

                // The key and IV lengths must suit whatever algorithm Create() returns, or
                // CreateEncryptor throws and the catch reports it.
                SymmetricAlgorithm symAlg = SymmetricAlgorithm.Create();
                CryptoStream encStream = new CryptoStream(fsOutput, symAlg.CreateEncryptor(rijnKey, rijnIV),
                    CryptoStreamMode.Write);
                StreamWriter txtWriter = new StreamWriter(encStream);
                
                using (StreamReader sReader = new StreamReader(inName))
                {
                    txtWriter.Write(sReader.ReadToEnd());
                    txtWriter.Close();
                    encStream.Close();
                    fsOutput.Close();
                }


            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        /// <summary>
        /// Inverse of EncryptData: decrypts inName with the same default algorithm and writes the
        /// text to outName.
        /// </summary>
        public void DecryptData(String inName, String outName, byte[] rijnKey, byte[] rijnIV)
        {
            FileStream fsInput = null;
            try
            {
                fsInput = new FileStream(inName, FileMode.Open, FileAccess.Read);
                SymmetricAlgorithm symAlg = SymmetricAlgorithm.Create();
                CryptoStream encStream = new CryptoStream(fsInput, symAlg.CreateDecryptor(rijnKey, rijnIV),
                    CryptoStreamMode.Read);
                StreamReader txtReader = new StreamReader(encStream);
                using (StreamWriter txtWriter = new StreamWriter(outName, false))
                {
                    txtWriter.Write(txtReader.ReadToEnd());
                    txtReader.Close();
                    fsInput.Close();
                    txtWriter.Close();
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        /// <summary>
        /// Decrypts inName in 100-byte chunks into a new temporary file and returns that file's
        /// path. Errors are not caught here and reach the caller.
        /// </summary>
        public string DecryptData(String inName, byte[] rijnKey, byte[] rijnIV)
        {
            FileStream fsInput = new FileStream(inName, FileMode.Open, FileAccess.Read);
            string decryptedFileName = Path.GetTempFileName();

            // GetTempFileName has already created an empty file; OpenOrCreate reuses it.
            FileStream fsDecrypted = new FileStream(decryptedFileName, FileMode.OpenOrCreate, FileAccess.Write);

            // OpenOrCreate does not truncate, so the length is set to zero explicitly before
            // writing.
            fsDecrypted.SetLength(0);
            byte[] bytearrayinput = new byte[100];
            long startPoint = 0;
            long lengthofInput = fsInput.Length;
            int readBytes;

            SymmetricAlgorithm sa = SymmetricAlgorithm.Create();
            CryptoStream encStream = new CryptoStream(fsInput, sa.CreateDecryptor(rijnKey, rijnIV),
                CryptoStreamMode.Read);

            Console.WriteLine("Decrypting...");

            // startPoint counts plain bytes written, compared against the cipher length. For 48
            // cipher bytes holding 40 plain bytes, startPoint stops at 40, and the next Read
            // returning 0 ends the loop.
            while (startPoint < lengthofInput)
            {
                readBytes = encStream.Read(bytearrayinput, 0, bytearrayinput.Length);
                // The plain text is shorter than the input by its padding.
                if (readBytes == 0)
                {
                    break;
                }
                fsDecrypted.Write(bytearrayinput, 0, readBytes);
                startPoint = (startPoint + readBytes);
                Console.WriteLine("{0} bytes processed", startPoint);
            }

            // Clear releases the CryptoStream and its transform once all plain bytes are written.
            encStream.Clear();
            fsDecrypted.Close();
            fsInput.Close();

            // The caller owns the returned temporary file and is responsible for deleting it.
            return decryptedFileName;
        }
        /// <summary>
        /// Same chunked decryption into a temporary file, but keyed with Key/IV.
        /// </summary>
        public string DecryptData(String inName)
        {
            FileStream fsInput = new FileStream(inName, FileMode.Open, FileAccess.Read);
            string decryptedFileName = Path.GetTempFileName();

            FileStream fsDecrypted = new FileStream(decryptedFileName, FileMode.OpenOrCreate, FileAccess.Write);

            fsDecrypted.SetLength(0);
            byte[] bytearrayinput = new byte[100];
            long startPoint = 0;
            long lengthofInput = fsInput.Length;
            int readBytes;

            SymmetricAlgorithm sa = SymmetricAlgorithm.Create();
            CryptoStream encStream = new CryptoStream(fsInput, sa.CreateDecryptor(Key, IV),
                CryptoStreamMode.Read);

            Console.WriteLine("Decrypting...");

            while (startPoint < lengthofInput)
            {
                readBytes = encStream.Read(bytearrayinput, 0, bytearrayinput.Length);
                // The plain text is shorter than the input by its padding.
                if (readBytes == 0)
                {
                    break;
                }
                fsDecrypted.Write(bytearrayinput, 0, readBytes);
                startPoint = (startPoint + readBytes);
                Console.WriteLine("{0} bytes processed", startPoint);
            }

            encStream.Clear();
            fsDecrypted.Close();
            fsInput.Close();

            return decryptedFileName;
        }

        /// <summary>
        /// Splits a script into batches at lines holding only "GO" and stores the trimmed,
        /// non-empty batches for GetScriptStringList. The list is replaced on every call.
        /// </summary>
        public void RetrieveScriptFromFile(string scriptString)
        {
            sqlScriptStringList = new List<string>();
            try
            {
                // Only an exact CRLF, uppercase GO, CRLF sequence is a separator: "A\r\nGO\r\nB"
                // gives ["A", "B"], while a lowercase go or a GO on the last line is kept inside a
                // batch. Any '‡' already in the script also splits it.
                scriptString = scriptString.Replace("\r\nGO\r\n", "‡");
                string[] splitters = scriptString.Split(new char[] { '‡' });

                for (int i = 0; i < splitters.Length; i++)
                {
                    // Whitespace-only pieces, such as those left by consecutive GO lines, are
                    // dropped.
                    if (splitters[i].Trim() != string.Empty)
                    {
                        sqlScriptStringList.Add(splitters[i].Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("unable to read the script file due to Error =" + ex.Message);
            }
        }

        /// <summary>
        /// Runs each GO-separated batch on the caller's command, which needs an open connection.
        /// Batches run in order; the first failure stops the loop, and batches that already ran
        /// stay applied because this method opens no transaction.
        /// </summary>
        public void ExecuteScriptFromFile(string scriptString, SqlCommand cmdSQL)
        {
            try
            {
                scriptString = scriptString.Replace("\r\nGO\r\n", "‡");
                string[] splitters = scriptString.Split(new char[] { '‡' });
                cmdSQL.CommandType = CommandType.Text;
                for (int i = 0; i < splitters.Length; i++)
                {
                    if (splitters[i].Trim() != string.Empty)
                    {
                        // Unlike RetrieveScriptFromFile, each batch is sent untrimmed.
                        cmdSQL.CommandText = splitters[i];
                        cmdSQL.ExecuteNonQuery();
                    }
                }
                MessageBox.Show("Script file executed successfully");
            }
            catch (Exception ex)
            {
                MessageBox.Show("unable to execute the script file due to Error =" + ex.Message);
                // CommandText still holds the batch that failed, so it is shown to identify where
                // execution stopped.
                MessageBox.Show(cmdSQL.CommandText);
            }
        }
        /// <summary>
        /// Gets the global SqlScriptStringList
        /// </summary>
        public List<string> GetScriptStringList
        {
            // Returns the shared list itself, so changes made by the caller affect later reads; it
            // is null before RetrieveScriptFromFile has run.
            get
            {
                return sqlScriptStringList;
            }
        }
    }

   
}
