/// <summary>
/// Plain data record of one score: name, mode, score, time and level.
/// </summary>
public class ScoreEntry
{
	public string name {get;set;}
   	public string mode {get;set;}
	public int score{get;set;}
	
	public int time {get;set;}
	public int level {get;set;}
}
