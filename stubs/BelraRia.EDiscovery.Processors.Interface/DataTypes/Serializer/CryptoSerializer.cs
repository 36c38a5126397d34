// Stand-in for the platform's encrypted serializer (Processors.Interface.DataTypes.Serializer), used
// for stored credentials. Its own form: DataContractSerializer XML, encrypted with AES-256-CBC under
// a key fixed in this stand-in (a random IV first), as base64. The key is not a secret: it only
// keeps the value unreadable at a glance, as the platform's machine-bound protection cannot be had.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace BelraRia.EDiscovery.Processors.Interface.DataTypes.Serializer
{
    public static class CryptoSerializer
    {
        private static readonly byte[] Key = ComputeKey();

        public static string Serialize<T>(T value)
        {
            byte[] plain;
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
                plain = stream.ToArray();
            }

            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    var result = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(result, 0);
                    cipher.CopyTo(result, aes.IV.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        public static T Parse<T>(string text)
        {
            var data = Convert.FromBase64String(text);
            using (var aes = Aes.Create())
            {
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.Key = Key;
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                using (var stream = new MemoryStream(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length)))
                {
                    return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
                }
            }
        }

        private static byte[] ComputeKey()
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes("BelraRia.EDiscovery.Processors.Interface stand-in CryptoSerializer key"));
            }
        }
    }
}
