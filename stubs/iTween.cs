/*
 * Stand-in for iTween, the tweening library: Hash pairs names with values, and MoveTo adds to the
 * object a tween that moves its position to the x given (and y and z where given) over "time"
 * seconds. easeOutQuint, the one curve that the app asks for, is the one curve here.
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutQuint
	}

	private Vector3 from;
	private Vector3 to;
	private float time;
	private float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>
	/// A new move replaces the object's move still running.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = new Vector3(Get(args, "x", tween.from.x), Get(args, "y", tween.from.y), Get(args, "z", tween.from.z));
		tween.time = Get(args, "time", 1f);
		tween.elapsed = 0f;
		tween.enabled = true;
	}

	private static float Get(Hashtable args, string name, float otherwise)
	{
		return args.ContainsKey(name) ? Convert.ToSingle(args[name]) : otherwise;
	}

	void Update()
	{
		elapsed = Math.Min(elapsed + Time.deltaTime, time);
		float t = time > 0f ? elapsed / time : 1f;
		transform.position = Vector3.Lerp(from, to, 1f - MathF.Pow(1f - t, 5));
		if (elapsed >= time)
			enabled = false;
	}
}
