/*
 * Clicking the award button fills a panel with a random amount and a random achievement line, then
 * slides and fades it into place. After a pause it fades the panel upward and parks it back below.
 */
using UnityEngine;
using System.Collections;

public class awardAchieveScript : MonoBehaviour
{
    public GameObject awardButton;
    public UILabel amountLabel, textLabel;
    public UIWidget achievementAwardPanel;
    private string[] achievementText = new string[5];
	// Use this for initialization
	void Start ()
    {
        achievementText[0] = "Ate 25 Jumpers";
        achievementText[1] = "Ate 10 Dynamite Sticks";
        achievementText[2] = "Ate 12,500 Jumpers";
        achievementText[3] = "Ate 5 Veggie Jumpers";
        achievementText[4] = "Ate 100 Veggie Jumpers";
        UIEventListener.Get(awardButton).onClick += AwardAchievement;
        TweenAlpha.Begin(achievementAwardPanel.gameObject, 0f, 0f);
        TweenPosition.Begin(achievementAwardPanel.gameObject, 0f, new Vector3(0.0f, -100.0f, 0f));
	}
	void AwardAchievement(GameObject g)
    {
        // Casting to int before multiplying makes the amount a multiple of 5; for example, 12.7
        // becomes 12 and then 60.
        int awardAmount = (int)helpers.RandomBetween(5, 25) * 5;
        amountLabel.text = "+ " + awardAmount;
        textLabel.text = achievementText[(int)helpers.RandomBetween(0, 5)];
        TweenAlpha.Begin(achievementAwardPanel.gameObject, 0.1f, 1f);
        TweenPosition.Begin(achievementAwardPanel.gameObject, 0.1f, new Vector3(0, 0, 0));
        StartCoroutine(FadeAchievementPanel());
    }
    IEnumerator FadeAchievementPanel()
    {
        yield return new WaitForSeconds(1.25f);
        TweenAlpha.Begin(achievementAwardPanel.gameObject, 0.75f, 0f);
        TweenPosition.Begin(achievementAwardPanel.gameObject, 1f, new Vector3(0, 700, 0.0f));
        yield return new WaitForSeconds(1f);
        // This jumps back to the hidden start position with zero duration, so the next click
        // slides the panel in from below again.
        TweenPosition.Begin(achievementAwardPanel.gameObject, 0f, new Vector3(0.0f, -100.0f, 0f));
    }
}
