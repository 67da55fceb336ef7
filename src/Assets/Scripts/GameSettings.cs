/*
 * Keeps the mute flags and user fields in one object that survives scene loads, with the newest
 * instance replacing any earlier one. The mute setters store the current flag in PlayerPrefs as
 * "True" or "False" and save at once.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
	public bool fxMuted = false;
	public bool musicMuted = false;
	public string userID = "-1";
	public string userName = string.Empty;
	public string userPass = string.Empty;

	private static GameSettings current = null;

	void Awake()
	{
		//one lives at a time: a newly loaded title scene's settings take over from the kept ones
		if (current != null && current != this)
		{
			// Destroy takes effect at the end of the frame, so deactivating first makes the old
			// object inactive straight away.
			current.gameObject.SetActive(false);
			Destroy(current.gameObject);
		}
		current = this;
		DontDestroyOnLoad(gameObject);
	}

	public void SetMusicMute()
	{
		PlayerPrefs.SetString("musicMuted", musicMuted.ToString());
		PlayerPrefs.Save();
	}

	public void SetFxMute()
	{
		PlayerPrefs.SetString("fxMuted", fxMuted.ToString());
		PlayerPrefs.Save();
	}

	public bool IsFXMuted()
	{
		return fxMuted;
	}

	public bool AdsAllowed()
	{
		return CryptoPlayerPrefs.GetString("adsAllowed") == "true";
	}
}
