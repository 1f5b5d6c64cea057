// Stand-in for the Unity 4 engine, not Unity: Resources, TextAsset, PlayerPrefs kept in a text file, WWW (loopback only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		string _text = "";
		public TextAsset() { }
		internal TextAsset(byte[] bytes)
		{
			_text = new UTF8Encoding(false).GetString(bytes);
			if (_text.Length > 0 && _text[0] == '\uFEFF') _text = _text.Substring(1);
		}
		public string text { get { return _text; } }
		public override string ToString() { return _text; }
	}

	public sealed partial class Resources
	{
		static readonly string[] _textExtensions = { ".xml", ".txt", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml" };
		static readonly string[] _imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
		static readonly string[] _audioExtensions = { ".ogg", ".wav", ".mp3", ".aif" };
		internal static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (_registered.TryGetValue(path, out o)) return Fit(o, systemTypeInstance);
			if (_loaded.TryGetValue(path + "|" + systemTypeInstance.Name, out o) && o != null) return o;
			o = FromFile(path, systemTypeInstance);
			if (o != null) _loaded[path + "|" + systemTypeInstance.Name] = o;
			return o;
		}

		/// A registered object as the asked type: a prefab's GameObject, or the component of that type on it.
		static Object Fit(Object o, Type type)
		{
			if (o == null) return null;
			if (type.IsInstanceOfType(o)) return o;
			GameObject go = World.GameObjectOf(o);
			if (go == null) return null;
			if (type == typeof(GameObject)) return go;
			return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		static Object FromFile(string path, Type type)
		{
			string root = StandIn.ResourcesFolder;
			if (root == null) return null;
			string basePath = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in _textExtensions)
				{
					if (File.Exists(basePath + ext)) return Named(new TextAsset(File.ReadAllBytes(basePath + ext)), path);
				}
			}
			if (type.IsAssignableFrom(typeof(Texture2D)))
			{
				foreach (string ext in _imageExtensions)
				{
					if (!File.Exists(basePath + ext)) continue;
					// Only a PNG's header gives the size here (big-endian width and height in
					// bytes 16 to 23); every other listed image format loads as 1 by 1, whereas
					// Unity imports each of these formats at its real size.
					int w = 1, h = 1;
					byte[] head = new byte[24];
					using (FileStream f = File.OpenRead(basePath + ext))
					{
						if (f.Read(head, 0, 24) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
						{
							w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
							h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
						}
					}
					return Named(new Texture2D(w, h), path);
				}
			}
			if (type.IsAssignableFrom(typeof(AudioClip)))
			{
				foreach (string ext in _audioExtensions)
				{
					if (!File.Exists(basePath + ext)) continue;
					// Whatever the file holds, the clip is a fixed one-second mono clip (44100
					// samples at 44100 Hz gives a length of 1), whereas Unity's loaded clip has
					// the file's own length, channels and frequency.
					AudioClip clip = AudioClip.Create("", 44100, 1, 44100, false, false);
					return Named(clip, path);
				}
			}
			return null;
		}

		static Object Named(Object o, string path)
		{
			int slash = path.LastIndexOf('/');
			o.name = slash < 0 ? path : path.Substring(slash + 1);
			return o;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> p in new List<KeyValuePair<string, Object>>(_loaded))
			{
				if (p.Value == (object)assetToUnload) _loaded.Remove(p.Key);
			}
		}
		/// Nothing is held that is not in use; completes at the end of the frame.
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			Application.AddPending(op);
			return op;
		}

		internal static void Reset()
		{
			foreach (Object o in _registered.Values)
			{
				GameObject go = World.GameObjectOf(o);
				if (go != null) World.DestroyNow(go);
			}
			_registered.Clear();
			_loaded.Clear();
		}
	}

	/// Kept in memory, read from StandIn.playerPrefsPath on first use and written there by Save: one "type key value" line
	/// per key (tab separated, with \t \n \\ escaped).
	public sealed partial class PlayerPrefs
	{
		static Dictionary<string, object> _prefs;
		static string _loadedFrom;

		static Dictionary<string, object> Prefs
		{
			get
			{
				string path = StandIn.PlayerPrefsFile;
				if (_prefs != null && path == _loadedFrom) return _prefs;
				_prefs = new Dictionary<string, object>();
				_loadedFrom = path;
				if (!File.Exists(path)) return _prefs;
				foreach (string line in File.ReadAllLines(path))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string key = Unescape(f[1]), v = Unescape(f[2]);
					int i;
					float x;
					if (f[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) _prefs[key] = i;
					else if (f[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) _prefs[key] = x;
					else if (f[0] == "s") _prefs[key] = v;
				}
				return _prefs;
			}
		}

		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Prefs)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string value = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(_loadedFrom));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(_loadedFrom, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		internal static void Forget() { _prefs = null; _loadedFrom = null; }
	}

	/// A request: to this machine's loopback it is made for real; any other address fails after a frame ("no network").
	public sealed partial class WWW : IDisposable
	{
		static readonly HttpClient _client = new HttpClient();
		readonly Task<byte[]> _request;
		readonly AsyncOperation _failure;
		string _error;

		public WWW(string url)
		{
			this.url = url;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback)
			{
				_request = _client.GetByteArrayAsync(uri);
			}
			else
			{
				_failure = new AsyncOperation();
				_failure._onDone = delegate { _error = "no network"; };
				Application.AddPending(_failure);
			}
		}

		public string url { get; private set; }
		public bool isDone
		{
			get
			{
				if (_failure != null) return _failure.isDone;
				if (!_request.IsCompleted) return false;
				if (_error == null && _request.Status != TaskStatus.RanToCompletion) _error = _request.Exception != null ? _request.Exception.GetBaseException().Message : "request failed";
				return true;
			}
		}
		public string error { get { return isDone ? _error : null; } }
		public void Dispose() { }
	}
}
