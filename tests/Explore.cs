public class Explore : PlayTest
{
	[Fact]
	public void Over()
	{
		var game = StartGame();
		for (int i = 0; i < 12; i++) TapUnderAJumper();
		for (int i = 0; i < 120 && Find("goContinueButton") == null; i++) Do("wait 1");
		Do("labels", "objects IslandGuyScript", "objects coptorScript");
		log.Add("SCORES " + UnityEngine.PlayerPrefs.GetString("localScores"));
		log.Add("SERVER " + server.Answer("asns.php", new() { ["func"] = "GET" }));
		Do("click goContinueButton", "wait 0.5", "scene");
		File.WriteAllLines("/tmp/dbg.txt", log);
	}
}
