/*
 * The start: does the engine's part for the app, as Unity would. It builds the app's scene, fills
 * the scripts' public fields, loads it and plays its frames. Then it reads standard input a line at a
 * time: a line that names a function of Main is a tap on the button that calls it, if the app shows
 * that button, and "type TEXT" types TEXT on the on-screen keyboard and presses done. After each
 * line it plays five seconds of frames and prints the screen. Settings stay in PlayerPrefs.txt and
 * the pictures in the album's folder, both in the working directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

Scene scene = new Scene();
scene.Play(5f);
Console.Write(scene.Describe());
string line;
while ((line = Console.ReadLine()) != null)
{
	line = line.Trim();
	if (line.Length == 0)
		continue;
	Console.WriteLine("> " + line);
	scene.Send(line);
	scene.Play(5f);
	Console.Write(scene.Describe());
}
PlayerLoop.Unload();

/// <summary>
/// The app's scene: a camera that carries the app's scripts, an object for each of their fields,
/// and a second camera that shows the area between two markers.
/// </summary>
public class Scene
{
	// The objects that src/ looks up a picture or an anchor on.
	private static readonly string[] Pictures = { "dials9guide", "dials3guide", "dials9to3guide", "measLines",
		"S2MhorLine", "S2MvertLineLeft", "S2MvertLineRight", "C2MhorLine", "C2MvertLineRight", "M2FhorLine",
		"adjustMotorFront", "adjustMotorRear", "adjustMotorRepeat", "resultBackground", "dialInputSbackground",
		"dialInputMbackground" };

	// The functions whose buttons the app shows and hides itself: a tap reaches Main only while one is shown.
	private static readonly Dictionary<string, Func<Main, bool>> Buttons = new Dictionary<string, Func<Main, bool>>
	{
		{ "NumpadButtonDonePressed", m => m.checkmarkButton.activeSelf },
		{ "NumpadButtonPosNegPressed", m => !m.numpadPosNegDisabled.activeSelf },
		{ "SettingsMenuOnClick", m => m.settingsButton.activeSelf },
		{ "StartDialReadingButtonOnClick", m => m.startDialReadingButton.activeSelf || m.adjustMotorRestartDialButton.activeSelf },
		{ "StartSagScreen", m => m.sagButton.activeSelf },
		{ "StartSagInfo", m => m.sagInfoButton.activeSelf },
		{ "ReturnToReview", m => m.returnToReviewButton.activeSelf },
		{ "ShimsButtonPressed", m => m.whiteShimsButton.activeSelf || m.yellowShimsButton.activeSelf },
	};

	public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
	public readonly GameObject mainCamera = new GameObject("Main Camera");
	public readonly Main main;
	public readonly Model model;
	public readonly UIViewport viewport;

	public Scene()
	{
		mainCamera.AddComponent<Camera>();
		main = mainCamera.AddComponent<Main>();
		model = mainCamera.AddComponent<Model>();
		MonoBehaviour[] scripts = { main, model, mainCamera.AddComponent<SagCompensationSymbols>(),
			mainCamera.AddComponent<MatrixBlender>(), mainCamera.AddComponent<OffAxisProjection>(),
			mainCamera.AddComponent<SkyboxAdjuster>(), mainCamera.AddComponent<BrandConfig>() };
		foreach (MonoBehaviour script in scripts)
			Fill(script);

		// The shaft lies along x; the camera stands where the start screen wants it, facing its target.
		Place("center", 0, 0, 0);
		Place("c2mTarget", 20, 0, 0);
		Place("m2fTarget", 40, 0, 0);
		Place("f2fTarget", 60, 0, 0);
		Place("startTarget", 31.4f, 0, 0);
		mainCamera.transform.position = new Vector3(31.4f, 36, -65.1f);
		mainCamera.transform.rotation = Quaternion.LookRotation(Object("startTarget").transform.position - mainCamera.transform.position);
		// A plane's face is its +y, so it is turned up by 90 degrees to face the camera.
		Object("projectionScreen").transform.localEulerAngles = new Vector3(270, 0, 0);
		// The drawer is slid, never shown or hidden, so it stays active.
		Object("settingsDrawer").SetActive(true);

		GameObject viewportCamera = new GameObject("Viewport Camera");
		viewportCamera.AddComponent<Camera>();
		viewport = viewportCamera.AddComponent<UIViewport>();
		viewport.topLeft = Place("topLeft", 21.4f, 5, 0).transform;
		viewport.bottomRight = Place("bottomRight", 41.4f, -5, 0).transform;

		PlayerLoop.Load();
	}

	public GameObject Object(string name)
	{
		GameObject go;
		if (objects.TryGetValue(name, out go))
			return go;
		go = objects[name] = new GameObject(name);
		go.SetActive(false);
		if (Pictures.Contains(name))
		{
			go.AddComponent<UITexture>();
			go.AddComponent<UIAnchor>();
		}
		if (name == "dialskitLogo" || name == "dialskitCheckBox")
		{
			go.AddComponent<UISprite>();
			go.AddComponent<BoxCollider>();
		}
		if (name == "settingsDrawer" || name == "settingsDarkMask")
			go.AddComponent<UIWidget>();
		return go;
	}

	public UILabel Label(string name)
	{
		return Object(name).GetComponent<UILabel>();
	}

	private GameObject Place(string name, float x, float y, float z)
	{
		GameObject go = Object(name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	private void Fill(MonoBehaviour script)
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.FieldType == typeof(GameObject))
				field.SetValue(script, Object(field.Name));
			else if (field.FieldType == typeof(GameObject[]))
				field.SetValue(script, new[] { Object(field.Name + "1"), Object(field.Name + "2") });
			else if (field.FieldType == typeof(UILabel))
				field.SetValue(script, Label(field.Name) ?? Object(field.Name).AddComponent<UILabel>());
			else if (field.FieldType == typeof(Texture))
				field.SetValue(script, new Texture { name = field.Name });
		}
	}

	public void Play(float seconds)
	{
		for (float played = 0; played < seconds; played += Time.deltaTime)
			PlayerLoop.Frame();
	}

	/// <summary>
	/// A tap on the button that calls the named function of Main, if it is shown, or "type TEXT" on the keyboard.
	/// </summary>
	public void Send(string line)
	{
		Func<Main, bool> shown;
		if (line.StartsWith("type ") && TouchScreenKeyboard.opened != null)
		{
			TouchScreenKeyboard.opened.text = line.Substring(5);
			TouchScreenKeyboard.opened.done = true;
		}
		else if (Buttons.TryGetValue(line, out shown) && !shown(main))
			Console.WriteLine("not shown: " + line);
		else if (typeof(Main).GetMethod(line, Type.EmptyTypes) != null)
			mainCamera.SendMessage(line);
		else
			Console.WriteLine("no such button: " + line);
	}

	/// <summary>
	/// The active screen's id, the names of the objects shown, and each label that has text.
	/// </summary>
	public string Describe()
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine("screen: " + model.ActiveScreen.Id);
		text.AppendLine("showing: " + string.Join(", ", objects.Values.Where(o => o.activeSelf).Select(o => o.name)));
		foreach (GameObject go in objects.Values)
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && !string.IsNullOrEmpty(label.text))
				text.AppendLine(go.name + ": " + label.text);
		}
		return text.ToString();
	}
}
