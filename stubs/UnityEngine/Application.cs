// Stand-in for the Unity engine: application, input, screen, saved settings, log, resources and
// the WWW download class (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum DeviceType { Handheld, Desktop }

	public enum NetworkLogLevel { Off, Informational, Full = 3 }

	public enum KeyCode { A, B, S }

	public static class Application
	{
		/// <summary>
		/// Both flags are fixed at false here, whereas Unity reports whether the code runs in the
		/// editor or in a web player.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }

		public static void LoadLevel(string name) { Engine.LoadScene(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name); }

		/// <summary>No browser here: the address is printed.</summary>
		public static void OpenURL(string url) { Engine.Log("[OpenURL] " + url); }
		/// <summary>
		/// Only logs the script here; Unity runs it as JavaScript in the web page that hosts the
		/// player.
		/// </summary>
		public static void ExternalEval(string script) { Engine.Log("[ExternalEval] " + script); }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>Keys and mouse buttons last one frame; the start program or a test sets them.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
		public static Vector3 mousePosition;
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }

		/// <summary>The key is let go in the next frame.</summary>
		public static void PressKey(KeyCode key) { up.Add(key); }
		public static void MouseDown(int button, Vector3 position) { mousePosition = position; mouseDown.Add(button); }
		public static void MouseUp(int button) { mouseUp.Add(button); }

		internal static void EndFrame() { up.Clear(); mouseDown.Clear(); mouseUp.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, writable sizes here; in Unity they are read-only and follow the real
		/// window or display.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	/// <summary>Saved in a file (UNITY_PREFS, or playerprefs.txt in the working folder), one key a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		public static string FilePath = Environment.GetEnvironmentVariable("UNITY_PREFS") ?? "playerprefs.txt";

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
		}

		/// <summary>Forgets what was read, so the file is read again (a new start).</summary>
		public static void Reload() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(Convert.ToString(message)); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
		public static void LogError(object message) { Engine.Log("Error: " + message); }
		public static void LogException(Exception e) { Engine.Log("Exception: " + e); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Files under the Resources folder beside the program, found by name without extension.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			// Any matching file comes back as a TextAsset holding its text, whatever its type,
			// while Unity gives the asset kind the file was imported as, such as a texture or an
			// audio clip.
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	/// <summary>Downloads the address with an HTTP GET in the background.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		volatile bool done;
		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return done; } }

		public WWW(string url)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = await client.GetAsync(url);
					text = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					text = string.Empty;
					error = e.InnerException != null ? e.InnerException.Message : e.Message;
				}
				done = true;
			});
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s ?? string.Empty); }
	}
}
