/*
 * Keeps the player's achievement counters and the achievement lists. Each fetch runs as a
 * coroutine that posts a form with a key and a user id. On success it passes the response text to
 * a callback, which parses it into helpers.AllAchievements, helpers.Achievements or the tally
 * array and sets the matching Load flag. Game events call the Ate, BadJump and Broke methods,
 * which bump one counter and then re-check every known achievement against its goal. That check
 * has nothing to compare until FetchAll has filled AllAchievements, because the list starts empty.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SOLLAVOAchieveMentSystem : MonoBehaviour
{
	private const string SECRET_KEY = "YOUR_SECRET_KEY";
	private const string PIPE = "|";

	#region tally ids (gamePlayScript.UpdateAchievementDatabase order)
	/// <summary>
	/// These constants are indexes 0 to 12, filling all 13 slots of tallies. A server achievement's
	/// Tally field holds one of these numbers.
	/// </summary>
	private const int jumpersEaten = 0;
	private const int dynamiteEaten = 1;
	private const int veggiesEaten = 2;
	private const int medicsEaten = 3;
	private const int priestsEaten = 4;
	private const int starsEaten = 5;
	private const int crewEaten = 6;
	private const int harpoonersEaten = 7;
	private const int totalJumps = 8;
	private const int totalBadJumps = 9;
	private const int totalCombos = 10;
	private const int totalCagesBroke = 11;
	private const int totalCagesBrokenByNose = 12;
	#endregion

	/// <summary>
	/// Both flags drop to false when a fetch starts and turn true only in its success callback.
	/// After a request error they stay false.
	/// </summary>
	public bool LoadAllComplete = false;
	public bool LoadPlayerComplete = false;
	private int[] tallies = new int[13];

	#region fetching
	public void FetchAll()
	{
		LoadAllComplete = false;
		StartCoroutine(Fetch("asnsachall.php", string.Empty, delegate(string data) {
			helpers.AllAchievements = ParseAchievements(data);
			LoadAllComplete = true;
		}));
	}

	public void FetchAchievementList(string uid)
	{
		LoadPlayerComplete = false;
		// With no user, the earned list is cleared and LoadPlayerComplete is set at once, without
		// any request.
		if (uid == "-1" || uid == string.Empty)
		{
			helpers.ClearAchievements();
			LoadPlayerComplete = true;
			return;
		}
		StartCoroutine(Fetch("asnsachlist.php", uid, delegate(string data) {
			helpers.Achievements = ParseAchievements(data);
			LoadPlayerComplete = true;
		}));
	}

	public void GetAchievementTallies(string uid)
	{
		StartCoroutine(Fetch("asnsachtly.php", uid, delegate(string data) {
			// Pipe-separated counts fill tallies in order from index 0. Empty pieces are dropped,
			// values beyond 13 are ignored, and slots past the last value keep their current
			// counts. For example, "3|0|12" sets tallies 0, 1 and 2 to 3, 0 and 12.
			string[] items = data.Split(new string[] { PIPE }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < items.Length && i < tallies.Length; i++)
			{
				tallies[i] = Convert.ToInt32(items[i]);
			}
		}));
	}

	/// <summary>
	/// Yields until the request finishes. On an error it logs and never calls process, so the
	/// caller's flag is not set.
	/// </summary>
	IEnumerator Fetch(string page, string uid, Action<string> process)
	{
		WWWForm form = new WWWForm();
		form.AddField("Key", SECRET_KEY);
		form.AddField("un", uid);
		WWW www = new WWW("http://scores.example/" + page, form);
		yield return www;
		if (www.error != null)
		{
			Debug.LogError("Invalid Query - " + www.error);
		}
		else
		{
			process(www.text);
		}
	}

	//AID[-]Name[-]Description[-]Requirements[-]AwardAmount[-]Group[-]Tally[-]Goal[-]Date[>>]...
	private List<SOLLAVOAchievement> ParseAchievements(string data)
	{
		List<SOLLAVOAchievement> list = new List<SOLLAVOAchievement>();
		// Records are split on [>>], with empty records dropped. Fields are split on [-] with
		// empty fields kept, so positions stay fixed. Records with fewer than 9 fields are
		// skipped, and any extra fields are ignored.
		string[] lines = data.Split(new string[] { "[>>]" }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string s in lines)
		{
			string[] d = s.Split(new string[] { "[-]" }, StringSplitOptions.None);
			if (d.Length < 9)
			{
				continue;
			}
			SOLLAVOAchievement a = new SOLLAVOAchievement();
			a.AID = Convert.ToInt32(d[0]);
			a.Name = d[1];
			a.Description = d[2];
			a.Requirements = d[3];
			a.AwardAmount = Convert.ToInt32(d[4]);
			// The group field names both icons; for example, group 3 gives achieveGroup3Earned and
			// achieveGroup3UnEarned.
			a.ActiveIcon = "achieveGroup" + d[5] + "Earned";
			a.InactiveIcon = "achieveGroup" + d[5] + "UnEarned";
			a.Tally = Convert.ToInt32(d[6]);
			a.Goal = Convert.ToInt32(d[7]);
			a.Date = d[8];
			list.Add(a);
		}
		return list;
	}
	#endregion

	#region counting
	//every meal and every miss is a jump
	private void Count(int tally, bool isJump)
	{
		// For example, AteMedic raises tallies[3] and tallies[8] (totalJumps), while AteCombo
		// raises only tallies[10]. Every call, jump or not, runs the full check.
		tallies[tally]++;
		if (isJump)
		{
			tallies[totalJumps]++;
		}
		CheckAchievements();
	}

	private void CheckAchievements()
	{
		// An achievement is granted when its counter reaches its goal and its AID is not yet in
		// the earned list. The copy is stamped with today's local date as yyyy-MM-dd. With Goal
		// 10, the step from 9 to 10 grants it, and at 11 the Exists check stops a second grant.
		foreach (SOLLAVOAchievement a in helpers.AllAchievements)
		{
			if (tallies[a.Tally] >= a.Goal && !helpers.Achievements.Exists(e => e.AID == a.AID))
			{
				helpers.Achievements.Add(new SOLLAVOAchievement { AID = a.AID, Name = a.Name, Description = a.Description,
					Requirements = a.Requirements, AwardAmount = a.AwardAmount, ActiveIcon = a.ActiveIcon,
					InactiveIcon = a.InactiveIcon, Tally = a.Tally, Goal = a.Goal, Date = DateTime.Now.ToString("yyyy-MM-dd") });
				// If no gamePlayScript is in the scene, the achievement is still added to the list
				// but AwardAchievement is not called.
				gamePlayScript gpcScript = FindObjectOfType<gamePlayScript>();
				if (gpcScript != null)
				{
					gpcScript.AwardAchievement(a.AID);
				}
			}
		}
	}

	public void AteJumper() { Count(jumpersEaten, true); }
	public void AteDynamite() { Count(dynamiteEaten, true); }
	public void AteVeggie() { Count(veggiesEaten, true); }
	public void AteMedic() { Count(medicsEaten, true); }
	public void AtePriest() { Count(priestsEaten, true); }
	public void AteStar() { Count(starsEaten, true); }
	public void AteCrew() { Count(crewEaten, true); }
	public void AteHarpooner() { Count(harpoonersEaten, true); }
	public void BadJump() { Count(totalBadJumps, true); }
	public void AteCombo() { Count(totalCombos, false); }
	public void BrokeCage() { Count(totalCagesBroke, false); }
	public void NoseBrokeCage() { Count(totalCagesBrokenByNose, false); }

	/// <summary>
	/// These getters return the live counts: the values loaded by GetAchievementTallies plus
	/// whatever Count has added since.
	/// </summary>
	public int GetJumpersEaten() { return tallies[jumpersEaten]; }
	public int GetDynamiteEaten() { return tallies[dynamiteEaten]; }
	public int GetVeggiesEaten() { return tallies[veggiesEaten]; }
	public int GetMedicsEaten() { return tallies[medicsEaten]; }
	public int GetPriestsEaten() { return tallies[priestsEaten]; }
	public int GetStarsEaten() { return tallies[starsEaten]; }
	public int GetCrewEaten() { return tallies[crewEaten]; }
	public int GetHarpoonersEaten() { return tallies[harpoonersEaten]; }
	public int GetTotalJumps() { return tallies[totalJumps]; }
	public int GetTotalBadJumps() { return tallies[totalBadJumps]; }
	public int GetTotalCombos() { return tallies[totalCombos]; }
	public int GetTotalCagesBroke() { return tallies[totalCagesBroke]; }
	public int GetTotalCagesBrokenByNose() { return tallies[totalCagesBrokenByNose]; }
	#endregion
}
