/*
 * Stand-in for the parts of Unity that reach the device: Debug (to standard error), Texture (a blank
 * placeholder with a name), PlayerPrefs (a file in the working directory), Application.OpenURL (no
 * browser here: it prints the address) and the on-screen TouchScreenKeyboard, which the host types
 * into.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public class Texture
	{
		public string name;
	}

	/// <summary>
	/// The device's settings store. Save writes every key to PlayerPrefs.txt in the working directory,
	/// and the next scene load reads them back, as the next start of the app does.
	/// </summary>
	public static class PlayerPrefs
	{
		internal const string FileName = "PlayerPrefs.txt";
		private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void Save()
		{
			File.WriteAllLines(FileName, values.Select(pair => pair.Key + "=" + pair.Value));
		}

		internal static void Read()
		{
			values.Clear();
			if (!File.Exists(FileName))
				return;
			foreach (string line in File.ReadAllLines(FileName))
			{
				string[] pair = line.Split('=');
				values[pair[0]] = int.Parse(pair[1]);
			}
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Console.WriteLine("opening " + url);
		}
	}

	public class TouchScreenKeyboard
	{
		/// <summary>
		/// The keyboard last opened, which the host types into.
		/// </summary>
		public static TouchScreenKeyboard opened;

		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text)
		{
			opened = new TouchScreenKeyboard { text = text };
			return opened;
		}
	}
}
