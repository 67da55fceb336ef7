/*
 * Shows or hides the title ad from the saved adsAllowed flag, opens the store page, and posts the
 * power-up counts to the server. UpdateDBPup starts the coroutine, which sends the counts in one
 * request.
 */
using UnityEngine;
using System.Collections;

public class GlobalAdMgr : MonoBehaviour
{
	private const string SECRET_KEY = "YOUR_API_KEY";
	private const string MARKET_URL = "market://details?id=com.brightharbor.asns";

	public GameObject titleAd;

	public void HideTitleAd()
	{
		titleAd.SetActive(false);
	}

	public void ShowTitleAd()
	{
		// This needs an active object named "_GameSettings" with a GameSettings on it; otherwise
		// Find or GetComponent returns null and this line throws.
		GameSettings gameSettingsObject = GameObject.Find("_GameSettings").GetComponent<GameSettings>();
		titleAd.SetActive(gameSettingsObject.AdsAllowed());
	}

	public bool HasInternetAccess()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void OpenMarketForReview()
	{
		Application.OpenURL(MARKET_URL);
	}

	public void UpdateDBPup(int itemID)
	{
		StartCoroutine(UpdatePowerUps(itemID));
	}

	//same order that TitleScript.GetTTally reads back from asnsTally2.php
	IEnumerator UpdatePowerUps(int itemID)
	{
		// There are seven counts, then a last field that is 1756 when adsAllowed is "false" and 0
		// otherwise, all joined by "|".
		string pups = CryptoPlayerPrefs.GetInt("pu_doubler") + "|" + CryptoPlayerPrefs.GetInt("pu_respawner") + "|" +
			CryptoPlayerPrefs.GetInt("pu_nullifier") + "|" + CryptoPlayerPrefs.GetInt("pu_needle") + "|" +
			CryptoPlayerPrefs.GetInt("pu_piranha") + "|" + CryptoPlayerPrefs.GetInt("pu_chem") + "|" +
			CryptoPlayerPrefs.GetInt("pu_nuke") + "|" + (CryptoPlayerPrefs.GetString("adsAllowed") == "false" ? 1756 : 0);

		WWWForm postForm = new WWWForm();
		postForm.AddField("newUserKey", SECRET_KEY);
		postForm.AddField("profileName", PlayerPrefs.GetString("userID"));
		postForm.AddField("item", itemID);
		postForm.AddField("pups", pups);
		WWW cr_post = new WWW("http://appmgr.studio.example/updPup.php", postForm);
		// The coroutine waits here until the request finishes.
		yield return cr_post;
		// A failed request is only logged; the counts are not resent.
		if (cr_post.error != null)
		{
			Debug.LogError("Error during sync: " + cr_post.error);
		}
	}
}
