/*
 * Saves and reads PlayerPrefs strings through Crypto's AES methods under one fixed passphrase.
 * instance is whichever component ran Awake last.
 */
using UnityEngine;

public class EncryptedPlayerPrefs : MonoBehaviour
{
    public static EncryptedPlayerPrefs instance;

    const string secret = "zxcv-jersey-prefs";

    void Awake()
    {
        instance = this;
    }

    public void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, Crypto.EncryptStringAES(value, secret));
    }

    public string GetString(string key)
    {
        return Crypto.DecryptStringAES(PlayerPrefs.GetString(key), secret);
    }
}
