using System.Globalization;
using Sharks;
using UnityEngine;
using UnityEngine.Advertisements;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test: a fresh engine, the game's scenes from the start program, a web server stand-in of
/// its own on 127.0.0.1, and saved data in a temp folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly GameServer server;
	/// <summary>
	/// A fresh folder per test keeps one test's profiles, scores and server file away from the
	/// next. Dispose removes it.
	/// </summary>
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "sharks-test-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> log = new List<string>();

	protected GameTest()
	{
		Directory.CreateDirectory(folder);
		// Port 0 is passed and the port actually used is read back from server.Port just below.
		server = new GameServer(0, Path.Combine(folder, "server.json"), Path.Combine(AppContext.BaseDirectory, "achievements.txt"));
		// This is set before Game.Start so the first scene's fetches already carry this test's
		// port.
		WWW.Proxy = "http://127.0.0.1:" + server.Port;
		Host.Reset();
		// Tests assert on lines written here, such as "[open] ..." and "[billing] ...".
		Host.Output = log.Add;
		// Saved profiles live under the temp folder, so they go when it is deleted.
		Application.persistentDataPath = Path.Combine(folder, "data");
		// Every test starts online with an ad ready. Tests that need otherwise change these after
		// construction.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Advertisement.Ready = true;
		// These lists are static and would carry earned achievements into the next test. The
		// assembly attribute stops tests running in parallel, because this and Host are shared.
		helpers.Achievements.Clear();
		helpers.AllAchievements.Clear();
		Game.Start();
		// This gives the title scene time to finish its start work before the first assertion.
		Do("wait 0.2");
	}

	public void Dispose()
	{
		server.Dispose();
		// An IOException from a file still held open is swallowed so it cannot fail a test that
		// passed.
		try { Directory.Delete(folder, true); } catch (IOException) { }
	}

	protected void Do(params string[] commands)
	{
		foreach (var c in commands) Game.Run(c);
	}

	/// <summary>
	/// Object matches inactive objects too. Find only matches active ones, so a null from Find
	/// means hidden or absent.
	/// </summary>
	public static GameObject Object(string name) => Host.SceneObjects().FirstOrDefault(g => g.name == name);
	protected static GameObject Find(string name) => Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	/// <summary>
	/// This is null when the object is hidden, missing or has no UILabel.
	/// </summary>
	protected static string Label(string name) => Find(name)?.GetComponent<UILabel>()?.text;
	protected static T Script<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	protected static int Teeth => CryptoPlayerPrefs.GetInt("teeth");

	/// <summary>A new player signs up through the profile screens and is back at the menu.</summary>
	protected void SignUp(string name = "Sharky")
	{
		Do("click playButton", "wait 0.2", "type nameEntryLabel " + name, "click createNewButton", "wait 0.3", "click loginLaunchButton", "wait 0.3");
	}

	protected void GiveTeeth(int teeth)
	{
		// The server tally is set as well as the local value, so a later title sync shows the same
		// count. The profile is keyed by userID, so call this after SignUp.
		server.Answer("updTly.php", new Dictionary<string, string> { ["profileName"] = PlayerPrefs.GetString("userID"), ["tly"] = teeth.ToString() });
		CryptoPlayerPrefs.SetInt("teeth", teeth);
	}

	/// <summary>Signs up and launches the game, waiting until the intro has handed over to play.</summary>
	protected gamePlayScript StartGame()
	{
		SignUp();
		Do("click playButton", "wait 2");
		Assert.Equal("gamePlay_scene", Host.SceneName);
		return UntilPlaying();
	}

	/// <summary>The gameplay scene's script once its intro has handed over to play.</summary>
	protected gamePlayScript UntilPlaying()
	{
		var game = Script<gamePlayScript>();
		// This polls for at most 40 × 0.5 = 20 seconds of game time.
		for (int i = 0; i < 40 && !game.IsPlaying(); i++) Do("wait 0.5");
		Assert.True(game.IsPlaying());
		return game;
	}

	/// <summary>
	/// Two decimals in the invariant culture keep command text the same in any locale: 1.3f becomes
	/// "1.30".
	/// </summary>
	protected static string F(float v) => v.ToString("0.00", CultureInfo.InvariantCulture);
}

public abstract class PlayTest : GameTest
{
	protected gamePlayScript game;

	/// <summary>
	/// GetField returns null for a misspelled field, so a wrong name fails here with a
	/// NullReferenceException.
	/// </summary>
	protected static void Set(object o, string field, object value) =>
		o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(o, value);
	protected static T Get<T>(object o, string field) =>
		(T)o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(o);

	/// <summary>The player owns these power-ups (doubler|respawner|nullifier|needle|piranha|chem|nuke|ads) on the server.</summary>
	protected void GivePowerUps(string pups)
	{
		// The title scene is reloaded so it fetches the power-ups just set on the server.
		server.Answer("updPup.php", new() { ["profileName"] = PlayerPrefs.GetString("userID"), ["pups"] = pups });
		Host.LoadScene("title_scene");
		Do("wait 0.3");
	}

	/// <summary>The gameplay scene straight from the title, without the intro's wait (for rules that need no play).</summary>
	protected void LoadGame()
	{
		Host.LoadScene("gamePlay_scene");
		Do("wait 0.1");
		game = Script<gamePlayScript>();
	}

	/// <summary>No new jumpers, and none in the air: only what a test puts there.</summary>
	protected void Quiet()
	{
		// A timer this large keeps any new jumper from spawning during the test.
		Set(game, "jumpTimer", 1000f);
		foreach (var j in Host.SceneObjects().Select(g => g.GetComponent<JumperScript>()).Where(j => j != null && j.jumperInUse))
			j.alive = false;
		Do("wait 0.1");
	}

	/// <summary>A jumper of that type hangs over the water at (x, 0.7); returns it.</summary>
	protected JumperScript Hang(int type, float x = 1.3f, float y = 0.7f)
	{
		// First throws if every prefab is already in use.
		var j = game.JumperFabs.Select(g => g.GetComponent<JumperScript>()).First(j => !j.jumperInUse);
		j.ResetJumper(false);
		Set(j, "caged", false);
		j.sharkCage.SetActive(false);
		// headColor follows the type so the jumper looks like the type it scores as.
		j.jumperType = j.headColor = type;
		j.transform.position = new Vector3(x, y, 0f);
		var rb = j.GetComponent<Rigidbody2D>();
		// With no gravity and no velocity the jumper stays at (x, y) until a shark reaches it.
		rb.gravityScale = 0f;
		rb.velocity = Vector2.zero;
		return j;
	}

	/// <summary>A shark leaps from the water under a hanging jumper (at x + 0.7).</summary>
	protected void LeapAt(JumperScript j, float wait = 1f) => Do("tap " + F(j.transform.position.x + 0.7f) + " -1.2", "wait " + F(wait));

	/// <summary>Four swimmers reach the island, one more than level 1 allows: the game is over and its panel shown.</summary>
	protected void SaveUntilGameOver()
	{
		for (int i = 0; i < 4; i++) game.AddSwimmerToIsland(1);
		// Four seconds lets the game-over panel come up before the test checks it.
		Do("wait 4");
	}

	/// <summary>
	/// The label uses thousands separators: "1,200" parses to 1200.
	/// </summary>
	protected int Score => int.Parse(Label("ngui_score"), System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture);

	protected static IEnumerable<JumperScript> Falling() =>
		Host.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<JumperScript>())
			.Where(j => j != null && j.alive && !j.ate && j.jumperType < 15 && !j.sharkCage.activeSelf);

	/// <summary>Waits for a falling jumper at the right height and taps the water under it; true when it was eaten.</summary>
	protected bool TapUnderAJumper(float seconds = 15f)
	{
		// Steps are one frame at 60 per second, so 15 seconds allows 900 polls.
		for (float t = 0; t < seconds; t += 1f / 60f)
		{
			var j = Falling().FirstOrDefault(j => j.transform.position.y > 0.6f && j.transform.position.y < 1.4f && Math.Abs(j.transform.position.x) < 5.5f);
			if (j != null)
			{
				float x = j.transform.position.x;
				// The tap lands 0.9 outward from the jumper: x = 1 taps 1.9, x = -2 taps -2.9, and
				// x = -0.5 taps 0.4 because x + 0.9 is not negative.
				float tapX = x + 0.9f >= 0 ? x + 0.9f : x - 0.9f;
				Do("tap " + F(tapX) + " -1.2", "wait 0.8");
				return j.ate;
			}
			Do("wait 0.0167");
		}
		return false;
	}
}

public static class Rows
{
	/// <summary>The texts of the labels under an object, in order.</summary>
	public static string[] Texts(this GameObject g) => g.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToArray();
	/// <summary>
	/// Row 0 of a score list gives something like "1|P12|12|1,200". Inactive labels are included.
	/// </summary>
	public static string Row(string container, int i) => string.Join("|", GameTest.Object(container + "[" + i + "]").Texts());
}
