/*
 * Handles store purchases by product index. Consumables add a fixed number of teeth, save them
 * locally and post the new total. The durable purchase turns ads off, posts the power-up string
 * and hides the title ad.
 */
using UnityEngine;
using System.Collections;

public class IAP : MonoBehaviour
{
	private const string SECRET_KEY = "YOUR_API_KEY";
	/// <summary>
	/// Indices 0 to 6 are teeth packs matching teethAmounts, and index 7 is remove_ads, so
	/// BuyConsumable takes ids 0 to 6 only.
	/// </summary>
	private static readonly string[] products = { "teeth_20", "teeth_70", "teeth_125", "teeth_270", "teeth_700", "teeth_1500", "teeth_3500", "remove_ads" };
	private static readonly int[] teethAmounts = { 20, 70, 125, 270, 700, 1500, 3500 };

	public TitleScript titleScript;
	public GlobalAdMgr globalAdManager;

	public void BuyConsumable(int id)
	{
		Billing.Purchase(products[id], delegate(bool paid) {
			if (!paid)
			{
				Debug.LogWarning("Purchase not completed: " + products[id]);
				return;
			}
			// For example, id 2 adds 125 teeth, so a stored 30 becomes 155.
			int t = CryptoPlayerPrefs.GetInt("teeth") + teethAmounts[id];
			CryptoPlayerPrefs.SetInt("teeth", t);
			StartCoroutine(UpdateDBTally(t));
			titleScript.DisplayReward(id);
		});
	}

	public void BuyDurable(int id)
	{
		Billing.Purchase(products[id], delegate(bool paid) {
			if (!paid)
			{
				Debug.LogWarning("Purchase not completed: " + products[id]);
				return;
			}
			// Setting adsAllowed to "false" first makes the power-up string posted next carry 1756
			// in its last field.
			CryptoPlayerPrefs.SetString("adsAllowed", "false");
			globalAdManager.UpdateDBPup(id);
			globalAdManager.HideTitleAd();
			titleScript.DisplayReward(id);
		});
	}

	IEnumerator UpdateDBTally(int val)
	{
		WWWForm postForm = new WWWForm();
		postForm.AddField("newUserKey", SECRET_KEY);
		postForm.AddField("profileName", PlayerPrefs.GetString("userID"));
		postForm.AddField("appName", "asns");
		postForm.AddField("tly", val);
		WWW cr_post = new WWW("http://appmgr.studio.example/updTly.php", postForm);
		yield return cr_post;
		if (cr_post.error != null)
		{
			Debug.LogError("Error during sync: " + cr_post.error);
		}
		// Saving runs after the request whether or not it failed.
		CryptoPlayerPrefs.Save();
	}
}
