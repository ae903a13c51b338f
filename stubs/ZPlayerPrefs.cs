// Stand-in for ZPlayerPrefs, an outside secure-PlayerPrefs script that no registry serves: keys and
// values are AES-encrypted, with a key derived from the password and salt, and kept in PlayerPrefs.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs {
    static Aes aes;

    public static void Initialize(string password, string salt) {
        byte[] keyAndIV = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA256, 48);
        aes = Aes.Create();
        aes.Key = keyAndIV[..32];
        aes.IV = keyAndIV[32..];
    }

    static string Encrypt(string plain) { return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV)); }
    static string Decrypt(string cipher) { return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), aes.IV)); }

    public static bool HasKey(string key) { return PlayerPrefs.HasKey(Encrypt(key)); }
    public static int GetInt(string key) { return HasKey(key) ? int.Parse(Decrypt(PlayerPrefs.GetString(Encrypt(key)))) : 0; }
    public static void SetInt(string key, int value) { PlayerPrefs.SetString(Encrypt(key), Encrypt(value.ToString())); }
}
