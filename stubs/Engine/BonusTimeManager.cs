// Small working replacement of ExaGames.Common.BonusTimeManager, the asset that gives a bonus "life" back
// some time after one is used (Lives, ConsumeLife, RemainingTimeString). Not the asset: written from the
// scripts' calls. Lives and the time of the next one are kept in PlayerPrefs; the clock is the wall clock
// at start plus the game's unscaled time, so a host's "wait" brings lives back too.
using System;
using System.Globalization;
using UnityEngine;

namespace ExaGames.Common
{
	public class BonusTimeManager : MonoBehaviour
	{
		public int MaxLives = 1;
		public float MinutesToRecover = 30f;
		static readonly DateTime clockStart = DateTime.UtcNow;

		static DateTime Now => clockStart.AddSeconds(Time.unscaledTime);

		public int Lives
		{
			get { Recover(); return PlayerPrefs.HasKey("bonusLives") ? PlayerPrefs.GetInt("bonusLives") : MaxLives; }
		}

		public void ConsumeLife()
		{
			int lives = Lives;
			if (lives <= 0) return;
			if (lives == MaxLives) NextLifeAt = Now.AddMinutes(MinutesToRecover);
			PlayerPrefs.SetInt("bonusLives", lives - 1);
		}

		public string RemainingTimeString
		{
			get
			{
				if (Lives >= MaxLives) return "Full";
				var left = NextLifeAt - Now;
				return left.Hours > 0 ? left.ToString(@"h\:mm\:ss") : left.ToString(@"mm\:ss");
			}
		}

		DateTime NextLifeAt
		{
			get => DateTime.TryParse(PlayerPrefs.GetString("bonusNextLife"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var t) ? t : Now;
			set => PlayerPrefs.SetString("bonusNextLife", value.ToString("o"));
		}

		void Recover()
		{
			if (!PlayerPrefs.HasKey("bonusLives")) return;
			int lives = PlayerPrefs.GetInt("bonusLives");
			while (lives < MaxLives && Now >= NextLifeAt)
			{
				lives++;
				NextLifeAt = NextLifeAt.AddMinutes(MinutesToRecover);
			}
			if (lives != PlayerPrefs.GetInt("bonusLives")) PlayerPrefs.SetInt("bonusLives", lives);
		}
	}
}
