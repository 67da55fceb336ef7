// Starts the stand-in for the game's web server: dotnet run --project stubs/GameServer -- [--port 8765] [--data FILE]
int port = 8765;
string data = "sharks-server.json";
for (int i = 0; i + 1 < args.Length; i += 2)
{
	if (args[i] == "--port") port = int.Parse(args[i + 1]);
	else if (args[i] == "--data") data = args[i + 1];
}
using var server = new GameServer(port, data, Path.Combine(AppContext.BaseDirectory, "achievements.txt"));
Console.WriteLine($"Game server stand-in on http://127.0.0.1:{server.Port} (state in {Path.GetFullPath(data)})");
Thread.Sleep(Timeout.Infinite);
