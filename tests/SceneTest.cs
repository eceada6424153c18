using System.IO;
using UnityEngine;
using Xunit;

// The engine's stand-in keeps its state in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the example's scene, freshly built, with no settings file, and drives it
/// as a person would.
/// </summary>
public abstract class SceneTest
{
	private static readonly string[] Digits = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };

	protected Scene scene;

	protected SceneTest()
	{
		PlayerLoop.Unload();
		File.Delete("PlayerPrefs.txt");
		if (Directory.Exists(Model.ALBUM_NAME))
			Directory.Delete(Model.ALBUM_NAME, true);
		Screen.sleepTimeout = 0;
		scene = new Scene();
		scene.Play(0.1f);
	}

	protected Model model
	{
		get { return scene.model; }
	}

	protected void Restart()
	{
		PlayerLoop.Unload();
		scene = new Scene();
		scene.Play(5f);
	}

	/// <summary>
	/// Each tap is followed by five seconds of frames.
	/// </summary>
	protected void Tap(params string[] buttons)
	{
		foreach (string button in buttons)
		{
			scene.Send(button);
			scene.Play(5f);
		}
	}

	/// <summary>
	/// Keys on the keypad: digits, '.', '-' for +/-, 'C' and '<' for backspace.
	/// </summary>
	protected void Keys(string keys)
	{
		foreach (char key in keys)
		{
			string name = key == '.' ? "Point" : key == '-' ? "PosNeg" : key == 'C' ? "C" : key == '<' ? "Back" : Digits[key - '0'];
			scene.Send("NumpadButton" + name + "Pressed");
			scene.Play(0.1f);
		}
	}

	protected void Enter(string value)
	{
		Keys(value);
		Tap("NumpadButtonDonePressed");
	}

	protected bool Shown(string name)
	{
		return scene.Object(name).activeSelf;
	}

	protected string Text(string name)
	{
		return scene.Label(name).text;
	}

	/// <summary>
	/// The first run in millimetres with the plain dials kit, then S2M 800, C2M as offered (400),
	/// M2F 200, F2F 400 and the machine "Pump", to the review.
	/// </summary>
	protected void MeasureDistances()
	{
		Tap("LengthUnitMMFirstTime", "DialsKitFalseButtonPressed", "StartMeasurementOnClick");
		Enter("800");
		Tap("NumpadButtonDonePressed");
		Enter("200");
		Enter("400");
		Tap("type Pump");
	}

	/// <summary>
	/// From the review round the clock to the result.
	/// </summary>
	protected void ReadDials(string sHorizontal, string mHorizontal, string sVertical, string mVertical)
	{
		Tap("StartDialReadingButtonOnClick", "NumpadButtonDonePressed", "NumpadButtonDonePressed", "NumpadButtonDonePressed");
		Enter(sHorizontal);
		Enter(mHorizontal);
		Tap("NumpadButtonDonePressed");
		Enter(sVertical);
		Enter(mVertical);
	}

	/// <summary>
	/// Puts the values straight into the screens, then shows the result.
	/// </summary>
	protected void ShowResult(double s2m, double c2m, double m2f, double f2f, double sHorizontal, double mHorizontal, double sVertical, double mVertical)
	{
		model.distanceS2MScreen.DistanceMm = s2m;
		model.distanceC2MScreen.DistanceMm = c2m;
		model.distanceM2FScreen.DistanceMm = m2f;
		model.distanceF2FScreen.DistanceMm = f2f;
		model.dialsInputSHorizontalScreen.DistanceMm = sHorizontal;
		model.dialsInputMHorizontalScreen.DistanceMm = mHorizontal;
		model.dialsInputSVerticalScreen.DistanceMm = sVertical;
		model.dialsInputMVerticalScreen.DistanceMm = mVertical;
		model.ActiveScreen = model.resultScreen;
		scene.Play(0.1f);
	}
}
