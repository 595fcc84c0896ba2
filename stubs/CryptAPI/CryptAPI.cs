// Stand-in for the outside CryptAPI library: MD5-crypt ("$1$") password hashes and MD5 digests.
using System;
using System.Security.Cryptography;
using System.Text;

namespace CryptAPI
{
    public enum Algorithm
    {
        MD5
    }

    /// <summary>
    /// Random salts from the characters crypt(3) allows
    /// </summary>
    public class SaltRandomGenerator
    {
        private const string SaltCharacters = "./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        public string CreateRandomString(int minLength, int maxLength)
        {
            int length = RandomNumberGenerator.GetInt32(minLength, maxLength + 1);
            var text = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                text.Append(SaltCharacters[RandomNumberGenerator.GetInt32(SaltCharacters.Length)]);
            return text.ToString();
        }
    }

    public class CryptServiceProvider
    {
        public MD5Crypt GetCryptServiceProvider(Algorithm algorithm)
        {
            return new MD5Crypt();
        }
    }

    public class MD5Crypt
    {
        private const string Magic = "$1$";
        private const string Itoa64 = "./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// Lower-case hexadecimal MD5 digest of the text
        /// </summary>
        public string Encrypt(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>
        /// MD5-crypt hash "$1$salt$digest" of the password, as /etc/shadow stores it
        /// </summary>
        public string Encrypt(string password, string salt)
        {
            if (salt.Length > 8)
                salt = salt.Substring(0, 8);
            byte[] pw = Encoding.UTF8.GetBytes(password);
            byte[] sl = Encoding.UTF8.GetBytes(salt);

            byte[] alternate = MD5.HashData(Concat(pw, sl, pw));
            var context = new System.IO.MemoryStream();
            Write(context, pw);
            Write(context, Encoding.ASCII.GetBytes(Magic));
            Write(context, sl);
            for (int left = pw.Length; left > 0; left -= 16)
                context.Write(alternate, 0, Math.Min(16, left));
            for (int i = pw.Length; i != 0; i >>= 1)
                context.WriteByte((i & 1) != 0 ? (byte)0 : (pw.Length > 0 ? pw[0] : (byte)0));
            byte[] final = MD5.HashData(context.ToArray());

            for (int i = 0; i < 1000; i++)
            {
                var round = new System.IO.MemoryStream();
                Write(round, (i & 1) != 0 ? pw : final);
                if (i % 3 != 0)
                    Write(round, sl);
                if (i % 7 != 0)
                    Write(round, pw);
                Write(round, (i & 1) != 0 ? final : pw);
                final = MD5.HashData(round.ToArray());
            }

            var result = new StringBuilder(Magic + salt + "$");
            To64(result, (final[0] << 16) | (final[6] << 8) | final[12], 4);
            To64(result, (final[1] << 16) | (final[7] << 8) | final[13], 4);
            To64(result, (final[2] << 16) | (final[8] << 8) | final[14], 4);
            To64(result, (final[3] << 16) | (final[9] << 8) | final[15], 4);
            To64(result, (final[4] << 16) | (final[10] << 8) | final[5], 4);
            To64(result, final[11], 2);
            return result.ToString();
        }

        private static byte[] Concat(params byte[][] parts)
        {
            var all = new System.IO.MemoryStream();
            foreach (byte[] part in parts)
                Write(all, part);
            return all.ToArray();
        }

        private static void Write(System.IO.Stream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        private static void To64(StringBuilder text, int value, int count)
        {
            for (int i = 0; i < count; i++, value >>= 6)
                text.Append(Itoa64[value & 0x3f]);
        }
    }
}
