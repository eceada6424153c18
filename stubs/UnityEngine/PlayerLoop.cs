/*
 * Stand-in for Unity's player loop, the one class that the host calls: Load runs Awake on every
 * script in the order they were added, Frame runs one frame (Start before a script's first Update,
 * then Update, the coroutines and LateUpdate, with Time advanced by a fixed deltaTime), and Unload
 * forgets the scene so that a new one can be built. Scripts run while enabled on an active object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static bool loaded;
		private static int frame;

		private class Routine
		{
			public IEnumerator enumerator;
			public int frame;
			public float resumeAt;
		}

		/// <summary>
		/// Loads the scene built so far, with the settings that the device has saved.
		/// </summary>
		public static void Load()
		{
			PlayerPrefs.Read();
			loaded = true;
			foreach (MonoBehaviour script in scripts.ToArray())
				Call(script, "Awake");
		}

		public static void Frame()
		{
			foreach (MonoBehaviour script in scripts.ToArray())
			{
				if (Runs(script) && !script.started)
				{
					script.started = true;
					Call(script, "Start");
				}
			}
			foreach (MonoBehaviour script in scripts.ToArray())
			{
				if (Runs(script))
					Call(script, "Update");
			}
			foreach (Routine routine in routines.ToArray())
			{
				if (frame > routine.frame && Time.time >= routine.resumeAt)
					Step(routine);
			}
			foreach (MonoBehaviour script in scripts.ToArray())
			{
				if (Runs(script))
					Call(script, "LateUpdate");
			}
			frame++;
			Time.time += Time.deltaTime;
		}

		public static void Unload()
		{
			objects.Clear();
			scripts.Clear();
			routines.Clear();
			loaded = false;
			frame = 0;
			Time.time = 0;
		}

		internal static void Add(MonoBehaviour script)
		{
			scripts.Add(script);
			if (loaded)
				Call(script, "Awake");
		}

		/// <summary>
		/// Runs the routine to its first yield, as Unity does.
		/// </summary>
		internal static void StartCoroutine(IEnumerator enumerator)
		{
			Routine routine = new Routine { enumerator = enumerator };
			routines.Add(routine);
			Step(routine);
		}

		private static void Step(Routine routine)
		{
			if (!routine.enumerator.MoveNext())
			{
				routines.Remove(routine);
				return;
			}
			routine.frame = frame;
			WaitForSeconds wait = routine.enumerator.Current as WaitForSeconds;
			routine.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
		}

		private static bool Runs(MonoBehaviour script)
		{
			return script.enabled && script.gameObject.activeSelf;
		}

		/// <summary>
		/// Calls a method without parameters by name, private ones and a base class's included, and
		/// tells whether the target has one.
		/// </summary>
		internal static bool Call(object target, string methodName)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
					return true;
				}
			}
			return false;
		}
	}

	public static class Time
	{
		public static float deltaTime
		{
			get { return 1f / 60f; }
		}

		internal static float time;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
