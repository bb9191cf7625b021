/*
 * Protects stored passwords with Windows DPAPI at machine scope plus a derived entropy value,
 * producing Base64 text that fits in the XML config. Encrypt and Decrypt build the entropy the
 * same way, so a value decrypts only with the same login, machine name, processor count and user
 * name. Both return null for an empty login or password; Decrypt also returns null when the text
 * is not Base64 or cannot be unprotected.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WelraLio.Models
{
    public class Encryption
    {
        //Шифрует сообщение полученное из пароля.
        public static string Encrypt(string Login, string Password)
        {
            if (string.IsNullOrEmpty(Password))
            {
                return null;
            }
            if (string.IsNullOrEmpty(Login))
            {
                return null;
            }
            // The entropy is the MD5 of a fixed prefix plus login, machine name, processor count
            // and user name; changing any part makes earlier stored values undecryptable.
            byte[] entropy = GetEntropy("FenneVan" + Login + Environment.MachineName + Environment.ProcessorCount.ToString() + Environment.UserName);
            byte[] enteredPasswordBytes = Encoding.UTF8.GetBytes(Password);
            // LocalMachine scope ties the result to this machine rather than to one Windows
            // account.
            byte[] codedEnteredCodeBytes = ProtectedData.Protect(enteredPasswordBytes, entropy, DataProtectionScope.LocalMachine);
            Password = Convert.ToBase64String(codedEnteredCodeBytes);
            return Password;
        }

        //Дешифрует сооббщение полученное из пароля.
        public static string Decrypt(string Login, string Password)
        {
            if (string.IsNullOrEmpty(Password))
            {
                return null;
            }
            if (string.IsNullOrEmpty(Login))
            {
                return null;
            }
            byte[] codedvalue = null;
            byte[] unencryptedCodeBytes = null;
            try
            {
                codedvalue = Convert.FromBase64String(Password);
            }
            catch (Exception)
            {
                return null;
            }
            byte[] entropy = GetEntropy("FenneVan" + Login + Environment.MachineName + Environment.ProcessorCount.ToString() + Environment.UserName);
            try
            {
                unencryptedCodeBytes = ProtectedData.Unprotect(codedvalue, entropy, DataProtectionScope.LocalMachine);
            }
            catch (Exception)
            {
                return null;
            }
            Password = Encoding.UTF8.GetString(unencryptedCodeBytes);
            return Password;

        }

        /// <summary>
        /// Высчитывает хеш для соли
        /// </summary>
        /// <param name="EntropyString">Энтропия (последовательность) для кодирования</param>
        /// <returns>Байтовый код MD5 для соли для кодирования</returns>
        private static byte[] GetEntropy(string EntropyString)
        {
            // The 16-byte MD5 digest is used only as DPAPI's optional entropy, not as a key.
            MD5 mD5Entrophy = MD5.Create();
            return mD5Entrophy.ComputeHash(Encoding.UTF8.GetBytes(EntropyString));
        }

    }
}
