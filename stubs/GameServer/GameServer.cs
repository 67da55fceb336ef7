// Stand-in for the game's web server (the hosts scores.example and appmgr.studio.example that the scripts
// post to). Not the real server: a small HTTP server on 127.0.0.1 that answers the scripts' forms, keeping its
// state in a JSON file. The game reaches it as an HTTP proxy (WWW.Proxy / SHARKS_SERVER, or http_proxy), so
// the URLs in src/ stay as they are. Key fields are placeholders in src/ and are not checked. Only a test's own
// call (FixedReply, visible to the test project alone) makes it answer every page with one text, as a failing
// server might.
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

[assembly: InternalsVisibleTo("Tests")]

public sealed class GameServer : IDisposable
{
	public class Account
	{
		public string Id { get; set; }
		public string Password { get; set; }
		public string Name { get; set; }
		public int Teeth { get; set; }
		public int[] PowerUps { get; set; } = new int[8];
		public int[] Tallies { get; set; } = new int[13];
		public Dictionary<int, string> Earned { get; set; } = new Dictionary<int, string>();
	}

	public class Score
	{
		public string Name { get; set; }
		public int Value { get; set; }
		public string Mode { get; set; }
		public long Time { get; set; }
		public int Level { get; set; }
	}

	public class State
	{
		public int NextId { get; set; } = 100001;
		public List<Score> Scores { get; set; } = new List<Score>();
		public Dictionary<string, Account> Accounts { get; set; } = new Dictionary<string, Account>();
	}

	record Achievement(int Id, string Name, string Description, string Requirements, int Award, int Group, int Tally, int Goal);

	readonly TcpListener listener;
	readonly string file;
	readonly List<Achievement> achievements;
	readonly object gate = new object();
	State state;
	internal string FixedReply;

	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

	public GameServer(int port, string stateFile, string achievementsFile)
	{
		file = stateFile;
		state = File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file)) : new State();
		achievements = File.ReadAllLines(achievementsFile).Where(l => l.Length > 0 && !l.StartsWith("#"))
			.Select(l => l.Split('|'))
			.Select(f => new Achievement(int.Parse(f[0]), f[1], f[2], f[3], int.Parse(f[4]), int.Parse(f[5]), int.Parse(f[6]), int.Parse(f[7])))
			.ToList();
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		_ = AcceptLoop();
	}

	public void Dispose() => listener.Stop();

	async Task AcceptLoop()
	{
		while (true)
		{
			TcpClient client;
			try { client = await listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		using (var stream = client.GetStream())
		{
			try
			{
				var head = new StringBuilder();
				while (!head.ToString().EndsWith("\r\n\r\n"))
				{
					int b = stream.ReadByte();
					if (b < 0) return;
					head.Append((char)b);
				}
				var lines = head.ToString().Split("\r\n");
				string target = lines[0].Split(' ')[1];
				int length = lines.Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
					.Select(l => int.Parse(l.Substring(15).Trim())).FirstOrDefault();
				var body = new byte[length];
				for (int read = 0; read < length;)
				{
					int n = stream.Read(body, read, length - read);
					if (n <= 0) break;
					read += n;
				}
				string page = target.Split('?')[0];
				page = page.Substring(page.LastIndexOf('/') + 1);
				string answer = FixedReply ?? Answer(page, ParseForm(Encoding.UTF8.GetString(body)));
				byte[] payload = Encoding.UTF8.GetBytes(answer ?? "Not Found");
				string status = answer == null ? "404 Not Found" : "200 OK";
				var reply = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {payload.Length}\r\nConnection: close\r\n\r\n");
				stream.Write(reply);
				stream.Write(payload);
			}
			catch (IOException) { }
		}
	}

	static Dictionary<string, string> ParseForm(string body)
	{
		var form = new Dictionary<string, string>();
		foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	/// <summary>The answer to one of the scripts' pages, or null for a page it does not serve.</summary>
	public string Answer(string page, Dictionary<string, string> form)
	{
		string Field(string name) => form.TryGetValue(name, out var v) ? v : string.Empty;
		lock (gate)
		{
			Account account = null;
			foreach (var key in new[] { "uid", "un", "profileName" })
				if (account == null && form.ContainsKey(key)) state.Accounts.TryGetValue(Field(key), out account);
			switch (page.ToLowerInvariant())
			{
				case "asns.php":
					if (Field("func") == "SET")
					{
						state.Scores.Add(new Score { Name = Field("nm"), Value = int.Parse(Field("sc")), Mode = Field("type"),
							Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Level = int.Parse(Field("lv")) });
						Save();
						return "success";
					}
					return state.Scores.Count == 0 ? "Empty"
						: string.Concat(state.Scores.Select(s => $"{s.Name}[-]{s.Value}[-]{s.Mode}[-]{s.Time}[-]{s.Level}[>>]"));
				case "createuserid.php":
					var created = new Account { Id = (state.NextId++).ToString(), Password = NewPassword(), Name = Field("profileName") };
					state.Accounts[created.Id] = created;
					Save();
					return $"success-{created.Id}-{created.Password}";
				case "asnsrtrv.php":
					var found = state.Accounts.Values.FirstOrDefault(a => (a.Id == Field("un") || a.Name == Field("un")) && Md5(a.Password) == Field("pw"));
					return found == null ? "-1 No profile matches that username and password." : $"{found.Id}|{found.Password}|{found.Name}";
				case "asnstally.php":
					return (account?.Teeth ?? 0).ToString();
				case "asnstally2.php":
					return string.Join("|", account?.PowerUps ?? new int[8]);
				case "updtly.php":
					if (account == null) return "-1 unknown profile";
					account.Teeth = int.Parse(Field("tly"));
					Save();
					return "success";
				case "updpup.php":
					if (account == null) return "-1 unknown profile";
					account.PowerUps = Field("pups").Split('|').Select(int.Parse).ToArray();
					Save();
					return "success";
				case "asnsachud.php":
					if (account == null) return "-1 unknown profile";
					account.Tallies = Field("tallies").Split('|').Select(int.Parse).ToArray();
					foreach (var a in achievements.Where(a => account.Tallies[a.Tally] >= a.Goal && !account.Earned.ContainsKey(a.Id)))
						account.Earned[a.Id] = DateTime.UtcNow.ToString("yyyy-MM-dd");
					Save();
					return "success";
				case "asnsachall.php":
					return Format(achievements, a => string.Empty);
				case "asnsachlist.php":
					return account == null ? string.Empty : Format(achievements.Where(a => account.Earned.ContainsKey(a.Id)), a => account.Earned[a.Id]);
				case "asnsachtly.php":
					return string.Join("|", account?.Tallies ?? new int[13]);
				default:
					return null;
			}
		}
	}

	static string Format(IEnumerable<Achievement> list, Func<Achievement, string> date) =>
		string.Concat(list.Select(a => $"{a.Id}[-]{a.Name}[-]{a.Description}[-]{a.Requirements}[-]{a.Award}[-]{a.Group}[-]{a.Tally}[-]{a.Goal}[-]{date(a)}[>>]"));

	static string NewPassword()
	{
		const string chars = "abcdefghjkmnpqrstuvwxyz23456789";
		return new string(Enumerable.Range(0, 8).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());
	}

	static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

	void Save()
	{
		string dir = Path.GetDirectoryName(Path.GetFullPath(file));
		Directory.CreateDirectory(dir);
		File.WriteAllText(file, JsonSerializer.Serialize(state));
	}
}
