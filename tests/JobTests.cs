/*
 * Drives the scene through each user job end to end with SceneTest's helpers, sending button
 * messages and playing frames, then checks what is shown, the model's screen and values, the
 * settings file and saved pictures. Most tests start with MeasureDistances, which takes a first
 * run in millimetres with the kit declined to the review, and then ReadDials, which goes round the
 * clock to the result. Each Tap plays five seconds of frames, so animations and delayed panels
 * have settled before the next assertion.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, through the example's scene.
/// </summary>
public class JobTests : SceneTest
{
	/// <summary>
	/// X of the closed settings drawer: 1280/720 ≈ 1.7778, plus 0.25 is 2.0278, negated to -2.0278,
	/// compared to three decimals.
	/// </summary>
	private static readonly float DrawerOut = -(1280f / 720f + 0.25f);

	[Fact]
	public void StartShowsTheStartScreen()
	{
		// The base constructor already played 0.1 s, so the button is still hidden at 0.5 s in
		// total and shown by 2.0 s.
		scene.Play(0.4f);
		Assert.False(Shown("settingsButton"));
		scene.Play(1.5f);
		Assert.True(Shown("settingsButton"));
		Assert.Equal(DisplayScreenId.Start, model.ActiveScreen.Id);
		Assert.All(new[] { "S2MLabel", "C2MLabel", "M2FLabel", "F2FLabel" }, label => Assert.Equal("?", Text(label)));
		Assert.Equal("version 1.1.0", Text("versionLabel"));
		// The constructor set the timeout to 0, so this shows that the scene itself asked for the
		// screen never to sleep.
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Equal(DrawerOut, scene.Object("settingsDrawer").transform.position.x, 3);
	}

	[Fact]
	public void FirstRunAsksForTheUnitAndTheDialsKit()
	{
		scene.Play(1f);
		// On a first run the unit and dials kit questions open together behind the dark mask, with
		// the kit info on its first page.
		Assert.True(Shown("settingsDarkMask") && Shown("settingsPanel") && Shown("dialsKitSettingsPanel"));
		Assert.True(Shown("dialsKitInfoPanel") && Shown("dialsKitInfoPageOne") && !Shown("dialsKitInfoPageTwo"));

		// Send plays no frames, so the two Play calls time the panel: 0.3 s after the pick the
		// checkmark shows and the panel is open, and 0.2 s later it has closed.
		scene.Send("LengthUnitINCHFirstTime");
		scene.Play(0.3f);
		Assert.True(Shown("inchCheckmarkFirstTime") && Shown("settingsPanel"));
		scene.Play(0.2f);
		Assert.False(Shown("settingsPanel"));
		// The inch choice, code 2, and the cleared first-time flag are written at once, before the
		// kit question is answered.
		string saved = File.ReadAllText("PlayerPrefs.txt");
		Assert.Contains("key_length_unit=2", saved);
		Assert.Contains("key_first_time=0", saved);

		Tap("DialsKitInfoPanelRightButton");
		Assert.True(Shown("dialsKitInfoPageTwo") && !Shown("dialsKitInfoPageOne"));
		Tap("DialsKitInfoPanelLeftButton");
		Assert.True(Shown("dialsKitInfoPageOne") && !Shown("dialsKitInfoPageTwo"));
		Tap("DialsKitInfoPanelCloseButton");
		Assert.False(Shown("dialsKitInfoPanel"));

		// Opening a link writes to the console, so output is captured while both link buttons are
		// sent and restored in finally, so a failing Send cannot leave it redirected.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			scene.Send("DialsKitInfoButtonClicked");
			scene.Send("ReadMoreDialsKitInfo");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("opening http://www.dialguide.example", output.ToString());
		Assert.Contains("opening http://www.vendor.example/products/kit/", output.ToString());

		// The mask outlives the unit panel until the kit choice; taking the kit turns automatic
		// sag on.
		Assert.True(Shown("settingsDarkMask"));
		Tap("DialsKitTrueButtonPressed");
		Assert.False(Shown("dialsKitSettingsPanel") || Shown("settingsDarkMask"));
		Assert.True(model.AutoSag);
	}

	[Fact]
	public void DistancesAreEnteredScreenByScreen()
	{
		Tap("LengthUnitMMFirstTime", "DialsKitFalseButtonPressed", "StartMeasurementOnClick");
		Assert.Equal(DisplayScreenId.S2M, model.ActiveScreen.Id);
		// After five seconds of frames the camera is within 0.5 units of the S2M screen's
		// position, and its projection matches that position's off-axis matrix in the two scale
		// terms.
		Assert.True((scene.mainCamera.transform.position - model.distanceS2MScreen.CameraPosition).magnitude < 0.5f);
		Matrix4x4 offAxis = scene.mainCamera.GetComponent<OffAxisProjection>().GetCameraProjectionMatrix(model.distanceS2MScreen.CameraPosition);
		Matrix4x4 projection = scene.mainCamera.GetComponent<Camera>().projectionMatrix;
		Assert.Equal(offAxis[0, 0], projection[0, 0], 4);
		Assert.Equal(offAxis[1, 1], projection[1, 1], 4);
		Assert.True(Shown("numberDisplay") && Shown("S2MArrow"));

		// A lone 8 is below what OK needs, so it stays hidden until 800.
		Keys("8");
		Assert.False(Shown("checkmarkButton"));
		Keys("00");
		Assert.Equal("800 mm", Text("numberDisplayLabel"));
		Assert.True(Shown("checkmarkButton"));
		Tap("NumpadButtonDonePressed");
		Assert.Equal(DisplayScreenId.C2M, model.ActiveScreen.Id);
		// For an S2M of 800 the C2M screen opens with 400 offered, and Done accepts it untyped.
		Assert.Equal("400 mm", Text("numberDisplayLabel"));
		Tap("NumpadButtonDonePressed");
		Assert.Equal(DisplayScreenId.M2F, model.ActiveScreen.Id);
		Enter("200");
		Enter("400");
		Assert.Equal(DisplayScreenId.MachineName, model.ActiveScreen.Id);
		// The machine name follows the word type in the message; naming the machine leads to the
		// review.
		Tap("type Pump");

		Assert.Equal(DisplayScreenId.Review, model.ActiveScreen.Id);
		Assert.Equal("Pump", model.MachineName);
		Assert.Equal(new[] { "800", "400", "200", "400" }, new[] { Text("S2MLabel"), Text("C2MLabel"), Text("M2FLabel"), Text("F2FLabel") });
	}

	[Fact]
	public void SagIsEnteredAfterItsGuide()
	{
		MeasureDistances();
		Assert.True(Shown("sagButton") && !Shown("sagCompensationIcons1"));
		Tap("StartSagScreen");
		Assert.Equal(DisplayScreenId.SagInfo, model.ActiveScreen.Id);
		Assert.True(Shown("sagGuide"));
		// On the sag guide the numpad's One key moves on to the sag input.
		Tap("NumpadButtonOnePressed");
		Assert.Equal(DisplayScreenId.SagS, model.ActiveScreen.Id);
		Enter("0.02");
		Assert.Equal(DisplayScreenId.SagM, model.ActiveScreen.Id);
		Assert.Equal(0.02, model.sagSInputScreen.DistanceMm);
		Assert.True(Shown("sagCompensationIcons1") && Shown("sagCompensationIcons2"));

		// Reopening the guide from the M sag input returns to M, not to S.
		Tap("StartSagInfo");
		Assert.Equal(DisplayScreenId.SagInfo, model.ActiveScreen.Id);
		Tap("NumpadButtonOnePressed");
		Assert.Equal(DisplayScreenId.SagM, model.ActiveScreen.Id);

		// Turning automatic sag on returns to the review, hides the sag button and resets the
		// typed S sag to 0.
		Tap("SettingsMenuOnClick", "AutoSagCheckboxClicked", "CloseSettings");
		Assert.Equal(DisplayScreenId.Review, model.ActiveScreen.Id);
		Assert.False(Shown("sagButton"));
		Assert.True(Shown("sagCompensationIcons1"));
		Assert.Equal(0, model.sagSInputScreen.DistanceMm);
	}

	[Fact]
	public void DialReadingsFollowTheShaftRoundTheClock()
	{
		MeasureDistances();
		// Reading starts at 9 o'clock, clock position -90; Unity reports Euler angles in 0 to 360,
		// so the shaft's -90 reads 270.
		Tap("StartDialReadingButtonOnClick");
		Assert.Equal(DisplayScreenId.Dials9oclock, model.ActiveScreen.Id);
		Assert.Equal(-90, model.ClockPosition);
		Assert.Equal(270f, scene.Object("rotatingShaft").transform.localEulerAngles.x, 0);
		Assert.True(Shown("dials9guide"));
		Tap("NumpadButtonDonePressed");
		Assert.Equal(DisplayScreenId.Dials9to3oclock, model.ActiveScreen.Id);
		Assert.Equal(90f, scene.Object("rotatingShaft").transform.localEulerAngles.x, 0);
		Tap("NumpadButtonDonePressed");
		Assert.Equal(DisplayScreenId.Dials3oclock, model.ActiveScreen.Id);
		Tap("NumpadButtonDonePressed");
		// The horizontal readings, S then M, come after 3 o'clock; the shaft then goes to 12
		// o'clock, position 0, for the vertical ones.
		Assert.Equal(DisplayScreenId.DialsInputSHorizontal, model.ActiveScreen.Id);
		Enter("0.2");
		Assert.Equal(DisplayScreenId.DialsInputMHorizontal, model.ActiveScreen.Id);
		Enter("0.1");
		Assert.Equal(DisplayScreenId.Dials12oclock, model.ActiveScreen.Id);
		Assert.Equal(0, model.ClockPosition);
		Tap("NumpadButtonDonePressed");
		Assert.Equal(DisplayScreenId.DialsInputSVertical, model.ActiveScreen.Id);
		Enter("0");
		Assert.Equal(DisplayScreenId.DialsInputMVertical, model.ActiveScreen.Id);
		Enter("0.05");
		Assert.Equal(DisplayScreenId.Result, model.ActiveScreen.Id);
		Assert.Equal(new[] { 0.2, 0.1, 0, 0.05 }, new[] { model.dialsInputSHorizontalScreen.DistanceMm,
			model.dialsInputMHorizontalScreen.DistanceMm, model.dialsInputSVerticalScreen.DistanceMm, model.dialsInputMVerticalScreen.DistanceMm });
	}

	[Fact]
	public void ResultShowsTheErrorsInColour()
	{
		MeasureDistances();
		ReadDials("0.2", "1", "0", "0.08");

		Assert.True(Shown("resultPanel"));
		// Vertical errors are in tolerance and shown green with a checkmark; the horizontal angle
		// is yellow and the offset red, with no checkmark.
		Assert.True(Shown("angleVerticalGreen") && Shown("angleVerticalGreenPositive") && Shown("offsetVerticalGreen") && Shown("verticalCheckmark"));
		Assert.True(Shown("angleHorizontalYellow") && Shown("angleHorizontalWhitePositive"));
		Assert.True(Shown("offsetHorizontalRed") && Shown("offsetHorizontalWhitePositive") && !Shown("horizontalCheckmark"));
		Assert.True(Shown("yellowShimsButton") && !Shown("whiteShimsButton"));
		Assert.Equal("0.01", Text("angleVerticalLabel"));
		Assert.Equal("0.04", Text("offsetVerticalLabel"));
		Assert.Equal("0.15", Text("angleHorizontalLabel"));
		Assert.Equal("0.40", Text("offsetHorizontalLabel"));
		Assert.Equal("0.10", Text("frontVerticalLabel"));
		Assert.Equal("0.14", Text("rearVerticalLabel"));
		Assert.Equal("1.30", Text("frontHorizontalLabel"));
		Assert.Equal("1.90", Text("rearHorizontalLabel"));
		// In millimetres angles are given per 100; in inches the division reads /" instead.
		Assert.Equal("/100", Text("verticalAngleDivision"));
	}

	[Fact]
	public void AutosaveSavesTheResultAsAPicture()
	{
		MeasureDistances();
		ReadDials("0.2", "0.1", "0", "0.05");
		// The picture is named by day, machine name and a counter from 1, in the album folder that
		// the base constructor empties.
		string name = DateTime.Now.ToString("yyyyMMdd") + "_Pump_1.png";
		Assert.Equal(name, Text("filenameLabel"));
		Assert.True(File.Exists(Path.Combine("Evnelio", name)));

		// Autosave is turned off, then the shims, adjust-motor and repeat screens lead back to the
		// review.
		Tap("SettingsMenuOnClick", "AutosaveClicked", "CloseSettings", "ShimsButtonPressed", "AdjustMotorButton", "NumpadButtonDonePressed", "ReturnToReview");
		ReadDials("0.2", "0.1", "0", "0.05");
		// With autosave off the second result has no name and writes no file.
		Assert.Null(Text("filenameLabel"));
		Assert.Single(Directory.GetFiles("Evnelio"));
	}

	[Fact]
	public void ShimsShowTheAmountsAtTheFeet()
	{
		MeasureDistances();
		ReadDials("0.2", "1", "0", "0.08");
		Tap("ShimsButtonPressed");
		Assert.Equal(DisplayScreenId.Shims, model.ActiveScreen.Id);
		Assert.True(Shown("shimsPanel") && !Shown("resultPanel"));
		// From readings 0.2, 1, 0 and 0.08 the front foot needs 0.10 and the rear 0.15, both small
		// removals, counted as aligned.
		Assert.Equal("0.10", Text("shimsFrontLabel"));
		Assert.Equal("0.15", Text("shimsRearLabel"));
		Assert.True(Shown("shimsArrowFrontRemoveSmall") && Shown("shimsArrowRearRemoveSmall") && Shown("shimsCheckmarkCenter"));

		// A vertical angle of 0.09 is past its tolerance, though within the offset's.
		ShowResult(100, 100, 100, 100, 0, 0, 0.05, 0.04);
		Tap("ShimsButtonPressed");
		Assert.True(Shown("shimsArrowFrontRemove") && !Shown("shimsCheckmarkCenter"));
	}

	[Fact]
	public void AdjustMotorLeadsToANewMeasurement()
	{
		MeasureDistances();
		ReadDials("0.2", "1", "0", "0.08");
		// Adjust motor checks at 12 to 3 o'clock, position 90, then Done offers a repeat.
		Tap("ShimsButtonPressed", "AdjustMotorButton");
		Assert.Equal(DisplayScreenId.Dials12to3oclock, model.ActiveScreen.Id);
		Assert.Equal(90, model.ClockPosition);
		Tap("NumpadButtonDonePressed");
		Assert.Equal(DisplayScreenId.AdjustMotorRepeat, model.ActiveScreen.Id);
		Assert.True(Shown("adjustMotorRepeat") && Shown("returnToReviewButton"));

		// The review resets the clock and clears the dial readings, numbers to 0 and text to null,
		// but keeps the distances.
		Tap("ReturnToReview");
		Assert.Equal(DisplayScreenId.Review, model.ActiveScreen.Id);
		Assert.Equal(0, model.ClockPosition);
		Assert.Equal(0, model.dialsInputMHorizontalScreen.DistanceMm);
		Assert.Null(model.dialsInputSVerticalScreen.DistanceString);
		Assert.Equal(800, model.distanceS2MScreen.DistanceMm);
		Tap("StartDialReadingButtonOnClick");
		Assert.Equal(DisplayScreenId.Dials9oclock, model.ActiveScreen.Id);
	}

	[Fact]
	public void SettingsDrawerChangesAndSavesTheSettings()
	{
		MeasureDistances();
		Tap("SettingsMenuOnClick");
		// The open drawer sits at 970 × 0.002778 × 0.5 ≈ 1.3473.
		Assert.Equal(970 * 0.002778f * 0.5f, scene.Object("settingsDrawer").transform.position.x, 3);
		Assert.True(Shown("settingsDarkMask") && !Shown("settingsButton") && Shown("mmCheckmark"));

		Tap("LengthUnitINCH");
		// 800 / 25.4 = 31.496 inches, shown as 31.50; the stored value stays 800 mm.
		Assert.Equal("31.50", Text("S2MLabel"));
		Assert.Equal(800, model.distanceS2MScreen.DistanceMm);
		Assert.True(Shown("inchCheckmark") && !Shown("mmCheckmark"));
		Tap("AutosaveClicked");
		Assert.False(model.Autosave || Shown("autosaveCheckMark"));
		Tap("AutosaveInfo");
		Assert.True(Shown("autosaveInfoMessage"));
		Tap("AutosaveInfo");
		Assert.False(Shown("autosaveInfoMessage"));

		// Closing slides the drawer out and writes the settings, with the sag and cross-dials
		// codes both 2 after the declined kit.
		Tap("CloseSettings");
		Assert.Equal(DrawerOut, scene.Object("settingsDrawer").transform.position.x, 3);
		Assert.False(Shown("settingsDarkMask"));
		Assert.True(Shown("settingsButton"));
		string saved = File.ReadAllText("PlayerPrefs.txt");
		Assert.Contains("key_length_unit=2", saved);
		Assert.Contains("key_autosave=0", saved);
		Assert.Contains("key_autosag=2", saved);
		Assert.Contains("key_crossdials=2", saved);
	}

	[Fact]
	public void CrossDialsModeMovesTheDialsAndSwapsThePictures()
	{
		Tap("LengthUnitMMFirstTime", "DialsKitTrueButtonPressed", "SettingsMenuOnClick", "modeCrossDials");
		Assert.True(model.crossDials && !model.AutoSag);
		// Cross dials moves the M bar to 0.7, swaps in cross textures and disables the kit
		// checkbox's collider so it cannot be tapped.
		Assert.Equal(0.7f, scene.Object("mBar").transform.position.x, 4);
		Assert.Equal("CDpopupM0S0", scene.Object("dials9guide").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal("measLinesTextureCross", scene.Object("measLines").GetComponent<UITexture>().mainTexture.name);
		Assert.False(scene.Object("dialskitCheckBox").GetComponent<BoxCollider>().enabled);
		Assert.True(Shown("crossDialsCheckmark") && !Shown("normalDialsCheckmark"));

		Tap("modeNormalDials");
		Assert.False(model.crossDials);
		Assert.Equal(0f, scene.Object("mBar").transform.position.x, 4);
		Assert.Equal("popupM0S0", scene.Object("dials9guide").GetComponent<UITexture>().mainTexture.name);
		Assert.True(scene.Object("dialskitCheckBox").GetComponent<BoxCollider>().enabled);
		Assert.True(Shown("normalDialsCheckmark"));
	}

	[Fact]
	public void RestartReadsBackTheSettings()
	{
		Tap("LengthUnitINCHFirstTime", "CrossDialsTrueButtonPressed", "SettingsMenuOnClick", "AutosaveClicked", "CloseSettings");
		Restart();
		Assert.Equal(LengthUnit.IMPERIAL, model.DisplayLenghtUnit);
		// The first-run flag was saved as cleared, so no first-run panel or mask returns after the
		// restart.
		Assert.False(model.Autosave || model.AutoSag || model.FirstTimeAppIsRunning);
		Assert.True(model.crossDials);
		Assert.Equal(0.7f, scene.Object("mBar").transform.position.x, 4);
		Assert.False(Shown("settingsPanel") || Shown("dialsKitSettingsPanel") || Shown("settingsDarkMask"));

		Tap("SettingsMenuOnClick", "modeNormalDials", "AutoSagCheckboxClicked", "CloseSettings");
		Restart();
		Assert.True(model.AutoSag && !model.crossDials);
		Assert.True(Shown("sagCompensationIcons1"));
	}

	[Fact]
	public void ScenePartsPaintTheBackgroundAndKeepTheOtherBrandHidden()
	{
		// The camera clears to grey 209 in each channel, and before any kit choice the sag icons
		// are hidden.
		Assert.Equal(new Color(209 / 255f, 209 / 255f, 209 / 255f), scene.mainCamera.GetComponent<Camera>().backgroundColor);
		Assert.False(Shown("zalvelorLogos1") || Shown("zalvelorLogos2"));
		Assert.False(Shown("sagCompensationIcons1"));
	}

	[Fact]
	public void UIViewportFitsTheAreaBetweenItsMarkers()
	{
		// The UI viewport is horizontally centred and its orthographic size follows its height
		// times fullSize.
		Camera viewport = scene.viewport.GetComponent<Camera>();
		Assert.InRange(viewport.rect.x + viewport.rect.width / 2, 0.45f, 0.55f);
		Assert.InRange(viewport.rect.width, 0.1f, 0.9f);
		Assert.InRange(viewport.rect.height, 0.1f, 0.9f);
		Assert.Equal(viewport.rect.height * scene.viewport.fullSize, viewport.orthographicSize);
	}

	[Fact]
	public void OffAxisProjectionPassesThroughTheScreenCorners()
	{
		OffAxisProjection projection = scene.mainCamera.GetComponent<OffAxisProjection>();
		// The -1 in row 3, column 2 is the perspective divide of a standard projection matrix.
		projection.SetCameraProjectionMatrix();
		Matrix4x4 matrix = scene.mainCamera.GetComponent<Camera>().projectionMatrix;
		Assert.Equal(7.32375f, matrix[0, 0], 3);
		Assert.Equal(-3.5325f, matrix[0, 2], 3);
		Assert.Equal(13.02f, matrix[1, 1], 3);
		Assert.Equal(-7.2f, matrix[1, 2], 3);
		Assert.Equal(-1f, matrix[3, 2]);

		// Without a projection screen the method returns an all-zero matrix.
		projection.projectionScreen = null;
		Assert.Equal(new Matrix4x4(), projection.GetCameraProjectionMatrix());
	}

	[Fact]
	public void TweenOffsetTweensAnAnchorsOffset()
	{
		GameObject anchor = scene.Object("dials9guide");
		anchor.SetActive(true);
		TweenOffset.Begin(anchor, 1f, new Vector2(2, 4));
		// Halfway through the 1 s tween x is 1, midway to 2; afterwards the offset equals the
		// target exactly.
		scene.Play(0.5f);
		Assert.Equal(1f, anchor.GetComponent<UIAnchor>().relativeOffset.x, 1);
		scene.Play(1f);
		Assert.Equal(new Vector2(2, 4), anchor.GetComponent<UIAnchor>().relativeOffset);

		// A zero duration applies the target at once, without frames.
		TweenOffset.Begin(anchor, 0f, new Vector2(5, 6));
		Assert.Equal(new Vector2(5, 6), anchor.GetComponent<UIAnchor>().relativeOffset);
	}
}
