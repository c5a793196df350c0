// Stand-in for the game engine (UnityEngine): PlayerPrefs, kept in the file named by PLAYERPREFS_FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string path;
		static Dictionary<string, object> data;

		/// <summary>The values of the current file, read again when PLAYERPREFS_FILE changes.</summary>
		static Dictionary<string, object> Data {
			get {
				string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "playerprefs.txt");
				if (p != path) {
					path = p;
					data = new Dictionary<string, object>();
					if (File.Exists(p))
						foreach (string[] f in File.ReadAllLines(p).Select(l => l.Split(' ')).Where(f => f.Length == 3)) {
							string v = Uri.UnescapeDataString(f[2]);
							data[Uri.UnescapeDataString(f[1])] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
								: f[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
						}
				}
				return data;
			}
		}

		static void Set(string key, object value) {
			Data[key] = value;
			// Every set rewrites the whole file at once, whereas Unity writes its preferences on
			// Save or at quit.
			Write();
		}

		static void Write() {
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(path, data.Select(kv => (kv.Value is int ? "i " : kv.Value is float ? "f " : "s ")
				+ Uri.EscapeDataString(kv.Key) + " " + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int def = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : def;
		public static float GetFloat(string key, float def = 0) => Data.TryGetValue(key, out object v) && v is float f ? f : def;
		public static string GetString(string key, string def = "") => Data.TryGetValue(key, out object v) && v is string s ? s : def;
		public static bool HasKey(string key) => Data.ContainsKey(key);
	}
}
