/*
 * Holds the alignment workflow: the screen objects, the active and previous screen, the unit and
 * sag settings, and the conversion of keypad presses into stored millimetre values. Awake builds
 * every screen, loads saved preferences and shows the start screen. MoveToNextScreen then walks a
 * fixed order from distances through dial readings to results, while processNumpadButtonPressed
 * edits the active input screen's text and parses it back to millimetres. Every stored length
 * stays in millimetres; the format methods convert only for display. Calculate gathers the stored
 * values into a CalculationInput for the result screens.
 */
using System.Globalization;
using UnityEngine;

public class Model : MonoBehaviour {

  public static readonly double CONVERSION_INCH_TO_MM = 25.4;
  /// <summary>
  /// Millimetres per mil (a thousandth of an inch), used to turn stored millimetres into whole mils
  /// for offsets and shims.
  /// </summary>
  public static readonly double CONVERSION_MILS_TO_MM = 0.0254;

  public static readonly string ZERO_DECIMALS_NUMBER_FORMAT = "D";
  public static readonly string ONE_DECIMAL_NUMBER_FORMAT = "F1";
  public static readonly string TWO_DECIMALS_NUMBER_FORMAT = "F2";

  /// <summary>
  /// Typed text can grow only while shorter than this, so an entry reaches at most 8 characters,
  /// sign and decimal point included.
  /// </summary>
  public static readonly double NUMBER_MAXLENGTH = 8;

  public static readonly string ALBUM_NAME = "Evnelio";

  public static readonly string ZERO_STRING = "0";

  /// <summary>
  /// Shim amounts are rounded to multiples of these steps: 0.05 mm in metric, whole mils in
  /// imperial.
  /// </summary>
  public static readonly float SHIMS_MINIMUM_MM_UNIT = 0.05f;
  public static readonly float SHIMS_MINIMUM_MIL_UNIT = 1;
  public static readonly double TOLERANCE_ANGLE_METRIC = 0.08;
  public static readonly double TOLERANCE_ANGLE_IMPERIAL = 0.07;
  public static readonly double TOLERANCE_OFFSET_METRIC = 0.1;
  public static readonly double TOLERANCE_OFFSET_IMPERIAL = 0.1016;

  public GameObject startTarget;
  public GameObject center;
  public GameObject c2mTarget;
  public GameObject m2fTarget;
  public GameObject f2fTarget;
  
  private bool autosave;
  /// <summary>
  /// When true, Calculate negates both S dial readings before passing them on.
  /// </summary>
  public bool crossDials = false;
  private bool autoSag = false;
  private bool firstTimeAppIsRunning = false;

  private LengthUnit displayLenghtUnit;
  
  /// <summary>
  /// AngleDivisionString returns these suffixes: "/100" in metric, and in imperial a slash followed
  /// by the inch mark.
  /// </summary>
  private readonly string divideByHundred = "/100";
  private readonly string divideByThousand = "/\"";
  
  private string machineName = "Machine Name";
  
  public MenuScreen startScreen;
  public MenuScreen machineNameScreen;
  public MenuScreen reviewScreen;
  public DistanceInputScreen distanceS2MScreen; // AKA the screen which appears FIRST on the device.
  public DistanceInputScreen distanceC2MScreen;
  public DistanceInputScreen distanceM2FScreen;
  public DistanceInputScreen distanceF2FScreen;
  public DialInputScreen sagSInputScreen;
  public DialInputScreen sagMInputScreen;
  public DialGuideScreen sagInfoScreen;
  public DialGuideScreen dials9oclockScreen;
  public DialGuideScreen dials9to3oclockScreen;
  public DialGuideScreen dials3oclockScreen;
  public DialGuideScreen dials12oclockScreen;
  public DialGuideScreen dials12to3oclockScreen;
  public DialInputScreen dialsInputSHorizontalScreen;
  public DialInputScreen dialsInputMHorizontalScreen;
  public DialInputScreen dialsInputSVerticalScreen;
  public DialInputScreen dialsInputMVerticalScreen;
  public ResultScreen resultScreen;
  public ResultScreen shimsScreen;
  public ResultScreen adjustMotorFrontScreen;
  public ResultScreen adjustMotorRearScreen;
  public ResultScreen adjustMotorRepeatScreen;

  // workflow concerns
  private DisplayScreen activeScreen;
  /// <summary>
  /// Set by the ActiveScreen setter to the screen shown before the current one; the SagInfo step
  /// returns to it.
  /// </summary>
  private DisplayScreen previousScreen;
  private MainController mainController;

  /// <summary>
  /// Reset to 0 in Awake and otherwise reached only through ClockPosition.
  /// </summary>
  private int clockPosition;

  public bool Autosave {
    get {
      return autosave;
    }
    set {
      autosave = value;
    }
  }

  public bool AutoSag {
    get {
      return autoSag;
    }
    set {
      // Both manual sag readings are zeroed whichever way the flag is set, so turning auto sag off
      // starts again from no sag. The sag screens must already exist, so this setter only works
      // after Awake.
      autoSag = value;

      // no need to store manual sag compensation if autoSag is enabled
      sagMInputScreen.DistanceMm = 0;
      sagSInputScreen.DistanceMm = 0;
       
      RefreshSagCompensationIconVisibility();
    }
  }

  public bool FirstTimeAppIsRunning {
    get {
      return firstTimeAppIsRunning;
    }
    set {
      firstTimeAppIsRunning = value;
    }
  }

  public LengthUnit DisplayLenghtUnit {
    get {
      return displayLenghtUnit;
    }
    set {
      // Each screen's text is rebuilt from its DistanceMm, so switching units changes only the
      // display and never the stored millimetres; mainController must be set for the final
      // refresh.
      displayLenghtUnit = value;
      
      distanceS2MScreen.DistanceString = formatDistance(distanceS2MScreen.DistanceMm);
      distanceC2MScreen.DistanceString = formatDistance(distanceC2MScreen.DistanceMm);
      distanceM2FScreen.DistanceString = formatDistance(distanceM2FScreen.DistanceMm);
      distanceF2FScreen.DistanceString = formatDistance(distanceF2FScreen.DistanceMm);
      
      sagSInputScreen.DistanceString = ConditionalFormatOffset(sagSInputScreen);
      sagMInputScreen.DistanceString = ConditionalFormatOffset(sagMInputScreen);
      dialsInputSHorizontalScreen.DistanceString = ConditionalFormatOffset(dialsInputSHorizontalScreen);
      dialsInputMHorizontalScreen.DistanceString = ConditionalFormatOffset(dialsInputMHorizontalScreen);
      dialsInputSVerticalScreen.DistanceString = ConditionalFormatOffset(dialsInputSVerticalScreen);
      dialsInputMVerticalScreen.DistanceString = ConditionalFormatOffset(dialsInputMVerticalScreen);

      mainController.RefreshGUI();
    }
  }

  public string MachineName {
    get {
      return machineName;
    }
    set {
      machineName = value;
    }
  }

  public DisplayScreen ActiveScreen {
    get {
      return activeScreen;
    }
    set {
      // The controller hears about the outgoing screen before the swap and about the new one after
      // it. Assigning the same screen again makes previousScreen equal to it.
      mainController.ActiveScreenWillChange(activeScreen);
      previousScreen = activeScreen;
      activeScreen = value;
      mainController.ActiveScreenDidChange(activeScreen);
    }
  }

  public string AngleDivisionString {
    get {
      // UNKNOWN gives null.
      switch (displayLenghtUnit) {
      case LengthUnit.IMPERIAL:
        return divideByThousand;
      case LengthUnit.METRIC:
        return divideByHundred;
      default:
        return null;
      }
    }
  }

  public DisplayScreen PreviousScreen {
    get {
      return previousScreen;
    }
  }

  public MainController MainController {
    get {
      return mainController;
    }
    set {
      mainController = value;
    }
  }

  public int ClockPosition {
    get {
      return clockPosition;
    }
    set {
      clockPosition = value;
    }
  }

  /// <summary>
  /// Every screen must exist before preferences load and before the first ActiveScreen assignment.
  /// mainController must already be set, since the ActiveScreen setter and ModelDidFinishAwake both
  /// call it.
  /// </summary>
  private void Awake() {
    startScreen = new MenuScreen(DisplayScreenId.Start, startTarget);
    machineNameScreen = new MenuScreen(DisplayScreenId.MachineName, startTarget);
    reviewScreen = new MenuScreen(DisplayScreenId.Review, startTarget);
    distanceS2MScreen = new DistanceInputScreen(DisplayScreenId.S2M, center);
    distanceC2MScreen = new DistanceInputScreen(DisplayScreenId.C2M, c2mTarget);
    distanceM2FScreen = new DistanceInputScreen(DisplayScreenId.M2F, m2fTarget);
    distanceF2FScreen = new DistanceInputScreen(DisplayScreenId.F2F, f2fTarget);
    sagSInputScreen = new DialInputScreen(DisplayScreenId.SagS, null);
    sagMInputScreen = new DialInputScreen(DisplayScreenId.SagM, null);
    sagInfoScreen = new DialGuideScreen(DisplayScreenId.SagInfo, null);
    dials9oclockScreen = new DialGuideScreen(DisplayScreenId.Dials9oclock, startTarget);
    dials9to3oclockScreen = new DialGuideScreen(DisplayScreenId.Dials9to3oclock, startTarget);
    dials3oclockScreen = new DialGuideScreen(DisplayScreenId.Dials3oclock, startTarget);
    dials12oclockScreen = new DialGuideScreen(DisplayScreenId.Dials12oclock, startTarget);
    dials12to3oclockScreen = new DialGuideScreen(DisplayScreenId.Dials12to3oclock, startTarget);
    dialsInputSHorizontalScreen = new DialInputScreen(DisplayScreenId.DialsInputSHorizontal, null);
    dialsInputMHorizontalScreen = new DialInputScreen(DisplayScreenId.DialsInputMHorizontal, null);
    dialsInputSVerticalScreen = new DialInputScreen(DisplayScreenId.DialsInputSVertical, null);
    dialsInputMVerticalScreen = new DialInputScreen(DisplayScreenId.DialsInputMVertical, null);
    resultScreen = new ResultScreen(DisplayScreenId.Result, null);
    shimsScreen = new ResultScreen(DisplayScreenId.Shims, null);
    adjustMotorRepeatScreen = new ResultScreen(DisplayScreenId.AdjustMotorRepeat, null);
    clockPosition = 0;
    
    // Writes the fields directly, so no setter side effects, such as clearing sag or refreshing
    // the GUI, run at startup.
    LoadUserPreferences();
    ActiveScreen = startScreen;
    mainController.ModelDidFinishAwake();
  }
  
  public CalculationResult Calculate() {
    CalculationInput input = new CalculationInput();
    input.S2M = distanceS2MScreen.DistanceMm;
    input.C2M = distanceC2MScreen.DistanceMm;
    input.M2F = distanceM2FScreen.DistanceMm;
    input.F2F = distanceF2FScreen.DistanceMm;
    
    // With auto sag the typed sag readings are ignored, and SagM and SagS both get the same
    // AutoSagValue, which is read after the four distances are assigned.
    if (autoSag) {
      input.SagM = input.AutoSagValue();
      input.SagS = input.AutoSagValue();
    } else {
      input.SagM = sagMInputScreen.DistanceMm;
      input.SagS = sagSInputScreen.DistanceMm;
    }

    // Only the S readings change sign; a typed S horizontal of 0.12 mm goes in as -0.12.
    if (crossDials) {
      input.SHorizontal = -dialsInputSHorizontalScreen.DistanceMm;
      input.SVertical = -dialsInputSVerticalScreen.DistanceMm;
    } else {
      input.SHorizontal = dialsInputSHorizontalScreen.DistanceMm;
      input.SVertical = dialsInputSVerticalScreen.DistanceMm;
    }

    input.MHorizontal = dialsInputMHorizontalScreen.DistanceMm;
    input.MVertical = dialsInputMVerticalScreen.DistanceMm;

    Debug.Log(input);

    return new CalculationResult(input);
  }
  
  public string getDistanceString() {
    InputScreen inputScreen = null;
    // Yields the text plus its unit, such as "40 mils"; null when the active screen takes no
    // input.
    if (ActiveScreen is InputScreen) {
      inputScreen = (InputScreen) ActiveScreen;
      return inputScreen.DistanceString + " " + getUnitString(inputScreen);
    }
    return null;
  }

  /// <summary>
  /// The icons show when either manual sag value is non-zero or auto sag is on. The
  /// SagCompensationSymbols component must be on this same GameObject.
  /// </summary>
  private void RefreshSagCompensationIconVisibility() {
    SagCompensationSymbols sagCompensationSymbols = (SagCompensationSymbols) GetComponent(typeof(SagCompensationSymbols));

    if (sagMInputScreen.DistanceMm != 0 || sagSInputScreen.DistanceMm != 0 || autoSag) {
      sagCompensationSymbols.setSagCompensationIconVisibility(true);
    } else {
      sagCompensationSymbols.setSagCompensationIconVisibility(false);
    }
  }

  public void MoveToNextScreen() {
    // With no active screen the start screen is set first, so the switch then takes the Start case
    // and begins measurement.
    if (ActiveScreen == null) {
      ActiveScreen = startScreen;
    }
    switch (activeScreen.Id) {
    case DisplayScreenId.Start:
      StartMeasurement();
      break;

    case DisplayScreenId.S2M:
      // C2M is prefilled with half of S2M, so 800 mm gives 400, and its text is formatted to
      // match.
      distanceC2MScreen.DistanceMm = distanceS2MScreen.DistanceMm / 2;
      distanceC2MScreen.DistanceString = formatDistance(distanceC2MScreen.DistanceMm);
      ActiveScreen = distanceC2MScreen;
      break;

    case DisplayScreenId.C2M:
      ActiveScreen = distanceM2FScreen;
      break;

    case DisplayScreenId.M2F:
      ActiveScreen = distanceF2FScreen;
      break;

    case DisplayScreenId.F2F:
      ActiveScreen = machineNameScreen;
      break;

    case DisplayScreenId.MachineName:
      ActiveScreen = reviewScreen;
      break;

    case DisplayScreenId.SagS:
      // The icon refresh follows each sag screen, because the value just confirmed may now be
      // non-zero.
      ActiveScreen = sagMInputScreen;
      RefreshSagCompensationIconVisibility();
      break;

    case DisplayScreenId.SagM:
      ActiveScreen = reviewScreen;
      RefreshSagCompensationIconVisibility();
      break;
    
    case DisplayScreenId.SagInfo:
      // Goes back to whichever screen preceded the info screen; after StartSagScreen that is the S
      // sag input.
      ActiveScreen = previousScreen;
      break;

    case DisplayScreenId.Review:
      ActiveScreen = dials9oclockScreen;
      break;
      
    case DisplayScreenId.Dials9oclock:
      ActiveScreen = dials9to3oclockScreen;
      break;
      
    case DisplayScreenId.Dials9to3oclock:
      ActiveScreen = dials3oclockScreen;
      break;
      
    case DisplayScreenId.Dials3oclock:
      ActiveScreen = dialsInputSHorizontalScreen;
      break;
      
    case DisplayScreenId.DialsInputSHorizontal:
      ActiveScreen = dialsInputMHorizontalScreen;
      break;
      
    case DisplayScreenId.DialsInputMHorizontal:
      ActiveScreen = dials12oclockScreen;
      break;
      
    case DisplayScreenId.Dials12oclock:
      ActiveScreen = dialsInputSVerticalScreen;
      break;
      
    case DisplayScreenId.DialsInputSVertical:
      ActiveScreen = dialsInputMVerticalScreen;
      break;
      
    case DisplayScreenId.DialsInputMVertical:
      ActiveScreen = resultScreen;
      break;
      
    case DisplayScreenId.Result:
      ActiveScreen = shimsScreen;
      break;
      
    case DisplayScreenId.Shims:
      ActiveScreen = dials12to3oclockScreen;
      break;

    case DisplayScreenId.Dials12to3oclock:
      ActiveScreen = adjustMotorRepeatScreen;
      break;

    case DisplayScreenId.AdjustMotorRepeat:
      // The repeat screen advances to itself, so leaving it takes another entry point such as
      // ReturnToReview.
      ActiveScreen = adjustMotorRepeatScreen;
      break;
      
    default:
      ActiveScreen = startScreen;
      break;
    }
  }

  public void StartMeasurement() {
    ActiveScreen = distanceS2MScreen;
  }
  
  public void StartDialReadings() {
    ActiveScreen = dials9oclockScreen;
  }
  
  public void StartSagScreen() {
    // SagS is shown first only so it becomes previousScreen; any key on the info screen then
    // returns there.
    ActiveScreen = sagSInputScreen;
    StartSagInfoScreen();
  }

  public void StartSagInfoScreen() {
    ActiveScreen  = sagInfoScreen;
  }

  public void ReturnToReview() {
    // Clears all four dial readings, both value and text, so a new round starts empty. Distances
    // and sag readings are kept.
    ActiveScreen = reviewScreen;
    dialsInputMHorizontalScreen.DistanceMm = 0;
    dialsInputSHorizontalScreen.DistanceMm = 0;
    dialsInputMVerticalScreen.DistanceMm = 0;
    dialsInputSVerticalScreen.DistanceMm = 0;
    dialsInputMHorizontalScreen.DistanceString = null;
    dialsInputSHorizontalScreen.DistanceString = null;
    dialsInputMVerticalScreen.DistanceString = null;
    dialsInputSVerticalScreen.DistanceString = null;
  }
  
  public void SaveSettingsToUserProfile() {
    // Flags are stored as the TRUE/FALSE codes rather than 0/1, so a saved value never matches the
    // UNKNOWN default.
    int dialsKitEnabled = autoSag ? PersistentUserPreferences.DIALS_KIT.TRUE : PersistentUserPreferences.DIALS_KIT.FALSE;
    int crossDialsEnabled = crossDials ? PersistentUserPreferences.CROSSDIALS.TRUE : PersistentUserPreferences.CROSSDIALS.FALSE;

    Debug.Log("Saving prefs. crossDials = " + crossDials + ", crossDialsEnabled = " + crossDialsEnabled);

    PersistentUserPreferences.setAutoSag(dialsKitEnabled);
    PersistentUserPreferences.setCrossDials(crossDialsEnabled);
    PersistentUserPreferences.setLengthUnit(displayLenghtUnit);
    PersistentUserPreferences.setAutosave(autosave);
    // Any save marks the first run as over.
    PersistentUserPreferences.setFirstTimeAppIsRunning(false);
  }

  public void LoadUserPreferences() {
    
    displayLenghtUnit = PersistentUserPreferences.getLengthUnit();
    autosave = PersistentUserPreferences.getAutosave();
    firstTimeAppIsRunning = PersistentUserPreferences.getFirstTimeAppIsRunning();
    // Both UNKNOWN (never saved) and FALSE read as off.
    autoSag = (PersistentUserPreferences.getAutoSag() == PersistentUserPreferences.DIALS_KIT.TRUE);
    crossDials = (PersistentUserPreferences.getCrossDials() == PersistentUserPreferences.CROSSDIALS.TRUE);
    
    Debug.Log("Loading prefs. crossDials = " + crossDials);
  }

  public string measuredDistanceDisplay(DistanceInputScreen dis) {
    // Shows "?" until the screen has been confirmed with OK.
    return dis.measurementTaken ? formatDistance(dis.DistanceMm) : "?";
  }

  public string formatDistance(double input) {
    // In imperial, millimetres become inches with two decimals, and an exact ".00" is dropped: 254
    // gives "10" and 300 gives "11.81".
    if (displayLenghtUnit == LengthUnit.IMPERIAL) {
      input = input / CONVERSION_INCH_TO_MM;
      string formattedDistance = input.ToString(TWO_DECIMALS_NUMBER_FORMAT, CultureInfo.InvariantCulture);
      string trailingZeros = ".00";
      if (formattedDistance.EndsWith(trailingZeros)) {
        formattedDistance = formattedDistance.Substring(0, formattedDistance.Length - trailingZeros.Length);
      }
      return formattedDistance;
    }
    
    // Metric and UNKNOWN show whole millimetres. Convert.ToInt32 rounds halves to even, so 12.5
    // gives "12".
    return System.Convert.ToInt32(input).ToString(ZERO_DECIMALS_NUMBER_FORMAT, CultureInfo.InvariantCulture);
  }

  private string ConditionalFormatOffset(DialInputScreen screen) {
    // A zero reading shows as plain "0" rather than "0.00".
    if (screen.DistanceMm != 0) {
      return formatOffset(screen.DistanceMm);
    }
    return ZERO_STRING;
  }

  public string formatOffset(double input) {
    switch (displayLenghtUnit) {
    case LengthUnit.IMPERIAL:
      // Millimetres become whole mils: 0.0508 mm is 2 mils, shown as "2".
      input = input / CONVERSION_MILS_TO_MM;
      return System.Convert.ToInt32(input).ToString(ZERO_DECIMALS_NUMBER_FORMAT, CultureInfo.InvariantCulture);
    
    case LengthUnit.METRIC:
      return input.ToString(TWO_DECIMALS_NUMBER_FORMAT, CultureInfo.InvariantCulture);
    }
    
    return null;
  }

  public string formatShimsOffset(double input) {
    // The amount is rounded to the shim step and its sign is dropped: metric -0.13 becomes 0.15
    // and shows as "0.15".
    float roundedShims = Mathf.Abs(getRoundedShimsNumber(input));
    switch (displayLenghtUnit) {
    case LengthUnit.IMPERIAL:
      return System.Convert.ToInt32(roundedShims).ToString(ZERO_DECIMALS_NUMBER_FORMAT, CultureInfo.InvariantCulture);
      
    case LengthUnit.METRIC:
      return roundedShims.ToString(TWO_DECIMALS_NUMBER_FORMAT, CultureInfo.InvariantCulture);
    }
    
    return null;
  }

  public float getRoundedShimsNumber(double input) {
    float roundingNumber = 0;
    switch (displayLenghtUnit) {
    case LengthUnit.IMPERIAL:
      roundingNumber = SHIMS_MINIMUM_MIL_UNIT;
      input = input / CONVERSION_MILS_TO_MM;
      break;
      
    case LengthUnit.METRIC:
      roundingNumber = SHIMS_MINIMUM_MM_UNIT;
      break;
    }
    
    // Rounds to the nearest step in display units. In metric, 0.13 × 20 = 2.6, rounded to 3, ×
    // 0.05 = 0.15. In imperial, 0.1 mm is 3.94 mils, which rounds to 4.
    return Mathf.Round((1 / roundingNumber) * (float) input) * roundingNumber;
  }

  public string formatAngle(double input) {
    switch (displayLenghtUnit) {
    case LengthUnit.METRIC:
      return input.ToString(TWO_DECIMALS_NUMBER_FORMAT, CultureInfo.InvariantCulture);
      
    case LengthUnit.IMPERIAL:
      // Imperial angles show ten times the value with one decimal, so 0.83 shows as "8.3".
      return (input * 10).ToString(ONE_DECIMAL_NUMBER_FORMAT, CultureInfo.InvariantCulture);
    }
    
    return null;
  }

  /// <summary>
  /// On a screen without input, any key acts as "next". Otherwise the steps are: an optional clear,
  /// the edit of the text, storing the text, parsing it to millimetres, and on OK marking the
  /// reading as taken and advancing.
  /// </summary>
  public void processNumpadButtonPressed(NumpadButton buttonPressed) {
    
    InputScreen inputScreen = null;
    if (ActiveScreen is InputScreen) {
      inputScreen = (InputScreen) ActiveScreen;
    } else {
      MoveToNextScreen();
      return;
    }

    // The first key after the flag is set wipes the shown text unless that key is OK. OK keeps a
    // prefilled value, while a digit starts a new entry.
    if (inputScreen.willClearEntryIfNumpadButtonIsPressed) {
      if (buttonPressed != NumpadButton.OK) {
        inputScreen.DistanceString = null;
      }
      inputScreen.willClearEntryIfNumpadButtonIsPressed = false;
    }

    string targetString = inputScreen.DistanceString;

    switch (buttonPressed) {
    case NumpadButton.BACKSPACE:
      if (targetString != null && targetString.Length > 0) {
        targetString = targetString.Substring(0, targetString.Length - 1);
      }
      break;

    // On empty text this gives "-", which fails to parse, so DistanceMm keeps its old value.
    case NumpadButton.POSITIVE_NEGATIVE:
      if (targetString != null && targetString.StartsWith("-")) {
        targetString = targetString.Substring(1, targetString.Length - 1);
      } else {
        targetString = "-" + targetString;
      }
      break;

    case NumpadButton.C:
      targetString = null;
      break;

    case NumpadButton.OK:
      break;

    case NumpadButton.POINT:
      // Empty text becomes "0.", a lone "-" becomes "-0.", and a second point is ignored.
      if (targetString == null || targetString.Equals(string.Empty)) {
        targetString = "0.";
      } else if (targetString.Equals("-")) {
        targetString = "-0.";
      } else if (!targetString.Contains(".")) {
        targetString += ".";
      }
      break;

    default:
      // A leading "0" or "-0" is replaced: "0" then 7 gives "7", and "-0" then 7 gives "-7".
      // Appending stops once the stored value reaches MaxValue or the text is 8 characters long.
      if (targetString == null || targetString.Equals(ZERO_STRING)) {
        targetString = numpadButtonDisplay(buttonPressed);
      } else if (targetString != null && targetString.Equals("-0")) {
        targetString = "-" + numpadButtonDisplay(buttonPressed);
      } else if (inputScreen.DistanceMm < inputScreen.MaxValue() && targetString.Length < NUMBER_MAXLENGTH) {
        targetString += numpadButtonDisplay(buttonPressed);
      }
      break;
    }
    
    inputScreen.DistanceString = targetString;

    double translatedValue = 0;

    // Imperial entries are multiplied by 25.4, then divided by 1000 on screens showing mils, so 5
    // mils becomes 0.127 mm. Text that fails to parse, such as null or "-", is logged and leaves
    // DistanceMm as it was.
    try {
      translatedValue = double.Parse(targetString, CultureInfo.InvariantCulture);
      if (displayLenghtUnit == LengthUnit.IMPERIAL) {
        translatedValue *= CONVERSION_INCH_TO_MM;
        if (inputScreen.DisplayMils()) {
          translatedValue = translatedValue / 1000;
        }
      }
      inputScreen.DistanceMm = translatedValue;
    } catch (System.Exception e) {
      Debug.Log("Exception while parsing: " + targetString);
      Debug.Log(e);
    }

    // measurementTaken is set before advancing, so the later displays show the value instead of
    // "?".
    if (buttonPressed == NumpadButton.OK) {
      inputScreen.measurementTaken = true;
      MoveToNextScreen();
    }

    // Skipped when OK has moved on to a screen that takes no input.
    if (ActiveScreen is InputScreen)
      mainController.RefreshGUI();
  }

  public bool shouldDisplayNumpadOKButton() {
    InputScreen inputScreen = null;
    if (ActiveScreen is InputScreen) {
      inputScreen = (InputScreen) ActiveScreen;
    } else {
      return false;
    }
    
    // OK is offered only for non-empty text other than a lone "-", with a value within MinValue to
    // MaxValue inclusive.
    return inputScreen.DistanceString != null && inputScreen.DistanceString != string.Empty && inputScreen.DistanceString != "-"
            && inputScreen.DistanceMm <= inputScreen.MaxValue() && inputScreen.DistanceMm >= inputScreen.MinValue();
  }

  public string getUnitString(InputScreen inputScreen) {
    // Imperial shows "mils" on dial screens and the inch mark on distance screens; UNKNOWN gives
    // an empty string.
    switch (displayLenghtUnit) {
    case LengthUnit.IMPERIAL:
      if (inputScreen is DialInputScreen) {
        return "mils";
      } else {
        return "\"";
      }
      
    case LengthUnit.METRIC:
      return "mm";
      
    default:
      return string.Empty;
    }
  }

  public static string numpadButtonDisplay(NumpadButton numpadButton) {
    switch (numpadButton) {
    case NumpadButton.C:
      return "C";

    case NumpadButton.BACKSPACE:
      return "<<";

    case NumpadButton.POSITIVE_NEGATIVE:
      return "+/-";

    case NumpadButton.OK:
      return "OK";

    case NumpadButton.POINT:
      return ".";

    default:
      // Digits show their enum value, so each digit member's underlying value must equal its
      // digit.
      return ((int) numpadButton).ToString();
    }
  }
}
