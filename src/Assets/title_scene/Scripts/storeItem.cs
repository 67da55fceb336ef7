/*
 * One store entry. On Awake it finds TitleScript and hooks clicks: an item click sends the item's
 * object and id, and an info click sends its price truncated to int, its title and its info text.
 * UpdateAmount writes only where an amountLabel exists.
 */
using UnityEngine;

public class storeItem : MonoBehaviour
{
	public int itemID;
	public float price;
	public UILabel titleLabel;
	public UILabel amountLabel;
	public GameObject infoButton;
	public string infoText;
	private TitleScript titleScript;

	void Awake()
	{
		titleScript = FindObjectOfType<TitleScript>();
		UIEventListener.Get(gameObject).onClick += OnItemClick;
		if (infoButton != null)
		{
			UIEventListener.Get(infoButton).onClick += OnInfoClick;
		}
	}

	void OnItemClick(GameObject g)
	{
		titleScript.onStoreItemSelected(gameObject, itemID);
	}

	void OnInfoClick(GameObject g)
	{
		titleScript.ShowItemInfoPanel((int)price, titleLabel.text, infoText);
	}

	public void UpdateAmount(int amount)
	{
		if (amountLabel != null)
		{
			amountLabel.text = "Owned: " + amount.ToString();
		}
	}
}
