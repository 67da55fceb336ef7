/*
 * Static helpers shared across scenes: the earned and full achievement lists that
 * SOLLAVOAchieveMentSystem fills, profile file path parts, random values, score sorting and an MD5
 * digest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class helpers
{
	public static List<SOLLAVOAchievement> Achievements = new List<SOLLAVOAchievement>();
	public static List<SOLLAVOAchievement> AllAchievements = new List<SOLLAVOAchievement>();

	/// <summary>
	/// The path is read on each access, so it reflects the host's --data option, which sets
	/// persistentDataPath.
	/// </summary>
	public static string _FileLocation { get { return Application.persistentDataPath; } }
	public static string _FileFolder = "/profiles/";
	public static string _FileName = "_profile.dat";

	public static float RandomBetween(float min, float max)
	{
		return min + UnityEngine.Random.value * (max - min);
	}

	public static bool RandomBool()
	{
		return UnityEngine.Random.value < 0.5f;
	}

	public static void ClearAchievements()
	{
		Achievements.Clear();
	}

	public static List<ScoreEntry> SortHighToLow(List<ScoreEntry> list)
	{
		return list.OrderByDescending(e => e.score).ToList();
	}

	public static string Md5Sum(string strToEncrypt)
	{
		// Returns 32 lowercase hex characters, two for each byte of the hash of the UTF-8 input.
		byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder hash = new StringBuilder();
		foreach (byte b in hashBytes)
		{
			hash.Append(b.ToString("x2"));
		}
		return hash.ToString();
	}
}
