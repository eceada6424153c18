/*
 * Checks the rules beneath the jobs: the automatic sag table and alignment formulas directly on
 * CalculationInput and CalculationResult, then keypad editing, tolerance colours, unit formatting,
 * shim rounding and saved codes through the scene, often setting model values or the active screen
 * directly instead of navigating.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
	/// <summary>
	/// Under 50 there is no sag, a negative S2M still gives one, and from 220 upward it stays at
	/// 0.085.
	/// </summary>
	[Theory]
	[InlineData(49.9, 0)]
	[InlineData(50, 0.005)]
	[InlineData(65, 0.00625)]
	[InlineData(70, 0.0075)]
	[InlineData(-150, 0.035)]
	[InlineData(187, 0.0545)]
	[InlineData(219, 0.084)]
	[InlineData(220, 0.085)]
	[InlineData(1000, 0.085)]
	public void AutoSagFollowsTheTable(double s2m, double sag)
	{
		CalculationInput input = new CalculationInput();
		input.S2M = s2m;
		Assert.Equal(sag, input.AutoSagValue(), 9);
	}

	[Fact]
	public void AlignmentFormulas()
	{
		// One input with every value set checks all eight outputs to nine decimals; an S2M of 0
		// then yields exactly 0 for FrontVertical.
		CalculationInput input = new CalculationInput();
		input.S2M = 100;
		input.C2M = 40;
		input.M2F = 200;
		input.F2F = 300;
		input.SagS = 0.01;
		input.SagM = 0.02;
		input.SHorizontal = 0.1;
		input.MHorizontal = 0.3;
		input.SVertical = 0.21;
		input.MVertical = 0.12;
		CalculationResult result = new CalculationResult(input);
		Assert.Equal(0.3, result.VerticalAngleError, 9);
		Assert.Equal(0.4, result.HorizontalAngleError, 9);
		Assert.Equal(-0.02, result.VerticalOffsetError, 9);
		Assert.Equal(0.14, result.HorizontalOffsetError, 9);
		Assert.Equal(0.7, result.FrontVertical, 9);
		Assert.Equal(1.6, result.RearVertical, 9);
		Assert.Equal(1.1, result.FrontHorizontal, 9);
		Assert.Equal(2.3, result.RearHorizontal, 9);

		input.S2M = 0;
		Assert.Equal(0, new CalculationResult(input).FrontVertical);
	}

	// With C2M equal to S2M the vertical offset is the negated S reading, exactly.
	[Theory]
	[InlineData(-0.05, "offsetVerticalGreen", "offsetVerticalGreenPositive")]
	[InlineData(-0.1, "offsetVerticalYellow", "offsetVerticalWhitePositive")]
	[InlineData(-0.2, "offsetVerticalYellow", "offsetVerticalWhitePositive")]
	[InlineData(-0.21, "offsetVerticalRed", "offsetVerticalWhitePositive")]
	[InlineData(0.1, "offsetVerticalGreen", "offsetVerticalGreenNegative")]
	[InlineData(0.2, "offsetVerticalYellow", "offsetVerticalWhiteNegative")]
	[InlineData(0.21, "offsetVerticalRed", "offsetVerticalWhiteNegative")]
	public void ToleranceBands(double sVertical, string colour, string icon)
	{
		// The checkmark and white shims button go with green only.
		Tap("LengthUnitMMFirstTime");
		ShowResult(100, 100, 100, 100, 0, 0, sVertical, -sVertical);
		Assert.True(Shown(colour) && Shown(icon));
		Assert.Equal(colour == "offsetVerticalGreen", Shown("verticalCheckmark"));
		Assert.Equal(colour == "offsetVerticalGreen", Shown("whiteShimsButton"));
	}

	/// <summary>
	/// A leading zero drops, a second point is ignored, +/- puts the sign in front, C clears the
	/// text to null while the number keeps -5, and digits stop at six decimals or four integers.
	/// </summary>
	[Theory]
	[InlineData("07", "7", 7)]
	[InlineData("-07", "-7", -7)]
	[InlineData("1.2.3", "1.23", 1.23)]
	[InlineData(".", "0.", 0)]
	[InlineData("-.5", "-0.5", -0.5)]
	[InlineData("-", "-", 0)]
	[InlineData("5-", "-5", -5)]
	[InlineData("5-C", null, -5)]
	[InlineData("12<", "1", 1)]
	[InlineData("1.23456789", "1.234567", 1.234567)]
	[InlineData("99999", "9999", 9999)]
	public void KeypadEdits(string keys, string text, double mm)
	{
		Tap("LengthUnitMMFirstTime");
		// Setting the active screen directly lets the keys edit this input without navigating.
		model.ActiveScreen = model.dialsInputSHorizontalScreen;
		Keys(keys);
		Assert.Equal(text, model.dialsInputSHorizontalScreen.DistanceString);
		Assert.Equal(mm, model.dialsInputSHorizontalScreen.DistanceMm, 9);
	}

	[Theory]
	[InlineData(null, "9", false)]
	[InlineData(null, "10", true)]
	[InlineData(null, "10C", false)]
	[InlineData("800", "-", false)]
	public void OkIsOfferedForAValueInRange(string s2m, string keys, bool offered)
	{
		Tap("LengthUnitMMFirstTime", "StartMeasurementOnClick");
		// +/- is covered on S2M, so a lone "-" is typed on C2M.
		if (s2m != null)
			Enter(s2m);
		Keys(keys);
		Assert.Equal(offered, Shown("checkmarkButton"));
	}

	[Fact]
	public void UnitDisplay()
	{
		// In inches 254 mm shows as 10, 0.0508 mm offset as 2 mils, and an angle of 0.83 as 8.3.
		Tap("LengthUnitINCHFirstTime");
		Assert.Equal("10", model.formatDistance(254));
		Assert.Equal("11.81", model.formatDistance(300));
		Assert.Equal("2", model.formatOffset(0.0508));
		Assert.Equal("8.3", model.formatAngle(0.83));
		Assert.Equal("/\"", model.AngleDivisionString);
		Assert.Equal(4, model.getRoundedShimsNumber(0.1));

		model.ActiveScreen = model.dialsInputSHorizontalScreen;
		Keys("5");
		// Typing 5 stores 5 mils, 5 × 0.0254 = 0.127 mm.
		Assert.Equal(0.127, model.dialsInputSHorizontalScreen.DistanceMm, 9);
		Assert.Equal("5 mils", Text("numberDisplayLabel"));

		Tap("LengthUnitMM");
		Assert.Equal("0.13 mm", Text("numberDisplayLabel"));
		Assert.Equal("0.83", model.formatAngle(0.83));
		Assert.Equal("13", model.formatDistance(12.5001));

		// A locale that writes a decimal comma changes neither the keypad's point nor the values.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Restored in finally so later tests keep the original culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			// The unit switch redraws the label under the comma culture; typing 2 extends 0.13 to
			// 0.132, so the point was kept.
			Tap("LengthUnitINCH", "LengthUnitMM");
			Assert.Equal("0.13 mm", Text("numberDisplayLabel"));
			Keys("2");
			Assert.Equal(0.132, model.dialsInputSHorizontalScreen.DistanceMm, 9);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ResultValuesPastSixCharactersShowDashes()
	{
		// 1234.5 gives an offset too long to show, replaced by dashes; 123.4 still fits.
		Tap("LengthUnitMMFirstTime");
		ShowResult(100, 100, 100, 100, 0, 0, 1234.5, -1234.5);
		Assert.Equal("---", Text("offsetVerticalLabel"));
		ShowResult(100, 100, 100, 100, 0, 0, 123.4, -123.4);
		Assert.Equal("-123.40", Text("offsetVerticalLabel"));
	}

	[Theory]
	[InlineData(-0.05, "shimsArrowFrontRemoveSmall", true, "0.05")]
	[InlineData(0.3, "shimsArrowFrontAdd", false, "0.30")]
	[InlineData(-0.3, "shimsArrowFrontRemove", false, "0.30")]
	[InlineData(0.02, null, true, "0.00")]
	public void ShimsAreRoundedToTheShimStep(double sVertical, string arrow, bool aligned, string amount)
	{
		Tap("LengthUnitMMFirstTime");
		// -0.05 is a small removal still counted as aligned, and 0.02 rounds to 0.00 with no
		// arrow.
		ShowResult(100, 100, 100, 100, 0, 0, sVertical, -sVertical);
		Tap("ShimsButtonPressed");
		Assert.Equal(aligned, Shown("shimsCheckmarkCenter"));
		Assert.Equal(amount, Text("shimsFrontLabel"));
		if (arrow != null)
			Assert.True(Shown(arrow));
		// When an arrow is expected exactly one front arrow kind shows, otherwise none.
		Assert.Equal(arrow == null ? 0 : 1, new[] { "Add", "Remove", "AddSmall", "RemoveSmall" }.Count(kind => Shown("shimsArrowFront" + kind)));
	}

	[Theory]
	[InlineData(0, true, false)]
	[InlineData(2, false, false)]
	[InlineData(1, false, true)]
	public void SavedDialsKitCodes(int code, bool asks, bool autoSag)
	{
		// Codes are written before Restart so the rebuilt scene reads them: 0 asks the kit
		// question, 2 answers it without automatic sag, 1 with it.
		PersistentUserPreferences.setAutoSag(code);
		PersistentUserPreferences.setCrossDials(PersistentUserPreferences.CROSSDIALS.FALSE);
		Restart();
		Assert.Equal(asks, Shown("dialsKitSettingsPanel"));
		Assert.Equal(autoSag, model.AutoSag);
	}

	[Theory]
	[InlineData("DialsKitTrueButtonPressed", true, false)]
	[InlineData("CrossDialsTrueButtonPressed", false, true)]
	[InlineData("DialsKitFalseButtonPressed", false, false)]
	public void DialsKitChoices(string button, bool autoSag, bool crossDials)
	{
		// No unit has been picked in these rows, so the mask stays shown.
		Tap(button);
		Assert.False(Shown("dialsKitSettingsPanel"));
		Assert.True(Shown("settingsDarkMask"));
		Assert.Equal(autoSag, model.AutoSag);
		Assert.Equal(crossDials, model.crossDials);
		Assert.Equal(autoSag, Shown("sagCompensationIcons1"));
	}

	[Fact]
	public void CrossDialsNegateTheSReadingsAndAutoSagReplacesTheTypedSag()
	{
		Tap("LengthUnitMMFirstTime");
		model.distanceS2MScreen.DistanceMm = 100;
		model.distanceC2MScreen.DistanceMm = 50;
		model.dialsInputSHorizontalScreen.DistanceMm = 0.1;
		model.dialsInputMHorizontalScreen.DistanceMm = 0.3;
		model.dialsInputSVerticalScreen.DistanceMm = 0.2;
		model.sagSInputScreen.DistanceMm = 0.5;
		// Values are set on the screens and calculated without a result screen; S horizontal 0.1
		// and M 0.3 give a horizontal angle of 0.4.
		Assert.Equal(0.4, model.Calculate().HorizontalAngleError, 9);
		Assert.Equal(-0.3, model.Calculate().VerticalAngleError, 9);

		model.crossDials = true;
		// Negating the S reading, as if 0.1 were -0.1, drops the angle from 0.4 to 0.2.
		Assert.Equal(0.2, model.Calculate().HorizontalAngleError, 9);
		Assert.Equal(0.2, model.Calculate().HorizontalOffsetError, 9);

		model.AutoSag = true;
		// With automatic sag on, the table value for this S2M replaces the typed 0.5.
		Assert.Equal(-0.2 - 2 * 0.015, model.Calculate().VerticalAngleError, 9);
	}

	[Fact]
	public void MatrixBlenderEndsOnItsTargets()
	{
		Camera camera = scene.mainCamera.GetComponent<Camera>();
		MatrixBlender blender = scene.mainCamera.GetComponent<MatrixBlender>();
		Matrix4x4 first = new Matrix4x4();
		first[0, 0] = 5;
		Matrix4x4 second = new Matrix4x4();
		second[0, 1] = 3;
		Matrix4x4 view = new Matrix4x4();
		view[2, 3] = 7;
		float start = camera.projectionMatrix[0, 0];

		// A 1 s projection blend and a 2 s view blend run together; at 0.5 s the [0,0] entry is
		// halfway from its start to 5.
		blender.BlendToMatrix(first, 1f);
		blender.BlendToWorldToCameraMatrix(view, 2f);
		scene.Play(0.5f);
		Assert.Equal((start + 5) / 2, camera.projectionMatrix[0, 0], 1);
		// The new target replaces the projection blend, which ends on it, while the view blend
		// runs on until 2.5 s.
		blender.BlendToMatrix(second, 0.5f);
		scene.Play(1f);
		Assert.Equal(second, camera.projectionMatrix);
		Assert.NotEqual(view, camera.worldToCameraMatrix);
		scene.Play(1f);
		Assert.Equal(view, camera.worldToCameraMatrix);
	}
}
