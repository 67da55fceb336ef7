// Small working replacement of CryptoPlayerPrefs, the asset that keeps PlayerPrefs obscured (GetInt, SetInt,
// GetString, SetString, HasKey, Save). Not the asset: keys are hashed and values XOR-ed with the key's hash
// and stored as base64 in PlayerPrefs, so they are not plain text.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CryptoPlayerPrefs
{
	static byte[] Hash(string key) => SHA256.HashData(Encoding.UTF8.GetBytes("sharks:" + key));
	static string Key(string key) => "c_" + Convert.ToHexString(Hash(key), 0, 8);

	// XOR with the key's hash: the same call masks and unmasks
	static byte[] Mask(string key, byte[] data)
	{
		var h = Hash(key);
		for (int i = 0; i < data.Length; i++) data[i] ^= h[i % h.Length];
		return data;
	}

	public static bool HasKey(string key) => PlayerPrefs.HasKey(Key(key));

	public static string GetString(string key)
	{
		if (!HasKey(key)) return string.Empty;
		try { return Encoding.UTF8.GetString(Mask(key, Convert.FromBase64String(PlayerPrefs.GetString(Key(key))))); }
		catch (FormatException) { return string.Empty; }
	}

	public static void SetString(string key, string value) =>
		PlayerPrefs.SetString(Key(key), Convert.ToBase64String(Mask(key, Encoding.UTF8.GetBytes(value ?? string.Empty))));

	public static int GetInt(string key) => int.TryParse(GetString(key), out var v) ? v : 0;
	public static void SetInt(string key, int value) => SetString(key, value.ToString());
	public static void Save() => PlayerPrefs.Save();
}
