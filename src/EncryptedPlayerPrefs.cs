using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Ints kept in PlayerPrefs where neither the key nor the value can be read or set by hand: the key
/// is stored as its hash, the value encrypted together with its key. A stored entry that doesn't
/// decrypt to its own key reads as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
    private const string secret = "NinjaBattle.EncryptedPlayerPrefs";

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(HashKey(key));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        string stored = PlayerPrefs.GetString(HashKey(key), "");
        try
        {
            string plain = Encoding.UTF8.GetString(NewAes().DecryptCbc(Convert.FromBase64String(stored), Iv(key)));
            int value;
            if (plain.StartsWith(key + ":") && int.TryParse(plain.Substring(key.Length + 1), out value))
            {
                return value;
            }
        }
        catch (FormatException) { }
        catch (CryptographicException) { }
        return defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        byte[] plain = Encoding.UTF8.GetBytes(key + ":" + value);
        PlayerPrefs.SetString(HashKey(key), Convert.ToBase64String(NewAes().EncryptCbc(plain, Iv(key))));
        PlayerPrefs.Save();
    }

    private static string HashKey(string key)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(secret + key)));
    }

    private static byte[] Iv(string key)
    {
        return MD5.HashData(Encoding.UTF8.GetBytes(key + secret));
    }

    private static Aes NewAes()
    {
        Aes aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(secret));
        return aes;
    }
}
