/*
 * Tests that CryptDecryptFunctions turns a script file into ciphertext and back, both in place
 * with a given key and IV and into a separate file with the default constructor. Dialogs.Answer
 * runs each call, closes any message box it opens and returns their texts, so an empty list means
 * no error was shown. Each test instance writes its own temporary file in the constructor and
 * deletes it in Dispose.
 */
using System;
using System.IO;
using Scripter2K5;
using Xunit;

namespace Scripter2K5.Tests
{
    public class CryptDecryptFunctionsTests : IDisposable
    {
        const string Text = "CREATE TABLE T (Id int)\r\nGO\r\nINSERT INTO T VALUES (1)\r\n";
        /// <summary>
        /// Path.GetTempFileName creates the file, and xUnit builds a new instance for each test, so
        /// the tests never share this file.
        /// </summary>
        readonly string file = Path.GetTempFileName();

        public CryptDecryptFunctionsTests()
        {
            File.WriteAllText(file, Text);
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void FilesEncryptedInPlaceDecryptAgainAndAFailureKeepsThem()
        {
            // The key and IV constructor derives the SQL key too.
            CryptDecryptFunctions crypt = new CryptDecryptFunctions(new byte[16], new byte[16]);
            // An empty answer list means EncryptFile opened no message box.
            Assert.Empty(Dialogs.Answer(null, null, () => crypt.EncryptFile(file)));
            Assert.NotEqual(Text, File.ReadAllText(file));
            Assert.Empty(Dialogs.Answer(null, null, () => crypt.DecryptFile(file)));
            Assert.Equal(Text, File.ReadAllText(file));

            // The ref overloads report a failure through errorMessage rather than a message box;
            // it stays "" only if both steps succeed.
            string errorMessage = "";
            crypt.EncryptFile(file, ref errorMessage);
            crypt.DecryptFile(file, ref errorMessage);
            Assert.Equal("", errorMessage);
            Assert.Equal(Text, File.ReadAllText(file));
            // No file with the _tmp suffix may be left beside the input after the in-place round
            // trip.
            Assert.False(File.Exists(file + "_tmp"));

            // Plain text does not decrypt, and a key of the wrong size does not encrypt.
            Assert.NotEmpty(Dialogs.Answer(null, null, () => crypt.DecryptFile(file)));
            // A 5-byte key is not a valid size, so encryption must show a message and leave the
            // file as it was.
            Assert.NotEmpty(Dialogs.Answer(null, null, () => new CryptDecryptFunctions(new byte[5], new byte[16]).EncryptExlFile(file)));
            Assert.Equal(Text, File.ReadAllText(file));
        }

        [Fact]
        public void EncryptedFilesDecryptToANewFile()
        {
            CryptDecryptFunctions crypt = new CryptDecryptFunctions();
            crypt.Encrypt(file, file + ".eql");
            try
            {
                // Both DecryptData overloads return the path of a new decrypted file; each is
                // checked and then deleted.
                foreach (string decrypted in new[] { crypt.DecryptData(file + ".eql"), crypt.DecryptData(file + ".eql", new byte[16], new byte[16]) })
                {
                    Assert.Equal(Text, File.ReadAllText(decrypted));
                    File.Delete(decrypted);
                }

                // The messages of the Enigma pair are not checked; only the restored text at the
                // original path is.
                Dialogs.Answer(null, null, () => crypt.EncryptEnigma(file, file + ".eql"));
                Dialogs.Answer(null, null, () => crypt.DecryptEnigma(file + ".eql", file));
                Assert.Equal(Text, File.ReadAllText(file));
            }
            finally
            {
                // The encrypted copy is removed even when an assertion fails.
                File.Delete(file + ".eql");
            }
        }
    }
}
