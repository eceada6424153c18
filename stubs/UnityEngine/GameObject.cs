/*
 * Stand-in for Unity's objects and scripts: GameObject, Component, Behaviour, MonoBehaviour,
 * Transform, BoxCollider and the script attributes. Unity can't be had here, so these hold only
 * what the app's scripts call. Nothing has a parent, so local and world values are the same.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public readonly Transform transform = new Transform();
		private readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			PlayerLoop.objects.Add(this);
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		/// <summary>
		/// The first component of that type or a subtype, or null.
		/// </summary>
		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}

		/// <summary>
		/// A script added to a loaded scene gets its Awake at once, as in Unity.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			MonoBehaviour script = component as MonoBehaviour;
			if (script != null)
				PlayerLoop.Add(script);
			return component;
		}

		/// <summary>
		/// Calls the method of that name on every script of this object, as an NGUI button does.
		/// </summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
				received |= PlayerLoop.Call(component, methodName);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		/// <summary>
		/// The object's Camera, as Unity 4 scripts read it.
		/// </summary>
		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			PlayerLoop.StartCoroutine(routine);
		}
	}

	public class BoxCollider : Component
	{
		public bool enabled = true;
	}

	public class Transform
	{
		public Vector3 position;
		public Quaternion rotation = new Quaternion(N.Quaternion.Identity);
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 localPosition
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// Degrees from 0 to 360, turned about z, then x, then y, as Unity turns them.
		/// </summary>
		public Vector3 localEulerAngles
		{
			get
			{
				N.Matrix4x4 m = N.Matrix4x4.CreateFromQuaternion(rotation.value);
				return new Vector3(Degrees(MathF.Asin(Math.Clamp(-m.M32, -1f, 1f))), Degrees(MathF.Atan2(m.M31, m.M33)), Degrees(MathF.Atan2(m.M12, m.M22)));
			}
			set
			{
				float radians = MathF.PI / 180f;
				rotation = new Quaternion(N.Quaternion.CreateFromYawPitchRoll(value.y * radians, value.x * radians, value.z * radians));
			}
		}

		private static float Degrees(float radians)
		{
			float degrees = radians * 180f / MathF.PI;
			return degrees < 0 ? degrees + 360f : degrees;
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.From(localScale.value * point.value);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.value), angle * MathF.PI / 180f));
			position = point + turn * (position - point);
			rotation = new Quaternion(turn.value * rotation.value);
		}
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	public class ExecuteInEditMode : Attribute { }
}
