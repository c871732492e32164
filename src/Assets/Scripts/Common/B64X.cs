/*
 * XORs UTF-8 bytes with a repeating key and wraps the result in Base64, with decoding running the
 * same XOR after Base64 decoding. Encode and Decode use a key made from a new GUID each run, so
 * their output decodes only within the same process. Encrypt and Decrypt take the key as text.
 */
using System;
using System.Text;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public class B64X
    {
        public static byte[] Key = Guid.NewGuid().ToByteArray();
    
        public static string Encode(string value)
        {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Key));
        }

        public static string Decode(string value)
        {
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Key));
        }

        public static string Encrypt(string value, string key)
        {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
        }

        public static string Decrypt(string value, string key)
        {
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
        }

        /// <summary>
        /// XOR with the same key restores the input, so this serves both directions, and it changes
        /// the given array in place. For example, 5 bytes with a 2-byte key use key indexes 0, 1,
        /// 0, 1, 0.
        /// </summary>
        private static byte[] Encode(byte[] bytes, byte[] key)
        {
            int keyIndex = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte) (bytes[i] ^ key[keyIndex]);
                keyIndex++;
                if (keyIndex == key.Length)
                    keyIndex = 0;
            }

            return bytes;
        }
    }
}
