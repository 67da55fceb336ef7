// Stand-in for Unity's web and saved-preference calls (UnityEngine: WWW, WWWForm, PlayerPrefs).
// Not Unity: WWW posts the form for real with .NET's HttpClient (and finishes before the script's next
// frame); PlayerPrefs are kept in a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
		public void AddField(string name, int value) => AddField(name, value.ToString());
	}

	public class WWW
	{
		static HttpClient client;
		static string clientProxy;

		/// <summary>The setting that sends the scripts' requests to a server of this machine: an HTTP proxy
		/// address such as http://127.0.0.1:8765. Unset, the standard http_proxy variable is used.</summary>
		public static string Proxy = Environment.GetEnvironmentVariable("SHARKS_SERVER");

		public string text { get; private set; } = string.Empty;
		public string error { get; private set; }
		public bool isDone { get; private set; }

		public WWW(string url, WWWForm form)
		{
			try
			{
				if (client == null || clientProxy != Proxy)
				{
					clientProxy = Proxy;
					var handler = new HttpClientHandler();
					if (!string.IsNullOrEmpty(Proxy)) handler.Proxy = new WebProxy(Proxy);
					client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
				}
				using var response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException?.Message ?? e.Message;
			}
			isDone = true;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, string>();
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : string.Empty;
		public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0;
		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; Save(); }
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
	}
}
