public class SOLLAVOAchievement
{
	public int AID;
	public string Name;
	public string Description;
	public string Requirements;
	public string Date;
	public string ActiveIcon;
	public string InactiveIcon;
	public int AwardAmount;
	public int Tally; //which of the 13 tallies it counts (gamePlayScript.UpdateAchievementDatabase order)
	public int Goal; //how many it needs
}
