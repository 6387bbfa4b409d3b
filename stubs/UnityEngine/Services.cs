// Stand-in for the engine's services (UnityEngine): scene loading, PlayerPrefs kept in a file,
// Debug to the console, WWW as a real HTTP request, Resources prefabs, audio played on game time,
// and the Java bridge, which only prints the call it is asked to make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// OpenURL only prints the address, where Unity opens it in the browser.
	/// </summary>
	public static class Application
	{
		public static string loadedLevelName { get { return Engine.Scene; } }
		public static int loadedLevel { get { return Engine.BuildList.IndexOf(Engine.Scene); } }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void LoadLevel(int index) { Engine.LoadLevel(Engine.BuildList[index]); }
		public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }
	}

	/// <summary>The phone's stored prefs: one "kind key value" line each, tab separated, in the host's file.</summary>
	public static class PlayerPrefs
	{
		static string path;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void Open(string file)
		{
			path = file;
			values.Clear();
			if (!File.Exists(file)) return;
			foreach (string[] f in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(f => f.Length == 3))
			{
				values[f[1]] = f[0] == "int" ? int.Parse(f[2], CultureInfo.InvariantCulture)
					: f[0] == "float" ? float.Parse(f[2], CultureInfo.InvariantCulture) : (object)f[2];
			}
		}

		static T Get<T>(string key, T fallback) { return values.TryGetValue(key, out object v) && v is T t ? t : fallback; }
		/// <summary>
		/// The whole file is rewritten at each Set, where Unity holds changes until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		static void Set(string key, object value)
		{
			values[key] = value;
			if (path == null) return;
			File.WriteAllLines(path, values.Select(p => (p.Value is int ? "int" : p.Value is float ? "float" : "string")
				+ "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		public static int GetInt(string key, int fallback = 0) { return Get(key, fallback); }
		public static float GetFloat(string key, float fallback = 0f) { return Get(key, fallback); }
		public static string GetString(string key, string fallback = "") { return Get(key, fallback); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("Debug: " + message); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
		public static void LogError(object message) { Engine.Print("Error: " + message); }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString(CultureInfo.InvariantCulture)); }
	}

	/// <summary>An HTTP POST (GET without a form); HttpClient honours HTTP_PROXY.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<string> request;

		public WWW(string url, WWWForm form = null)
		{
			request = form == null ? client.GetStringAsync(url) : Post(url, form);
		}

		static async Task<string> Post(string url, WWWForm form)
		{
			HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
			return await response.Content.ReadAsStringAsync();
		}

		/// <summary>Frames run faster than the wall clock, so a request is given up to 10 s to end in the frame that polls it.</summary>
		public bool isDone { get { return ((IAsyncResult)request).AsyncWaitHandle.WaitOne(10000); } }
		public string text { get { return isDone && request.IsCompletedSuccessfully ? request.Result : string.Empty; } }

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.Prefab(path); }
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds the clip plays.</summary>
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		double started = double.NaN;
		bool paused;

		/// <summary>
		/// Playing is worked out from the start time and clip length on game time; no sound is
		/// made.
		/// </summary>
		public bool isPlaying { get { return !paused && Time.now >= started && (loop || Time.now < started + clip.length); } }

		public void Play()
		{
			started = Time.now;
			paused = false;
			Engine.Print("Sound: " + clip.name);
		}
		public void Stop() { started = double.NaN; }
		public void Pause() { paused = true; }
	}

	public class AndroidJavaObject
	{
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }
		/// <summary>
		/// Builds a new object named after the class and field instead of reading a Java field, so
		/// later calls on it print that name.
		/// </summary>
		public T GetStatic<T>(string field) where T : AndroidJavaObject
		{
			return (T)Activator.CreateInstance(typeof(T), className + "." + field);
		}
		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public void CallStatic(string method, params object[] args)
		{
			Engine.Print("Java: " + className + "." + method + "(" + string.Join(", ", args) + ")");
		}
	}
}
