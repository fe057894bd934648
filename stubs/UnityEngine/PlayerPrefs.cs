// Stand-in for UnityEngine.PlayerPrefs: kept in a text file (Engine.prefsPath), one "key<TAB>type<TAB>value" a
// line with tab, newline, return and backslash escaped; read on first use, written on Save (and on Quit).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Only int and string values exist here. Unity's PlayerPrefs also stores floats, through
		/// GetFloat and SetFloat.
		/// </summary>
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> P
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(Engine.prefsPath))
					foreach (string line in File.ReadAllLines(Engine.prefsPath))
					{
						string[] f = line.Split('\t');
						if (f.Length != 3) continue;
						string v = Unescape(f[2]);
						prefs[Unescape(f[0])] = f[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}
		internal static void Forget() { prefs = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return P.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { P[key] = value; }
		public static string GetString(string key, string defaultValue) { object v; return P.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { P[key] = value ?? ""; }
		public static bool HasKey(string key) { return P.ContainsKey(key); }
		public static void DeleteAll() { P.Clear(); }

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (var kv in P)
				b.Append(Escape(kv.Key)).Append('\t').Append(kv.Value is int ? "int" : "string").Append('\t')
					.Append(Escape(System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
			string dir = Path.GetDirectoryName(Path.GetFullPath(Engine.prefsPath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Engine.prefsPath, b.ToString());
		}

		// For the player and tests: every key with its value as text.
		public static List<KeyValuePair<string, string>> All()
		{
			List<KeyValuePair<string, string>> l = new List<KeyValuePair<string, string>>();
			foreach (var kv in P) l.Add(new KeyValuePair<string, string>(kv.Key, System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			return l;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}
	}
}
