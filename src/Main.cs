/*
 * Acts as the view controller for a measurement app built around a rotating 3D shaft model. It
 * registers itself with the Model component on the same GameObject and eases the camera each frame
 * toward the active screen's position. It also shows or hides the NGUI widgets that belong to each
 * screen. The Model drives navigation and calls back through ActiveScreenWillChange to hide the
 * old screen's widgets, ActiveScreenDidChange to rotate the shaft or wait for the camera before
 * showing new widgets, and RefreshGUI to redraw numpad, review, result or shims values. Settings,
 * first-run panels and cross-dials mode swap textures, move 3D parts and save choices through
 * PersistentUserPreferences.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Unity runs Awake before the Model signals ModelDidFinishAwake. Most methods assume model and the
/// inspector-assigned objects are set. ActivateResultScreen, ActivateShimsScreen and DisplayResults
/// read calculationResult, which is filled only when the Result screen is entered or auto-sag
/// changes.
/// </summary>
public class Main : MonoBehaviour, MainController
{
    //Bundle Version Number
    static readonly String bundleVersion = "1.1.0";
    
    //Used to determine the speed of the camera during measurement (catch-up speed when moving around screens)
    public static float defaultCameraSpeed = 1.5f;
    /// <summary>
    /// Evaluated once when the class is initialized: 2.5 × 1.5 = 3.75. Changing defaultCameraSpeed
    /// at runtime does not update it.
    /// </summary>
    public static float defaultRotationSpeed = 2.5f * defaultCameraSpeed;
    
    /// <summary>
    /// World X axis passed to RotateAround, so the shaft and screws spin about a line through
    /// rotationPivot parallel to X.
    /// </summary>
    private Vector3 rotationAxis = new Vector3(1.0f,0.0f,0.0f);

    // PUBLIC variables used to connect scripts to the prefab in Unity  
    // The UI panels that are controlled by the Input and GUITools (NGUI) scripts
    public GameObject startMenuPanel;
    public GameObject visualGuidePanel;
    public GameObject numpadPanel;
    public GameObject shimsPanel;

    // Distance text fields
    public UILabel S2MLabel;
    public UILabel C2MLabel;
    public UILabel M2FLabel;
    public UILabel F2FLabel;

    // Distance arrows
    public GameObject arrowBackground;
    public GameObject S2MArrow;
    public GameObject C2MArrow;
    public GameObject M2FArrow;
    public GameObject F2FArrow;


    // Settings Menu    
    public GameObject settingsDrawer;
    public GameObject hideSettingsButton;
    public GameObject settingsPanel;
    public GameObject settingsButton;
    public GameObject settingsDarkMask;
    public GameObject autosaveInfoMessage;
    public GameObject autosaveCheckMark;
    public GameObject autoSagCheckMark;
    public GameObject mmButton;
    public GameObject mmCheckmarkFirstTime;
    public GameObject inchButton;
    public GameObject inchCheckmarkFirstTime;
    public GameObject inchCheckmark;
    public GameObject mmCheckmark;
    public UILabel versionLabel;

    
    // Dials-Kit specific variables
    public GameObject dialsKitSettingsPanel;
    public GameObject dialsKitInfoPanel;
    public GameObject dialsKitInfoPageOne;
    public GameObject dialsKitInfoPageTwo;

    // Numpad
    public GameObject numberDisplay;
    public UILabel numberDisplayLabel;
    public GameObject numpadDialInput;
    public GameObject numpadPosNegDisabled;
    public GameObject checkmarkButton;

    // Misc
    public GameObject startDialReadingButton;
    public GameObject sagButton;
    public GameObject returnToReviewButton;
	public GameObject tapeMeasure;
    public GameObject yellowTapeMeasure;
    public GameObject whiteShimsButton;
    public GameObject yellowShimsButton;

    // Sag
    public GameObject sagInputSBackground;
    public GameObject sagInputMBackground;
    public GameObject sagGuide;
    public GameObject sagInfoButton;
    public GameObject sagDarkMask;
    public GameObject sagLightMask;
    
    // Dial Pop-ups
    public GameObject dials3popup;
    public GameObject dials9popup;
    public GameObject dials9to3popup;
    public GameObject dialsInputS_Square;
    public GameObject dialsInputM_Square;
    public GameObject dials12popup;
    public GameObject dials12to3popup;
    public GameObject dials9guide;
    public GameObject dials3guide;
    public GameObject dials9background;
    public GameObject dials9to3guide;
    public GameObject dials9to3arrow;
    public GameObject dials9to3background;
    

    // Result Screen
    public GameObject resultPanel;
    /// <summary>
    /// Filled by DisplayResults from calculationResult, each through PreventResultboxOverflow.
    /// </summary>
    public UILabel frontVerticalLabel;
    public UILabel rearVerticalLabel;
    public UILabel frontHorizontalLabel;
    public UILabel rearHorizontalLabel;
    public UILabel horizontalAngleDivision;
    public UILabel verticalAngleDivision;
    public GameObject horizontalCheckmark;
    public GameObject verticalCheckmark;

    /// <summary>
    /// The private holders in these groups point at whichever Green, Red or Yellow box and matching
    /// icon ActivateResultScreen chose last. The next call and DeactivateGUI can then hide exactly
    /// those objects.
    /// </summary>
    private GameObject angleHorizontal;
    public GameObject angleHorizontalGreen;
    public GameObject angleHorizontalRed;
    public GameObject angleHorizontalYellow;
    public UILabel angleHorizontalLabel;
    private GameObject angleHorizontalIcon;
    public GameObject angleHorizontalGreenPositive;
    public GameObject angleHorizontalGreenNegative;
    public GameObject angleHorizontalWhitePositive;
    public GameObject angleHorizontalWhiteNegative;

    private GameObject angleVertical;
    public GameObject angleVerticalGreen;
    public GameObject angleVerticalRed;
    public GameObject angleVerticalYellow;
    public UILabel angleVerticalLabel;
    private GameObject angleVerticalIcon;
    public GameObject angleVerticalGreenPositive;
    public GameObject angleVerticalGreenNegative;
    public GameObject angleVerticalWhitePositive;
    public GameObject angleVerticalWhiteNegative;

    private GameObject offsetHorizontal;
    public GameObject offsetHorizontalGreen;
    public GameObject offsetHorizontalRed;
    public GameObject offsetHorizontalYellow;
    public UILabel offsetHorizontalLabel;
    private GameObject offsetHorizontalIcon;
    public GameObject offsetHorizontalGreenPositive;
    public GameObject offsetHorizontalGreenNegative;
    public GameObject offsetHorizontalWhitePositive;
    public GameObject offsetHorizontalWhiteNegative;

    private GameObject offsetVertical;
    public GameObject offsetVerticalGreen;
    public GameObject offsetVerticalRed;
    public GameObject offsetVerticalYellow;
    public UILabel offsetVerticalLabel;
    private GameObject offsetVerticalIcon;
    public GameObject offsetVerticalGreenPositive;
    public GameObject offsetVerticalGreenNegative;
    public GameObject offsetVerticalWhitePositive;
    public GameObject offsetVerticalWhiteNegative;

    // Displays name of the screenshot file
    public UILabel filenameLabel;


    // Shims
    private GameObject shimsArrowFront;
    /// <summary>
    /// shimsArrowFront and shimsArrowRear hold the arrow last shown. They stay null until a nonzero
    /// shims number has been displayed, which is why every hiding step checks them for null first.
    /// </summary>
    private GameObject shimsArrowRear;
    public GameObject shimsArrowFrontAdd;
    public GameObject shimsArrowFrontRemove;
    public GameObject shimsArrowRearAdd;
    public GameObject shimsArrowRearRemove;
    public GameObject shimsArrowFrontAddSmall;
    public GameObject shimsArrowFrontRemoveSmall;
    public GameObject shimsArrowRearAddSmall;
    public GameObject shimsArrowRearRemoveSmall;
    public GameObject shimsCheckmarkCenter;
    public UILabel shimsFrontLabel;
    public UILabel shimsRearLabel;


    // Adjust Motor
    public GameObject adjustMotorFront;
    public GameObject adjustMotorRear;
    public GameObject adjustMotorRepeat;
    public GameObject adjustMotorBackground;
    public GameObject adjustMotorRestartDialButton;
    public GameObject adjustMotorLightMask;


    // The 3D models
    public GameObject center;
    public GameObject rotatingShaft;
    public GameObject rotatingScrews;
    //Dials
    public GameObject mBar;
    /// <summary>
    /// The m- and s-prefixed parts are shifted by fixed relative offsets in setCrossDialsMode. Each
    /// offset applied when entering cross-dials mode is subtracted again when leaving it.
    /// </summary>
    public GameObject mSpets;
    public GameObject mNeedleExtension2;
    public GameObject mUrtavlaRight;
    public GameObject mPinntopp;
    public GameObject shaftcentre;

    public GameObject sBar;
    public GameObject sSpets;
    public GameObject sNeedleExtension2;
    public GameObject sUrtavlaRight;
    public GameObject sPinntopp;


    // Backgrounds
    public GameObject dialInputSbackground;
    public GameObject dialInputMbackground;
    public GameObject resultBackground;

    
    //CDmode Textures
    public Texture CDpopupM0S0;
    /// <summary>
    /// Each CD-prefixed texture is the cross-dials counterpart of the texture declared right after
    /// it; setCrossDialsMode assigns one or the other of each pair.
    /// </summary>
    public Texture popupM0S0;

    public Texture CDpopup9to3;
    public Texture popup9to3;

    public Texture CDpopupMhalfShalf;
    public Texture popupMhalfShalf;

    public Texture CDadjustFront;
    public Texture adjustFront;
    
    public Texture CDadjustRear;
    public Texture adjustRear;

    public Texture CDadjustRepeat;
    public Texture adjustRepeat;
    
    public Texture CDresultBackgroundSquare;
    public Texture resultBackgroundSquare;

    public Texture CDdialInputSSquare;
    public Texture dialInputSSquare;

    public Texture CDdialInputMSquare;
    public Texture dialInputMSquare;
    
    /// <summary>
    /// Lines and arrows of the review-screen distance diagram. setCrossDialsMode gives them
    /// absolute sizes and positions per mode rather than relative offsets, so repeated switches do
    /// not drift.
    /// </summary>
    public GameObject S2MhorLine;
    public GameObject S2MvertLineLeft;
    public GameObject S2MvertLineRight;
    public GameObject S2MarrowLeft;
    public GameObject S2MarrowRight;
    public GameObject C2MhorLine;
    public GameObject C2MvertLineRight;
    public GameObject C2MarrowRight;
    public GameObject M2FhorLine;
    public GameObject M2FvertLineLeft;
    public GameObject M2FarrowLeft;

    /// <summary>
    /// UpdateSettingsDrawer activates one of these two and deactivates the other, following
    /// model.crossDials.
    /// </summary>
    public GameObject crossDialsCheckmark;
    public GameObject normalDialsCheckmark;

    /// <summary>
    /// measLines shows measLinesTexture in normal mode and measLinesTextureCross in cross-dials
    /// mode.
    /// </summary>
    public GameObject measLines;
    public Texture measLinesTexture;
    public Texture measLinesTextureCross;


    /// <summary>
    /// In cross-dials mode the checkbox gets an inactive sprite and its BoxCollider is disabled, so
    /// it no longer receives taps.
    /// </summary>
    public GameObject dialskitCheckmark;
    public GameObject dialskitCheckBox;
    public GameObject dialskitLogo;


    // PRIVATE variables used internally by this script
    private Vector3 rotationPivot;

    /// <summary>
    /// Set when the touch keyboard is opened on the MachineName screen and cleared in
    /// ActiveScreenWillChange when that screen is left. The keyboard is therefore opened once per
    /// visit, not every frame.
    /// </summary>
    private bool isKeyboardOpen = false;
    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// Counts first-run panels still open. Each closing handler decrements it, and the shared dark
    /// mask fades out only when it reaches zero.
    /// </summary>
    private int numberOfSettingsPanels;

    // Distance screen preperation
    private Model model;
    /// <summary>
    /// Supplies the off-axis matrix that ActivateGUIUponArrival blends to on the S2M screen.
    /// </summary>
    private OffAxisProjection offAxisProjection;
    /// <summary>
    /// The camera's own matrices captured in Awake before any blending; ActivateMenuScreenGUI
    /// blends back to them.
    /// </summary>
    private Matrix4x4 standardProjectionMatrix;
    private Matrix4x4 standardWorldToCameraMatrix;
    private MatrixBlender blender;
    /// <summary>
    /// Set by model.Calculate() on entering the Result screen and in UpdateAutoSag. The result,
    /// shims and display methods read it without a null check.
    /// </summary>
    private CalculationResult calculationResult;

    
    /* 
     * Height = 720 is used as a reference screen size, if 
     * the screen has a height < 720 GUI elements are scaled down by default anchoring
     * NGUI scales proportionally to the screen resolution
     * so a 3.2 x 2.0 ratio is the same on all screens
    */
    private static int defaultScreenHeight = 720;  
    /* settingsDrawer is 466px wide as seen in nguihelper (HD Uncrossed) - here I define it as 960px
     * contained within a png with width 1296px (470px or a third extra but this is in NGUI coordinates which need to be divided by 864 i.e. the base height of all our screens).
     * I am not sure of the logic behind this.
     */
    // The with of the setting drawer is 320px in Gimp (50%) and 466 px in Unity
    private static int settingsDrawerWidth = 960;
    /*
     * All coordinates in Unity were based on a ration og 720:411 = 360:205.5
     * This means that the settingsDrawer must be set to 360 + 200 = 560 (the menu is 320px so it should not move)    
    */
    private static int benchmarkWidth = 360;
    /// <summary>
    /// Added to the widths in SetupSettingsDrawer, so the drawer becomes 960 + 200 = 1160 wide.
    /// </summary>
    private static int extraWidth = 200;
    /// <summary>
    /// A static initializer read once, so later resolution or orientation changes are not
    /// reflected. On a 1920×1080 screen it is about 1.7778.
    /// </summary>
    private static float screenRatio = (float)Screen.width / (float)Screen.height;
    
    // Misc
    private void Awake()
    {
        // The Model must sit on the same GameObject, and the cast assumes it is there. Registering
        // this as MainController lets the Model call back into ActiveScreenDidChange, RefreshGUI
        // and ModelDidFinishAwake.
        model = (Model)GetComponent(typeof(Model));
        model.MainController = this;

        // The drawer is sized and sent offscreen before any screen shows.
        SetupSettingsDrawer();
        
        // Must run before any blend so the unmodified camera matrices are the ones stored.
        SetupCustomProjectionMatrix();
        // Keeps the device from dimming or sleeping while measurements are entered.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Get the initial center's position for the rotation pivot
        rotationPivot = center.transform.position;

        versionLabel.text = "version " + bundleVersion;
    }

    /// <summary>
    /// Called by the Model once its own Awake is done, so saved preferences and
    /// FirstTimeAppIsRunning are available. Each first-run panel opened here increments
    /// numberOfSettingsPanels, and the dark mask stays until every one is closed.
    /// </summary>
    public void ModelDidFinishAwake()
    {
        // Show Setup-Dialog
        if (PersistentUserPreferences.getAutoSag() == PersistentUserPreferences.DIALS_KIT.UNKNOWN
            || model.FirstTimeAppIsRunning)
        {
            // The mask fades in on an unknown auto-sag preference or a first run. The two panel
            // checks below use their own, different conditions.
            StartCoroutine(this.fadeInSettingsDarkMask());
        }

        if (PersistentUserPreferences.getAutoSag() == PersistentUserPreferences.DIALS_KIT.UNKNOWN
            || PersistentUserPreferences.getCrossDials() == PersistentUserPreferences.CROSSDIALS.UNKNOWN)
        {
            // Active both Settings panel and Info panel
            NGUITools.SetActive(dialsKitInfoPanel, true);
            // The info panel always starts on its first page.
            DialsKitInfoPageOne();
            NGUITools.SetActive(dialsKitSettingsPanel, true);
            numberOfSettingsPanels++;
        }
        if (model.FirstTimeAppIsRunning)
        {
            NGUITools.SetActive(settingsPanel, true);
            UpdateSettingsPanel();
            numberOfSettingsPanels++;
        }

        // model.crossDials can arrive true from saved settings while the scene still has the
        // normal layout. Setting it false first lets the guard in setCrossDialsMode pass, so the
        // cross-dials offsets and textures are applied exactly once.
        if (model.crossDials)
        {
            model.crossDials = false; // It should not be already in cross dials
            setCrossDialsMode(true);
        }
    }

    /// <summary>
    /// Switches layout only on a real change: the first branch runs from normal to cross, the
    /// second from cross to normal, and a call with the current mode does nothing. The 3D offsets
    /// are relative, so this guard keeps them from stacking. The UI sizes and positions are
    /// absolute values per mode. Each branch ends by saving the choice to
    /// PersistentUserPreferences.
    /// </summary>
    public void setCrossDialsMode(bool cross)
    {
		Debug.Log("setCrossDialsMode cross = " + cross.ToString() + ", model.crossdials = " + model.crossDials.ToString());
		if (!model.crossDials && cross)
		{
			Debug.Log ("Shifting to crossdials mode");
            
			model.crossDials = cross;
			// m-prefixed parts: mBar moves +0.7 on X, the others move down on Y, and shaftcentre
			// is flipped 180° about X.
			mBar.transform.localPosition = new Vector3 (mBar.transform.localPosition.x + 0.7f, mBar.transform.localPosition.y, mBar.transform.localPosition.z);
			mSpets.transform.localPosition = new Vector3 (mSpets.transform.localPosition.x, mSpets.transform.localPosition.y - 0.56f, mSpets.transform.localPosition.z);
			mNeedleExtension2.transform.localPosition = new Vector3 (mNeedleExtension2.transform.localPosition.x, mNeedleExtension2.transform.localPosition.y - 0.3f, mNeedleExtension2.transform.localPosition.z);
			mUrtavlaRight.transform.localPosition = new Vector3 (mUrtavlaRight.transform.localPosition.x, mUrtavlaRight.transform.localPosition.y - 0.5f, mUrtavlaRight.transform.localPosition.z);
			mPinntopp.transform.localPosition = new Vector3 (mPinntopp.transform.localPosition.x, mPinntopp.transform.localPosition.y - 0.85f, mPinntopp.transform.localPosition.z);
			shaftcentre.transform.localEulerAngles = new Vector3 (shaftcentre.transform.localEulerAngles.x+180.0f, shaftcentre.transform.localEulerAngles.y, shaftcentre.transform.localEulerAngles.z);

			// sUrtavlaRight is turned 180° about Y and moved on all three axes; the normal branch
			// reverses both with the opposite signs.
			sUrtavlaRight.transform.localEulerAngles = new Vector3 (sUrtavlaRight.transform.localEulerAngles.x, sUrtavlaRight.transform.localEulerAngles.y + 180f, sUrtavlaRight.transform.localEulerAngles.z);
			sUrtavlaRight.transform.localPosition = new Vector3 (sUrtavlaRight.transform.localPosition.x + 0.031f, sUrtavlaRight.transform.localPosition.y - 0.5f, sUrtavlaRight.transform.localPosition.z + 1.29f);
			sBar.transform.localPosition = new Vector3 (sBar.transform.localPosition.x - 0.7f, sBar.transform.localPosition.y, sBar.transform.localPosition.z);
			sSpets.transform.localPosition = new Vector3 (sSpets.transform.localPosition.x, sSpets.transform.localPosition.y - 0.58f, sSpets.transform.localPosition.z);
			sPinntopp.transform.localPosition = new Vector3 (sPinntopp.transform.localPosition.x, sPinntopp.transform.localPosition.y - 0.85f, sPinntopp.transform.localPosition.z);
			sNeedleExtension2.transform.localPosition = new Vector3 (sNeedleExtension2.transform.localPosition.x, sNeedleExtension2.transform.localPosition.y - 0.3f, sNeedleExtension2.transform.localPosition.z);


			// In cross mode the three guide popups share a height of 448 and a 20 px anchor
			// offset. The normal branch restores heights of 429, 439 and 384 and a zero offset.
			dials9guide.GetComponent<UITexture>().mainTexture = CDpopupM0S0;
            dials9guide.GetComponent<UITexture>().height = 448;
            dials9guide.GetComponent<UIAnchor>().pixelOffset.x = 20;
			
            dials3guide.GetComponent<UITexture>().mainTexture = CDpopupMhalfShalf;
            dials3guide.GetComponent<UITexture>().height = 448;
            dials3guide.GetComponent<UIAnchor>().pixelOffset.x = 20;
			
            dials9to3guide.GetComponent<UITexture>().mainTexture = CDpopup9to3;
            dials9to3guide.GetComponent<UITexture>().height = 448;
            dials9to3guide.GetComponent<UIAnchor>().pixelOffset.x = 20;
            
            Debug.Log ("Shifting to crossdials mode 2i" + measLines.GetComponent<UITexture>().mainTexture);
            Debug.Log ("Shifting to crossdials mode 2j" );
            // Any exception while assigning the cross texture is logged, and the rest of the
            // switch still runs.
            try {
                measLines.GetComponent<UITexture>().mainTexture = measLinesTextureCross;
            }catch {
                Debug.Log("measlines texture failed");
            }
            Debug.Log ("Shifting to crossdials mode 2k");


			Debug.Log ("Shifting to crossdials mode 3");

			S2MhorLine.GetComponent<UITexture> ().width = 100;
			S2MvertLineLeft.GetComponent<UITexture> ().height = 360;
			S2MvertLineLeft.transform.localPosition = new Vector3 (-63, -175, S2MvertLineLeft.transform.localPosition.z);
			S2MvertLineRight.transform.localPosition = new Vector3 (63, S2MvertLineRight.transform.localPosition.y, S2MvertLineRight.transform.localPosition.z);
			S2MarrowRight.transform.localPosition = new Vector3 (63, S2MarrowRight.transform.localPosition.y, S2MarrowRight.transform.localPosition.z);
			S2MarrowLeft.transform.localPosition = new Vector3 (-63, S2MarrowLeft.transform.localPosition.y, S2MarrowLeft.transform.localPosition.z);

			Debug.Log ("Shifting to crossdials mode 4");

			C2MhorLine.GetComponent<UITexture> ().width = 22;
			C2MvertLineRight.transform.localPosition = new Vector3 (22, C2MvertLineRight.transform.localPosition.y, C2MvertLineRight.transform.localPosition.z);
			C2MarrowRight.transform.localPosition = new Vector3 (22, C2MarrowRight.transform.localPosition.y, C2MarrowRight.transform.localPosition.z);

			Debug.Log ("Shifting to crossdials mode5");

			M2FhorLine.GetComponent<UITexture> ().width = 275;
			M2FvertLineLeft.transform.localPosition = new Vector3 (-166, M2FvertLineLeft.transform.localPosition.y, M2FvertLineLeft.transform.localPosition.z);
			M2FarrowLeft.transform.localPosition = new Vector3 (-166, M2FarrowLeft.transform.localPosition.y, M2FarrowLeft.transform.localPosition.z);
			
            Debug.Log ("Shifting to crossdials mode 6");
			// string.Format with no arguments just yields the literal sprite name.
			dialskitLogo.GetComponent<UISprite> ().spriteName = string.Format ("DialsKitLogoInactive");
			dialskitCheckBox.GetComponent<UISprite> ().spriteName = string.Format ("SettingsCheckboxInactive");
			dialskitCheckBox.GetComponent<BoxCollider> ().enabled = false;
            Debug.Log ("Shifting to crossdials mode 7");
            // Auto-sag is turned off when entering cross-dials mode. AutoSagDeactivated also
            // recalculates the result and refreshes the GUI, and the checkbox above is locked so
            // it cannot be turned back on from the drawer.
            if(model.AutoSag) AutoSagDeactivated();
            Debug.Log ("Shifting to crossdials mode 8");

            // Adjust-motor screens take the cross textures, and the repeat image is re-anchored to
            // offset (0, 70) instead of the normal (-160, 0).
            adjustMotorFront.GetComponent<UITexture>().mainTexture = CDadjustFront;
            adjustMotorRear.GetComponent<UITexture>().mainTexture = CDadjustRear;
            adjustMotorRepeat.GetComponent<UITexture>().mainTexture = CDadjustRepeat;
            adjustMotorRepeat.GetComponent<UIAnchor>().pixelOffset.x = 0;
            adjustMotorRepeat.GetComponent<UIAnchor>().pixelOffset.y = 70;
            
            resultBackground.GetComponent<UITexture>().mainTexture = CDresultBackgroundSquare;
            
            // The S dial-input background widens to 858 (720 in normal mode), and both backgrounds
            // move to cross-mode positions.
            dialInputSbackground.GetComponent<UITexture>().mainTexture = CDdialInputSSquare;
            dialInputSbackground.GetComponent<UITexture>().width = 858;
            dialInputSbackground.transform.localPosition = new Vector3(-250, 0, dialInputSbackground.transform.localPosition.z);
            dialInputMbackground.GetComponent<UITexture>().mainTexture = CDdialInputMSquare;
            dialInputMbackground.transform.localPosition = new Vector3(dialInputMbackground.transform.localPosition.x, -40, dialInputMbackground.transform.localPosition.z);
            Debug.Log ("Shifting to crossdials mode 9");
            // Saving here lets the next ModelDidFinishAwake restore this mode at startup.
            PersistentUserPreferences.setCrossDials(PersistentUserPreferences.CROSSDIALS.TRUE);
			Debug.Log ("Shifting to crossdials mode 10");
			Debug.Log ("Shifting to crossdials mode 11");
		}
		else if (model.crossDials && !cross)
		{
			Debug.Log ("Shifting to normal mode");
			// Mirror of the cross branch: every relative offset is reversed with the opposite
			// sign.
			model.crossDials = cross;
			mBar.transform.localPosition = new Vector3 (mBar.transform.localPosition.x - 0.7f, mBar.transform.localPosition.y, mBar.transform.localPosition.z);
			mSpets.transform.localPosition = new Vector3 (mSpets.transform.localPosition.x, mSpets.transform.localPosition.y + 0.56f, mSpets.transform.localPosition.z);
			mNeedleExtension2.transform.localPosition = new Vector3 (mNeedleExtension2.transform.localPosition.x, mNeedleExtension2.transform.localPosition.y + 0.3f, mNeedleExtension2.transform.localPosition.z);
			mUrtavlaRight.transform.localPosition = new Vector3 (mUrtavlaRight.transform.localPosition.x, mUrtavlaRight.transform.localPosition.y + 0.5f, mUrtavlaRight.transform.localPosition.z);
			mPinntopp.transform.localPosition = new Vector3 (mPinntopp.transform.localPosition.x, mPinntopp.transform.localPosition.y + 0.85f, mPinntopp.transform.localPosition.z);
			shaftcentre.transform.localEulerAngles = new Vector3 (shaftcentre.transform.localEulerAngles.x-180.0f, shaftcentre.transform.localEulerAngles.y, shaftcentre.transform.localEulerAngles.z);

			sUrtavlaRight.transform.localEulerAngles = new Vector3 (sUrtavlaRight.transform.localEulerAngles.x, sUrtavlaRight.transform.localEulerAngles.y - 180f, sUrtavlaRight.transform.localEulerAngles.z);
			sUrtavlaRight.transform.localPosition = new Vector3 (sUrtavlaRight.transform.localPosition.x - 0.031f, sUrtavlaRight.transform.localPosition.y + 0.5f, sUrtavlaRight.transform.localPosition.z - 1.29f);
			sBar.transform.localPosition = new Vector3 (sBar.transform.localPosition.x + 0.7f, sBar.transform.localPosition.y, sBar.transform.localPosition.z);
			sSpets.transform.localPosition = new Vector3 (sSpets.transform.localPosition.x, sSpets.transform.localPosition.y + 0.58f, sSpets.transform.localPosition.z);
			sPinntopp.transform.localPosition = new Vector3 (sPinntopp.transform.localPosition.x, sPinntopp.transform.localPosition.y + 0.85f, sPinntopp.transform.localPosition.z);
			sNeedleExtension2.transform.localPosition = new Vector3 (sNeedleExtension2.transform.localPosition.x, sNeedleExtension2.transform.localPosition.y + 0.3f, sNeedleExtension2.transform.localPosition.z);


			dials9guide.GetComponent<UITexture>().mainTexture = popupM0S0;
            dials9guide.GetComponent<UITexture>().height = 429;
            dials9guide.GetComponent<UIAnchor>().pixelOffset.x = 0;
            dials3guide.GetComponent<UITexture>().mainTexture = popupMhalfShalf;
            dials3guide.GetComponent<UITexture>().height = 439;
            dials3guide.GetComponent<UIAnchor>().pixelOffset.x = 0;
            dials9to3guide.GetComponent<UITexture>().mainTexture = popup9to3;
            dials9to3guide.GetComponent<UITexture>().height = 384;
            dials9to3guide.GetComponent<UIAnchor>().pixelOffset.x = 0;
            measLines.GetComponent<UITexture>().mainTexture = measLinesTexture;

			S2MhorLine.GetComponent<UITexture> ().width = 110;
			S2MvertLineRight.GetComponent<UITexture> ().height = 196;
			S2MvertLineRight.transform.localPosition = new Vector3 (81, -92, S2MvertLineRight.transform.localPosition.z);
			S2MvertLineLeft.transform.localPosition = new Vector3 (-81, S2MvertLineLeft.transform.localPosition.y, S2MvertLineLeft.transform.localPosition.z);
			S2MarrowRight.transform.localPosition = new Vector3 (81, S2MarrowRight.transform.localPosition.y, S2MarrowRight.transform.localPosition.z);
			S2MarrowLeft.transform.localPosition = new Vector3 (-81, S2MarrowLeft.transform.localPosition.y, S2MarrowLeft.transform.localPosition.z);

			C2MhorLine.GetComponent<UITexture> ().width = 44;
			C2MvertLineRight.GetComponent<UITexture> ().height = 196;
			C2MvertLineRight.transform.localPosition = new Vector3 (41, -95, C2MvertLineRight.transform.localPosition.z);
			C2MarrowRight.transform.localPosition = new Vector3 (41, C2MarrowRight.transform.localPosition.y, C2MarrowRight.transform.localPosition.z);

			M2FhorLine.GetComponent<UITexture> ().width = 270;
			M2FvertLineLeft.transform.localPosition = new Vector3 (-148, M2FvertLineLeft.transform.localPosition.y, M2FvertLineLeft.transform.localPosition.z);
			M2FarrowLeft.transform.localPosition = new Vector3 (-148, M2FarrowLeft.transform.localPosition.y, M2FarrowLeft.transform.localPosition.z);
			
			// The checkbox becomes tappable again, but auto-sag is not switched back on here.
			dialskitLogo.GetComponent<UISprite> ().spriteName = string.Format ("dials-kit-logo");
			dialskitCheckBox.GetComponent<UISprite> ().spriteName = string.Format ("settings-checkbox");
			dialskitCheckBox.GetComponent<BoxCollider> ().enabled = true;
            
            adjustMotorFront.GetComponent<UITexture>().mainTexture = adjustFront;
            adjustMotorRear.GetComponent<UITexture>().mainTexture = adjustRear;
            adjustMotorRepeat.GetComponent<UITexture>().mainTexture = adjustRepeat;
            adjustMotorRepeat.GetComponent<UIAnchor>().pixelOffset.x = -160;
            adjustMotorRepeat.GetComponent<UIAnchor>().pixelOffset.y = 0;

            resultBackground.GetComponent<UITexture>().mainTexture = resultBackgroundSquare;

            dialInputSbackground.GetComponent<UITexture>().mainTexture = dialInputSSquare;
            dialInputSbackground.GetComponent<UITexture>().width = 720;
            dialInputSbackground.transform.localPosition = new Vector3(-298, -50, dialInputSbackground.transform.localPosition.z);
            dialInputMbackground.GetComponent<UITexture>().mainTexture = dialInputMSquare;
            dialInputMbackground.transform.localPosition = new Vector3(dialInputMbackground.transform.localPosition.x, -78, dialInputMbackground.transform.localPosition.z);
            PersistentUserPreferences.setCrossDials(PersistentUserPreferences.CROSSDIALS.FALSE);
		}
    }
    
    // Main loop
    private void Update()
    {
        // show tools and status messages as soon as the camera has arrived at the target position
        if(model == null || model.ActiveScreen == null)
            return;

        // True only when moving from one distance input screen directly to another, where the
        // camera uses faster catch-up.
        bool DistanceInputChanged = model.ActiveScreen is DistanceInputScreen && model.PreviousScreen is DistanceInputScreen;

        float cameraSpeed = defaultCameraSpeed;
        float rotationSpeed = defaultRotationSpeed;

        if (DistanceInputChanged)
        {
            // The Lerp factor is deltaTime × speed, so each frame covers a fixed share of the
            // remaining distance. At 60 fps the normal speed of 1.5 moves about 2.5% per frame.
            // Between distance screens 1.5 × 7.5 = 11.25 moves about 19%. The rotation speed stays
            // 3.75 in both cases.
            cameraSpeed = defaultCameraSpeed*7.5f;
            rotationSpeed = defaultRotationSpeed*1.0f;
        }

        // move and rotate camera towards current screen
        transform.position = Vector3.Lerp(transform.position,model.ActiveScreen.CameraPosition,Time.deltaTime *cameraSpeed);
        // Screens without a Target keep the camera's current rotation.
        if(model.ActiveScreen.Target != null)
        {
            // If it is the distance measurement screen, look at a point between the current and the target screen
            Quaternion wantedAngle;
            // Between distance screens the view direction is measured from the destination camera
            // position, so the orientation does not swing while the camera travels. Otherwise it
            // aims from where the camera is now.
            if(DistanceInputChanged)
                wantedAngle = Quaternion.LookRotation(model.ActiveScreen.Target.transform.position-model.ActiveScreen.CameraPosition);
            else
                wantedAngle = Quaternion.LookRotation(model.ActiveScreen.Target.transform.position-transform.position);
            
            transform.rotation = Quaternion.Slerp(transform.rotation,wantedAngle,Time.deltaTime *rotationSpeed);
        }

        // handle keyboard for MachineNameInputScreen
        if(model.ActiveScreen.Id == DisplayScreenId.MachineName)
        {
            // Opened once per visit, with the current machine name as initial text.
            if(!isKeyboardOpen)
            {
                keyboard = TouchScreenKeyboard.Open(model.MachineName);
                isKeyboardOpen = true;
            }
            // The machine name follows the keyboard text every frame. Confirming the keyboard
            // advances to the next screen.
            model.MachineName = keyboard.text;
            if(keyboard.done)
                model.MoveToNextScreen();
        }
    }
    
    // Custom projection matrices
    private void SetupCustomProjectionMatrix()
    {
        // MatrixBlender and OffAxisProjection must also sit on this GameObject.
        blender = (MatrixBlender)GetComponent(typeof(MatrixBlender));
        standardProjectionMatrix = camera.projectionMatrix;
        standardWorldToCameraMatrix = camera.worldToCameraMatrix;
        offAxisProjection = (OffAxisProjection)GetComponent(typeof(OffAxisProjection));
    }
    
    // Methods for fulfilling the MainController-protocol
    public void RefreshGUI()
    {
        // Called when displayed values change. For input screens the numpad text and OK button are
        // updated first, then the Review, Result or Shims widgets are redrawn.
        if(model.ActiveScreen is InputScreen)
            UpdateNumpad();

        switch(model.ActiveScreen.Id)
        {
            case DisplayScreenId.Review:
                DisplayDistanceMeasurements();
                break;
            case DisplayScreenId.Result:
                ActivateResultScreen();
                break;
            case DisplayScreenId.Shims:
                ActivateShimsScreen();
                break;
        }
    }
    /// <summary>
    /// Distance input screens wait for the camera in a coroutine and return early, so the switch
    /// below never sees them. Dial screens that rotate the shaft show their widgets only when
    /// RotateShaftToPosition finishes, because it ends by calling ActivateGUI.
    /// </summary>
    public void ActiveScreenDidChange(DisplayScreen newScreen)
    {
        if(newScreen == null)
            return;
        
        Debug.Log("newScreen: " + newScreen);

        if(newScreen is DistanceInputScreen)
        {
            StartCoroutine(ActivateGUIUponArrival());
            return;
        }
        else
        {
           // display the tools and status messages
           if(newScreen is MenuScreen)
                ActivateMenuScreenGUI();
             
        }

        switch(newScreen.Id)
        {
            // Target clock angles: 9 o'clock is -90, 12 o'clock is 0, and both 9-to-3 and 12-to-3
            // turn to 90. Dials3oclock falls to default and shows its widgets without rotating.
            case DisplayScreenId.Dials9oclock:
                StartCoroutine(RotateShaftToPosition(-90));
                break;
            case DisplayScreenId.Dials9to3oclock:
                StartCoroutine(RotateShaftToPosition(90));
                break;
            case DisplayScreenId.Dials12oclock:
                StartCoroutine(RotateShaftToPosition(0));
                break;
            case DisplayScreenId.Dials12to3oclock:
                StartCoroutine(RotateShaftToPosition(90));
                break;
            // The result is computed once on entry and kept in calculationResult for the shims
            // screen and later refreshes.
            case DisplayScreenId.Result:
                calculationResult = model.Calculate();
                if(calculationResult == null)
                    Debug.LogError("Calculation error");
                else
                    Debug.Log(calculationResult);
                ActivateResultScreen();
                break;
            case DisplayScreenId.Shims:
                ActivateShimsScreen();
                break;
            default:
                ActivateGUI();
                break;

        }

    }
    
    /// <summary>
    /// Called before the Model switches screens, so the old screen's widgets are hidden before the
    /// new screen's appear.
    /// </summary>
    public void ActiveScreenWillChange(DisplayScreen oldScreen)
    {
        if(oldScreen == null)
            return;
        
        Debug.Log("oldScreen: " + oldScreen);

        if(oldScreen.Id == DisplayScreenId.MachineName)
            isKeyboardOpen = false;

        DeactivateGUI(oldScreen);
    }

    /// <summary>
    /// Shows the widgets of model.ActiveScreen. Input screens get the numpad first, then
    /// id-specific popups, arrows and masks. It is called directly, after camera arrival, or at the
    /// end of a shaft rotation.
    /// </summary>
    private void ActivateGUI()
    {
        DisplayScreen currentScreen = model.ActiveScreen;
        if(currentScreen is InputScreen)
            ActivateNumpad();

        switch(currentScreen.Id)
        {
            // arrowBackground appears with S2M and stays through C2M and M2F; DeactivateGUI hides
            // it only when leaving F2F.
            case DisplayScreenId.S2M:
                NGUITools.SetActive(arrowBackground, true);
                NGUITools.SetActive(S2MArrow, true);
                break;
            case DisplayScreenId.C2M:
                NGUITools.SetActive(C2MArrow, true);
                break;
            case DisplayScreenId.M2F:
                NGUITools.SetActive(M2FArrow, true);
                break;
            case DisplayScreenId.F2F:
                NGUITools.SetActive(F2FArrow, true);
                break;
            case DisplayScreenId.SagM:
                NGUITools.SetActive(sagInputMBackground, true);
                NGUITools.SetActive(sagInfoButton, true);
                NGUITools.SetActive(sagDarkMask, true);
                break;
            case DisplayScreenId.SagS:
                NGUITools.SetActive(sagInputSBackground, true);
                NGUITools.SetActive(sagInfoButton, true);
                NGUITools.SetActive(sagDarkMask, true);
                break;
            case DisplayScreenId.SagInfo:
                NGUITools.SetActive(sagGuide, true);
                NGUITools.SetActive(checkmarkButton, true);
                NGUITools.SetActive(sagLightMask, true);
                break;
            case DisplayScreenId.Dials9oclock:
                NGUITools.SetActive(checkmarkButton, true);
                NGUITools.SetActive(dials9background, true);
                NGUITools.SetActive(dials9popup, true);
                NGUITools.SetActive(dials9guide, true);
                break;
            case DisplayScreenId.Dials9to3oclock:
                NGUITools.SetActive(checkmarkButton, true);
                NGUITools.SetActive(dials9to3popup, true);
                NGUITools.SetActive(dials9to3guide, true);
                NGUITools.SetActive(dials9to3arrow, true);
                NGUITools.SetActive(dials9to3background, true);
                break;
            case DisplayScreenId.Dials3oclock:
                NGUITools.SetActive(dials3popup, true);
                NGUITools.SetActive(checkmarkButton, true);
                break;
            case DisplayScreenId.Dials12oclock:
                NGUITools.SetActive(checkmarkButton, true);
                NGUITools.SetActive(dials12popup, true);
                break;
            case DisplayScreenId.DialsInputSHorizontal:
                NGUITools.SetActive(dialsInputS_Square, true);
                break;
            case DisplayScreenId.DialsInputSVertical:
                NGUITools.SetActive(dialsInputS_Square, true);
                break;
            case DisplayScreenId.DialsInputMHorizontal:
                NGUITools.SetActive(dialsInputM_Square, true);
                break;
            case DisplayScreenId.DialsInputMVertical:
                NGUITools.SetActive(dialsInputM_Square, true);
                break;
            case DisplayScreenId.Dials12to3oclock:
                NGUITools.SetActive(checkmarkButton, true);
                NGUITools.SetActive(dials12to3popup, true);
                break;
            case DisplayScreenId.AdjustMotorRepeat:
                NGUITools.SetActive(adjustMotorRepeat, true);
                NGUITools.SetActive(returnToReviewButton, true);
                NGUITools.SetActive(adjustMotorBackground, true);
                NGUITools.SetActive(adjustMotorRestartDialButton, true);
                NGUITools.SetActive(adjustMotorLightMask, true);
                break;
        }
    }

    /// <summary>
    /// Hides what was shown for the given screen. Type-based cleanup runs before the id switch.
    /// Several ids share checkmarkButton, so it may be hidden more than once per change.
    /// </summary>
    public void DeactivateGUI(DisplayScreen screen)
    {
        if(screen is InputScreen)
            DeactivateDialInputScreen();

         if(screen is MenuScreen)
            DeactivateMenuScreenGUI();

        switch(screen.Id)
        {
            case DisplayScreenId.S2M:
                NGUITools.SetActive(S2MArrow, false);
                break;
            case DisplayScreenId.C2M:
                NGUITools.SetActive(C2MArrow, false);
                break;
            case DisplayScreenId.M2F:
                NGUITools.SetActive(M2FArrow, false);
                break;
            case DisplayScreenId.F2F:
                NGUITools.SetActive(F2FArrow, false);
                NGUITools.SetActive(numberDisplay, false);
                NGUITools.SetActive(arrowBackground, false);
                NGUITools.SetActive(checkmarkButton, false);
                break;
            case DisplayScreenId.SagM:
                NGUITools.SetActive(sagInputMBackground, false);
                NGUITools.SetActive(sagInfoButton, false);
                NGUITools.SetActive(sagDarkMask, false);
                break;
            case DisplayScreenId.SagS:
                NGUITools.SetActive(sagInputSBackground, false);
                NGUITools.SetActive(sagInfoButton, false);
                NGUITools.SetActive(sagDarkMask, false);
                break;
            case DisplayScreenId.SagInfo:
                NGUITools.SetActive(sagGuide, false);
                NGUITools.SetActive(checkmarkButton, false);
                NGUITools.SetActive(sagLightMask, false);
                break;
            case DisplayScreenId.Dials9oclock:
                NGUITools.SetActive(dials9guide, false);
                NGUITools.SetActive(dials9popup, false);
                break;
            case DisplayScreenId.Dials9to3oclock:
                NGUITools.SetActive(dials9to3popup, false);
                break;
            case DisplayScreenId.Dials3oclock:
                NGUITools.SetActive(dials3popup, false);
                break;
            case DisplayScreenId.Dials12oclock:
                NGUITools.SetActive(dials12popup, false);
                break;
            // Hides the coloured boxes and icons currently referenced by the holders that
            // ActivateResultScreen set.
            case DisplayScreenId.Result:
                NGUITools.SetActive(angleVertical, false);
                NGUITools.SetActive(offsetVertical, false);
                NGUITools.SetActive(angleHorizontal, false);
                NGUITools.SetActive(offsetHorizontal, false);
                NGUITools.SetActive(angleVerticalIcon, false);
                NGUITools.SetActive(offsetVerticalIcon, false);
                NGUITools.SetActive(angleHorizontalIcon, false);
                NGUITools.SetActive(offsetHorizontalIcon, false);
                NGUITools.SetActive(resultPanel, false);
				NGUITools.SetActive(whiteShimsButton, false);
                NGUITools.SetActive(yellowShimsButton, false);
                break;
            case DisplayScreenId.Shims:
                // The arrow holders are null until a shims arrow has been shown once.
                if(shimsArrowFront != null)
                    NGUITools.SetActive(shimsArrowFront, false);

                if(shimsArrowRear != null)
                    NGUITools.SetActive(shimsArrowRear, false);

                NGUITools.SetActive(shimsCheckmarkCenter, false);
                NGUITools.SetActive(shimsPanel, false);
                break;
            case DisplayScreenId.Dials12to3oclock:
                NGUITools.SetActive(dials12to3popup, false);
                break;
            case DisplayScreenId.AdjustMotorRepeat:
                NGUITools.SetActive(adjustMotorRepeat, false);
                NGUITools.SetActive(checkmarkButton, false);
                NGUITools.SetActive(adjustMotorBackground, false);
                NGUITools.SetActive(adjustMotorRestartDialButton, false);
                NGUITools.SetActive(adjustMotorLightMask, false);
                break;
        }

    }

    /// <summary>
    /// Hides every menu widget, whichever menu screen was active.
    /// </summary>
    public void DeactivateMenuScreenGUI()
    {
		NGUITools.SetActive(yellowTapeMeasure, false);
		NGUITools.SetActive(tapeMeasure, false);
		NGUITools.SetActive(startDialReadingButton, false);
        NGUITools.SetActive(startMenuPanel, false);
        NGUITools.SetActive(checkmarkButton, false);
    }

    private void DeactivateDialInputScreen()
    {
        NGUITools.SetActive(dialsInputS_Square, false);
        NGUITools.SetActive(dialsInputM_Square, false);
        NGUITools.SetActive(numberDisplay, false);
        NGUITools.SetActive(numpadDialInput, false);
        NGUITools.SetActive(checkmarkButton, false);
        NGUITools.SetActive(returnToReviewButton, false);
    }

    /// <summary>
    /// The projection is displaced only after a distance input screen, so only then is it blended
    /// back over 1.4 s to the matrices captured in Awake.
    /// </summary>
    private void ActivateMenuScreenGUI()
    {
        // If main camera was displaced
        if(model.PreviousScreen is DistanceInputScreen)
        {
            float duration = 1.4f;
            // change the camera back to default
            blender.BlendToMatrix(standardProjectionMatrix, duration);
            blender.BlendToWorldToCameraMatrix(standardWorldToCameraMatrix, duration);
        }

        // restore clock position
        if(model.ClockPosition != 0)
            StartCoroutine(RotateShaftToPosition(0));

        switch(model.ActiveScreen.Id)
        {
            case DisplayScreenId.Start:
                DisplayDistanceMeasurements();
                break;
            case DisplayScreenId.MachineName:
                NGUITools.SetActive(checkmarkButton, true);
                break;
            case DisplayScreenId.Review:
                DisplayDistanceMeasurements();
                break;
        }
    }
    
    /// <summary>
    /// Shows all four measured distances as formatted by the model. Start adds the yellow tape
    /// measure. Review adds the white tape measure, the dial-reading button, and the sag button
    /// unless auto-sag is on.
    /// </summary>
    private void DisplayDistanceMeasurements()
    {
        NGUITools.SetActive(startMenuPanel, true);

        S2MLabel.text = model.measuredDistanceDisplay(model.distanceS2MScreen);
        C2MLabel.text = model.measuredDistanceDisplay(model.distanceC2MScreen);
        M2FLabel.text = model.measuredDistanceDisplay(model.distanceM2FScreen);
        F2FLabel.text = model.measuredDistanceDisplay(model.distanceF2FScreen);

        switch(model.ActiveScreen.Id)
        {
            case DisplayScreenId.Start:
                NGUITools.SetActive(yellowTapeMeasure, true);
                break;
            case DisplayScreenId.Review:
                NGUITools.SetActive(tapeMeasure, true);
                NGUITools.SetActive(startDialReadingButton, true);
                NGUITools.SetActive(sagButton, !model.AutoSag);
                break;
        }
    }
    
    
    /// <summary>
    /// Waits in two stages for the camera. It first waits until 5% of the trip remains; on S2M it
    /// then blends to the off-axis projection for 0.8 s. It then waits until 1.8% remains before
    /// showing the widgets. yield return 1 only waits one frame.
    /// </summary>
    private IEnumerator ActivateGUIUponArrival()
    {
        // wait until the camera has arrived at the next screen. the positions are now very close
        while(getProximityRatio()>0.05)
            yield return 1;

        if (model.ActiveScreen.Id == DisplayScreenId.S2M)
        {
            float panDuration = 0.8f;
            // display active input screen
            blender.BlendToMatrix(offAxisProjection.GetCameraProjectionMatrix(model.distanceS2MScreen.CameraPosition), panDuration);
            yield return new WaitForSeconds(panDuration);
        }
        
        while(getProximityRatio()>0.018)
            yield return 1;

        ActivateGUI();
    }
    /// <summary>
    /// Divides the remaining distance to the active screen's camera position by the distance
    /// between the previous and active positions, giving 1 at departure and 0 on arrival. For a
    /// 10-unit trip with 0.5 left, the ratio is 0.05.
    /// </summary>
    private double getProximityRatio()
    {
        return ((transform.position-model.ActiveScreen.CameraPosition).magnitude)/((model.PreviousScreen.CameraPosition - model.ActiveScreen.CameraPosition).magnitude);
    }

    /// <summary>
    /// Both the label text and the OK button's visibility come from the model.
    /// </summary>
    private void UpdateNumpad()
    {
        numberDisplayLabel.text = model.getDistanceString();
        NGUITools.SetActive(checkmarkButton, model.shouldDisplayNumpadOKButton());
    }

    /// <summary>
    /// Runs each time an input screen is activated, so willClearEntryIfNumpadButtonIsPressed is set
    /// again on every visit.
    /// </summary>
    private void ActivateNumpad()
    {
        DisplayScreen currentScreen = model.ActiveScreen;
        if(currentScreen is InputScreen)
        {
            NGUITools.SetActive(numberDisplay, true);
            NGUITools.SetActive(numpadDialInput, true);

            InputScreen inputScreen = (InputScreen)currentScreen;
            NGUITools.SetActive(numpadPosNegDisabled, ShouldDisablePositiveNegativeButton(inputScreen));
            inputScreen.willClearEntryIfNumpadButtonIsPressed = true;
        }

        if(currentScreen is DialInputScreen)
        {
            // On dial input screens the back-to-review button shows, except on the two sag
            // screens.
            bool shouldDisplayBackButton = !(currentScreen.Id == DisplayScreenId.SagM || currentScreen.Id == DisplayScreenId.SagS);
            NGUITools.SetActive(returnToReviewButton, shouldDisplayBackButton);
        }

        UpdateNumpad();
    }

    /// <summary>
    /// S2M and both sag inputs get the disabled overlay over the sign key; every other input screen
    /// leaves it usable.
    /// </summary>
    private bool ShouldDisablePositiveNegativeButton(InputScreen inputScreen)
    {
        switch(inputScreen.Id)
        {
            case DisplayScreenId.S2M:
                return true;
            case DisplayScreenId.SagM:
                return true;
            case DisplayScreenId.SagS:
                return true;
            default:
                return false;
        }
    }

    // Methods for rotating the shaft
    
    private IEnumerator RotateShaftToPosition(int targetPosition)
    {
        // Turns by the difference from model.ClockPosition at 180° per second. From 0 to -90 the
        // rotation is -90 and the duration 0.5 s, so each frame adds deltaTime × -180°.
        float rotation = targetPosition-model.ClockPosition;
        float duration = Mathf.Abs(rotation)/180.0f;
        float accumulatedRotation = 0;
        float stepRotation = 0;
        // ClockPosition is updated before animating, so a call started during a running rotation
        // measures from the new target, not from the shaft's current angle.
        model.ClockPosition = targetPosition;

        while(Mathf.Abs(accumulatedRotation) < Mathf.Abs(rotation))
        {
            stepRotation = Time.deltaTime*rotation/duration;
            // The final step is clamped so the total equals rotation exactly. With 85° done and a
            // 7.5° step toward 90, the step becomes 5°.
            if(Mathf.Abs(stepRotation+accumulatedRotation) > Mathf.Abs(rotation))
              stepRotation = rotation-accumulatedRotation;

            // The shaft and screws get identical steps around the same pivot, so they stay
            // together.
            rotatingShaft.transform.RotateAround(rotationPivot, rotationAxis, stepRotation);
            rotatingScrews.transform.RotateAround(rotationPivot, rotationAxis, stepRotation);
            accumulatedRotation += stepRotation;

            yield return null;  
        }

        // Widgets for the new dial screen appear only once the shaft is in place.
        ActivateGUI();
    }

    // Methods for Result Screen

    private void TrySetActive(GameObject go, bool active) {
        // The result holders are null before the first result is shown.
        if(go != null)
            NGUITools.SetActive(go, active);
    }

    /// <summary>
    /// Each error v is compared with its tolerance t. Above 2t is red; t ≤ v ≤ 2t is yellow; 0 ≤ v
    /// &lt; t is green with a positive icon; -t ≤ v &lt; 0 is green with a negative icon; -2t ≤ v
    /// &lt; -t is yellow; below -2t is red. Yellow and red use white icons with the sign of v. With
    /// t = 0.05, 0.12 is red, 0.07 yellow, -0.05 green and -0.08 yellow.
    /// </summary>
    private void ActivateResultScreen()
    {
        NGUITools.SetActive(resultPanel, true);

        double value = 0.0f;
        double tolerance = 0.0f;

        // Default tolerances for Metric Systems
        double toleranceOffset = Model.TOLERANCE_OFFSET_METRIC;
        // Metric tolerances apply unless the display unit is imperial. Angle and offset each have
        // their own tolerance.
        double toleranceAngle = Model.TOLERANCE_ANGLE_METRIC;

        // If Metric system is wrongly set to default, change it to Imperial values
        if (model.DisplayLenghtUnit == LengthUnit.IMPERIAL)
        {
            toleranceOffset = Model.TOLERANCE_OFFSET_IMPERIAL;
            toleranceAngle = Model.TOLERANCE_ANGLE_IMPERIAL;
        }

        // The boxes and icons chosen last time are hidden first. The checkmark test below reads
        // the green objects' active state, which would otherwise carry over from a previous
        // result.
        TrySetActive(angleVertical, false);
        TrySetActive(angleVerticalIcon, false);
        TrySetActive(offsetVertical, false);
        TrySetActive(offsetVerticalIcon, false);
        TrySetActive(angleHorizontal, false);
        TrySetActive(angleHorizontalIcon, false);
        TrySetActive(offsetHorizontal, false);
        TrySetActive(offsetHorizontalIcon, false);

        // vert
        value = calculationResult.VerticalAngleError;
        // Vertical angle uses toleranceAngle with the six bands described above.
        tolerance = toleranceAngle;
        if(value > 2*tolerance)
        {
            angleVertical = angleVerticalRed;
            angleVerticalIcon = angleVerticalWhitePositive;
        }
        else if(value >= tolerance)
        {
            angleVertical = angleVerticalYellow;
            angleVerticalIcon = angleVerticalWhitePositive;
        }
        else if(value >= 0)
        {
            angleVertical = angleVerticalGreen;
            angleVerticalIcon = angleVerticalGreenPositive;
        }
        else if(value >= -tolerance)
        {
            angleVertical = angleVerticalGreen;
            angleVerticalIcon = angleVerticalGreenNegative;
        }
        else if(value >= -2*tolerance)
        {
            angleVertical = angleVerticalYellow;
            angleVerticalIcon = angleVerticalWhiteNegative;
        }
        else if(value < -2*tolerance)
        {
            angleVertical = angleVerticalRed;
            angleVerticalIcon = angleVerticalWhiteNegative;
        }
        // Exactly one box and one icon per value become active.
        NGUITools.SetActive(angleVertical, true);
        NGUITools.SetActive(angleVerticalIcon, true);

        // The vertical offset repeats the same bands with toleranceOffset.
        value = calculationResult.VerticalOffsetError;
        tolerance = toleranceOffset;
        if(value > 2*tolerance)
        {
            offsetVertical = offsetVerticalRed;
            offsetVerticalIcon = offsetVerticalWhitePositive;
        }
        else if(value >= tolerance)
        {
            offsetVertical = offsetVerticalYellow;
            offsetVerticalIcon = offsetVerticalWhitePositive;
        }
        else if(value >= 0)
        {
            offsetVertical = offsetVerticalGreen;
            offsetVerticalIcon = offsetVerticalGreenPositive;
        }
        else if(value >= -tolerance)
        {
            offsetVertical = offsetVerticalGreen;
            offsetVerticalIcon = offsetVerticalGreenNegative;
        }
        else if(value >= -2*tolerance)
        {
            offsetVertical = offsetVerticalYellow;
            offsetVerticalIcon = offsetVerticalWhiteNegative;
        }
        else if(value < -2*tolerance)
        {
            offsetVertical = offsetVerticalRed;
            offsetVerticalIcon = offsetVerticalWhiteNegative;
        }
        NGUITools.SetActive(offsetVertical, true);
        NGUITools.SetActive(offsetVerticalIcon, true); 

        // True only when both vertical angle and offset fell in a green band, that is -t ≤ v < t.
        bool verticalIsAligned = NGUITools.GetActive(angleVerticalGreen) && NGUITools.GetActive(offsetVerticalGreen);
        NGUITools.SetActive(verticalCheckmark, verticalIsAligned);
        

        // hor
        value = calculationResult.HorizontalAngleError;
        // The horizontal angle and offset repeat the vertical classification and checkmark rule.
        tolerance = toleranceAngle;
        if(value > 2*tolerance)
        {
            angleHorizontal = angleHorizontalRed;
            angleHorizontalIcon = angleHorizontalWhitePositive;
        }
        else if(value >= tolerance)
        {
            angleHorizontal = angleHorizontalYellow;
            angleHorizontalIcon = angleHorizontalWhitePositive;
        }
        else if(value >= 0)
        {
            angleHorizontal = angleHorizontalGreen;
            angleHorizontalIcon = angleHorizontalGreenPositive;
        }
        else if(value >= -tolerance)
        {
            angleHorizontal = angleHorizontalGreen;
            angleHorizontalIcon = angleHorizontalGreenNegative;
        }
        else if(value >= -2*tolerance)
        {
            angleHorizontal = angleHorizontalYellow;
            angleHorizontalIcon = angleHorizontalWhiteNegative;
        }
        else if(value < -2*tolerance)
        {
            angleHorizontal = angleHorizontalRed;
            angleHorizontalIcon = angleHorizontalWhiteNegative;
        }
        NGUITools.SetActive(angleHorizontal, true);
        NGUITools.SetActive(angleHorizontalIcon, true);

        value = calculationResult.HorizontalOffsetError;
        tolerance = toleranceOffset;
        if(value>2*tolerance)
        {
            offsetHorizontal = offsetHorizontalRed;
            offsetHorizontalIcon = offsetHorizontalWhitePositive;
        }
        else if(value>=tolerance)
        {
            offsetHorizontal = offsetHorizontalYellow;
            offsetHorizontalIcon = offsetHorizontalWhitePositive;
        }
        else if(value>=0)
        {
            offsetHorizontal = offsetHorizontalGreen;
            offsetHorizontalIcon = offsetHorizontalGreenPositive;
        }
        else if(value>=-tolerance)
        {
            offsetHorizontal = offsetHorizontalGreen;
            offsetHorizontalIcon = offsetHorizontalGreenNegative;
        }
        else if(value>=-2*tolerance)
        {
            offsetHorizontal = offsetHorizontalYellow;
            offsetHorizontalIcon = offsetHorizontalWhiteNegative;
        }
        else if(value<-2*tolerance)
        {
            offsetHorizontal = offsetHorizontalRed;
            offsetHorizontalIcon = offsetHorizontalWhiteNegative;
        }
        NGUITools.SetActive(offsetHorizontal, true);
        NGUITools.SetActive(offsetHorizontalIcon, true);

        bool horizontalIsAligned = NGUITools.GetActive(angleHorizontalGreen) && NGUITools.GetActive(offsetHorizontalGreen);
        NGUITools.SetActive(horizontalCheckmark, horizontalIsAligned);

        // activate/deactivate whiteshims button
        bool both = verticalIsAligned && horizontalIsAligned;
        // The white shims button shows only when all four values are green; otherwise the yellow
        // one shows.
        NGUITools.SetActive(whiteShimsButton, both);
        NGUITools.SetActive(yellowShimsButton, !both);

        // Labels and the optional screenshot follow once the colours are set.
        DisplayResults();
    }

    /* ScreenShotNumber is increased every time a screenshot is taken
     */
    private void TakeScreenshot()
    {
        // The file name joins an eight-digit yyyyMMdd date, the machine name and the counter with
        // underscores. The counter is incremented first, so the name carries the new count.
        string date = DateTime.Now.ToString("yyyyMMdd");
        ScreenshotManager.ScreenShotNumber=ScreenshotManager.ScreenShotNumber+1;
        string filename = date + "_" + model.MachineName + "_" + ScreenshotManager.ScreenShotNumber  + ".png";
        this.filenameLabel.text = filename;
        // Saving runs as a coroutine into the album named by Model.ALBUM_NAME, while the label
        // shows the name at once.
        StartCoroutine(ScreenshotManager.Save(filename, Model.ALBUM_NAME));
    }

    private void DisplayResults()
    {
        // Both angle boxes share the same division text from the model.
        horizontalAngleDivision.text = model.AngleDivisionString;
        verticalAngleDivision.text = model.AngleDivisionString;

        // Every value is formatted by the model and then passed through PreventResultboxOverflow.
        frontVerticalLabel.text = PreventResultboxOverflow(model.formatOffset(calculationResult.FrontVertical));
        rearVerticalLabel.text = PreventResultboxOverflow(model.formatOffset(calculationResult.RearVertical));
        frontHorizontalLabel.text = PreventResultboxOverflow(model.formatOffset(calculationResult.FrontHorizontal));
        rearHorizontalLabel.text = PreventResultboxOverflow(model.formatOffset(calculationResult.RearHorizontal));
        angleHorizontalLabel.text = PreventResultboxOverflow(model.formatAngle(calculationResult.HorizontalAngleError));
        angleVerticalLabel.text = PreventResultboxOverflow(model.formatAngle(calculationResult.VerticalAngleError));
        offsetHorizontalLabel.text = PreventResultboxOverflow(model.formatOffset(calculationResult.HorizontalOffsetError));
        offsetVerticalLabel.text = PreventResultboxOverflow(model.formatOffset(calculationResult.VerticalOffsetError));

        // With autosave on, every result display takes a screenshot. Redraws of the Result screen,
        // such as those from UpdateAutoSag, also save a new file.
        if(model.Autosave){
            TakeScreenshot();   
       } else {
            // Clearing the label leaves no old file name from an earlier result.
            this.filenameLabel.text = null;
       }
    }

    // Truncate if more than six characters long
    // This should fit the box
    private string PreventResultboxOverflow(string input) {
        // A leading minus is ignored when measuring, but the returned text keeps it. "-12.345"
        // checks 6 characters and comes back unchanged; "1234.567" has 8 and becomes "---".
        int maxDesiredLength = 6;
        string s = input;
        if(input.StartsWith("-")) {
            s = input.Substring(1, input.Length-1);
        }
        return s.Length > maxDesiredLength ? "---" : input;
    }
    
    //Methods for ActivateGUI()
    public void StartMeasurementOnClick()
    {
        // Drops any custom or blended matrices so the camera computes its own before measurement
        // starts.
        camera.ResetProjectionMatrix();
        camera.ResetWorldToCameraMatrix();
        model.StartMeasurement();
    }

    /// <summary>
    /// The settings-drawer handlers change one option through the model or setCrossDialsMode, then
    /// resync the drawer's checkmarks.
    /// </summary>
    public void modeCrossDials()
    {
        setCrossDialsMode(true);
        UpdateSettingsDrawer();
    }
    
    public void modeNormalDials()
	{
        setCrossDialsMode(false);
        UpdateSettingsDrawer();
    }

    public void LengthUnitMM()
    {
        model.DisplayLenghtUnit = LengthUnit.METRIC;
        UpdateSettingsDrawer();
    }

    public void LengthUnitINCH()
    {
        model.DisplayLenghtUnit = LengthUnit.IMPERIAL;
        UpdateSettingsDrawer();
    }

    /// <summary>
    /// A first-run unit choice updates the panel's own checkmarks. DeactivateUnitChoiceDialog then
    /// closes the panel after a short delay and saves the unit.
    /// </summary>
    public void LengthUnitMMFirstTime()
    {
        model.DisplayLenghtUnit = LengthUnit.METRIC;
        UpdateSettingsPanel();
        StartCoroutine(DeactivateUnitChoiceDialog());
    }

    public void LengthUnitINCHFirstTime()
    {
        model.DisplayLenghtUnit = LengthUnit.IMPERIAL;
        UpdateSettingsPanel();
        StartCoroutine(DeactivateUnitChoiceDialog());
    }
    
    public void AutosaveClicked()
    {
        model.Autosave = !model.Autosave;
        UpdateSettingsDrawer();
    }

    /// <summary>
    /// Toggles auto-sag. Both handlers recalculate the result and refresh the GUI.
    /// </summary>
    public void AutoSagCheckboxClicked()
    {
        if (model.AutoSag)
            AutoSagDeactivated();
        else
            AutoSagActivated();
    }

    /// <summary>
    /// If a sag screen is active when auto-sag is turned on, the model is advanced until the active
    /// screen is none of SagInfo, SagM or SagS.
    /// </summary>
    public void AutoSagActivated()
    {
        model.AutoSag = true;
        UpdateAutoSag();

        while (model.ActiveScreen.Id == DisplayScreenId.SagInfo || model.ActiveScreen.Id == DisplayScreenId.SagM || model.ActiveScreen.Id == DisplayScreenId.SagS)
        {
            model.MoveToNextScreen();
        }
    }

    public void AutoSagDeactivated()
    {
        model.AutoSag = false;
        UpdateAutoSag();
    }


    /// <summary>
    /// The result is recomputed after the auto-sag change. RefreshGUI then redraws the current
    /// screen, and the drawer checkmarks are resynced.
    /// </summary>
    private void UpdateAutoSag()
    {
        calculationResult = model.Calculate();
        RefreshGUI();
        UpdateSettingsDrawer();
    }

#region settingsdrawer

    /// <summary>
    /// Closing fades the mask, slides the drawer off, shows the settings button after the 1 s
    /// slide, and saves settings to the user profile.
    /// </summary>
    public void CloseSettings()
    {
        bool isOpen = false;
        StartCoroutine(this.fadeOutSettingsDarkMask());
        ToggleSettingsDrawer(isOpen);
        StartCoroutine(ToggleSettingsButton(isOpen));
        model.SaveSettingsToUserProfile();
    }

    /// <summary>
    /// Opening hides the settings button at once, slides the drawer in, fades the mask in, then
    /// syncs the checkmarks.
    /// </summary>
    public void SettingsMenuOnClick()
    {
        bool isOpen = true;
        ToggleSettingsDrawer(isOpen);
        StartCoroutine(ToggleSettingsButton(isOpen));
		StartCoroutine(this.fadeInSettingsDarkMask());
        UpdateSettingsDrawer();
    }

    /// <summary>
    /// The settings button is hidden while the drawer is open, so this serves as an open test.
    /// </summary>
    private bool IsSettingsButtonHidden()
    {
        return !NGUITools.GetActive(settingsButton);
    }

    /// <summary>
    /// The drawer is 960 + 200 = 1160 wide. The dark mask spans the screen width in 720-high units
    /// plus 200: on 16:9, 1.7778 × 720 = 1280, so 1480. Ceil rounds a fractional width up.
    /// </summary>
    private void SetupSettingsDrawer()
    {
        bool isOpen = false;
        settingsDrawer.GetComponent<UIWidget>().width = settingsDrawerWidth + extraWidth;
        ToggleSettingsDrawer(isOpen);
        StartCoroutine(ToggleSettingsButton(isOpen));

        // Bugfix for menu settings darkmask off by one pixels on 720x480 screens
        settingsDarkMask.GetComponent<UIWidget>().width = Convert.ToInt32(Mathf.Ceil(screenRatio * defaultScreenHeight)) + extraWidth;
    }

    /// <summary>
    /// Slides the drawer's x over 1 s with easeOutQuint. The open position is (960 + 10) × 0.002778
    /// × 0.5 ≈ 1.347. The closed position is -(screenRatio + 0.25), about -2.028 on a 16:9 screen.
    /// </summary>
    private void ToggleSettingsDrawer(bool willAppear)
    {
        float offscreenMargin = 0.25f;

        float x;
        if(willAppear)
        {
			if ((float)Screen.width / (float)Screen.height >= (1.6) && (float)Screen.width / (float)Screen.height <(1.74)) {
                benchmarkWidth =345; //zoom in on 1472x888 screen
	        }

            x = -(screenRatio - ((float)settingsDrawerWidth / (float)benchmarkWidth));
            x = (settingsDrawerWidth + 10) * 0.002778f * 0.5f;
        }
        else
            x = -(screenRatio + offscreenMargin); // start offscreen

        Debug.Log("pos: " + x);

        float duration = 1f;
		iTween.MoveTo(settingsDrawer, iTween.Hash("x", x, "time", duration,"easeType",iTween.EaseType.easeOutQuint));
    }



	/// <summary>
	/// Fades alpha to 0 over 1 s, then deactivates the mask so it no longer covers the screen.
	/// </summary>
	private IEnumerator fadeOutSettingsDarkMask()
	{
        Debug.Log("fadeOUT");
		float duration = 1.0f;
		TweenAlpha.Begin(settingsDarkMask, duration, 0f);
		yield return new WaitForSeconds(duration);
		NGUITools.SetActive(settingsDarkMask, false);
	}

	/// <summary>
	/// Counterpart of fadeOutSettingsDarkMask; both fades last 1 s.
	/// </summary>
	private IEnumerator fadeInSettingsDarkMask()
	{
		float duration = 1.0f;
		NGUITools.SetActive(settingsDarkMask, true);
		yield return null; // force to create the components before tweening.
		TweenAlpha.Begin(settingsDarkMask, duration, 1f);
	}

    /// <summary>
    /// Opening hides the button at once. Closing waits 1 s, matching the drawer's slide duration,
    /// before showing it again.
    /// </summary>
    private IEnumerator ToggleSettingsButton(bool willAppear)
    {
        float duration = (willAppear ? 0f : 1f);
        yield return new WaitForSeconds(duration);
        NGUITools.SetActive(settingsButton, !willAppear);
    }

    /// <summary>
    /// Only reflects model state into the checkmarks; it writes nothing back.
    /// </summary>
    private void UpdateSettingsDrawer()
    {
        bool mmIsActivated = model.DisplayLenghtUnit == LengthUnit.METRIC;
        bool inchIsActivated = model.DisplayLenghtUnit == LengthUnit.IMPERIAL;

        NGUITools.SetActive(mmCheckmark, mmIsActivated);
        NGUITools.SetActive(inchCheckmark, inchIsActivated);

        NGUITools.SetActive(crossDialsCheckmark, model.crossDials);
        NGUITools.SetActive(normalDialsCheckmark, !model.crossDials);

        NGUITools.SetActive(autosaveCheckMark, model.Autosave);

        NGUITools.SetActive(autoSagCheckMark, model.AutoSag);


	}

#endregion

#region settingsPanel

    /// <summary>
    /// First-run counterpart of UpdateSettingsDrawer's unit checkmarks.
    /// </summary>
    private void UpdateSettingsPanel()
    {
        bool mmIsActivated = model.DisplayLenghtUnit == LengthUnit.METRIC;
        bool inchIsActivated = model.DisplayLenghtUnit == LengthUnit.IMPERIAL;

        NGUITools.SetActive(mmCheckmarkFirstTime, mmIsActivated);
        NGUITools.SetActive(inchCheckmarkFirstTime, inchIsActivated);
    }

    /// <summary>
    /// After a 0.4 s pause, decrements the panel count shared with the kit panel buttons. The mask
    /// fades only if this was the last open panel. The chosen unit is then saved, and the first-run
    /// flag is cleared.
    /// </summary>
    private IEnumerator DeactivateUnitChoiceDialog()
    {
        yield return new WaitForSeconds(0.4f);
        if (--numberOfSettingsPanels == 0)
        {
            StartCoroutine(this.fadeOutSettingsDarkMask());
        }
        NGUITools.SetActive(settingsPanel, false);
        PersistentUserPreferences.setLengthUnit(model.DisplayLenghtUnit);
        PersistentUserPreferences.setFirstTimeAppIsRunning(false);

    }

    /// <summary>
    /// Each tap toggles the autosave info message.
    /// </summary>
    public void AutosaveInfo()
    {
        bool isActive = NGUITools.GetActive(autosaveInfoMessage);
        NGUITools.SetActive(autosaveInfoMessage, !isActive);
    }

    #endregion
    
    #region shimsscreen

    /// <summary>
    /// Shows front and rear shim changes from the vertical results. The centre checkmark needs
    /// |vertical angle| &lt; angle tolerance and |vertical offset| &lt; offset tolerance, both
    /// strictly, so a value exactly at the tolerance does not qualify.
    /// </summary>
    private void ActivateShimsScreen()
    {
        NGUITools.SetActive(shimsPanel, true);

        // Default tolerances in Metric System
        double toleranceOffset = Model.TOLERANCE_OFFSET_METRIC;
        double toleranceAngle = Model.TOLERANCE_ANGLE_METRIC;

        // If Imperial is selected (incorrectly) set tolerances accordingly
        if (model.DisplayLenghtUnit == LengthUnit.IMPERIAL)
        {
            toleranceOffset = Model.TOLERANCE_OFFSET_IMPERIAL;
            toleranceAngle = Model.TOLERANCE_ANGLE_IMPERIAL;
        }
        bool activateCheckmark = Mathf.Abs((float)calculationResult.VerticalAngleError) < toleranceAngle && Mathf.Abs((float)calculationResult.VerticalOffsetError) < toleranceOffset;
        NGUITools.SetActive(shimsCheckmarkCenter, activateCheckmark);

        // reset arrows
        if (shimsArrowFront != null)
            NGUITools.SetActive(shimsArrowFront, false);
        if (shimsArrowRear != null)
            NGUITools.SetActive(shimsArrowRear, false);

        // A positive rounded shims number shows a remove arrow and a negative one an add arrow.
        // The small variants are used while the checkmark shows. The previous arrow was hidden
        // above, so zero leaves that side empty.
        float frontShimsNumber = model.getRoundedShimsNumber(calculationResult.FrontVertical);
        if (frontShimsNumber != 0)
        {
            if (frontShimsNumber > 0)
            {
                shimsArrowFront = activateCheckmark ? shimsArrowFrontRemoveSmall : shimsArrowFrontRemove;
            }
            else if (frontShimsNumber < 0)
            {
                shimsArrowFront = activateCheckmark ? shimsArrowFrontAddSmall : shimsArrowFrontAdd;
            }
            NGUITools.SetActive(shimsArrowFront, true);
        }
        
        float rearShimsNumber = model.getRoundedShimsNumber(calculationResult.RearVertical);
        if (rearShimsNumber != 0)
        {
            if (rearShimsNumber > 0)
            {
                shimsArrowRear = activateCheckmark ? shimsArrowRearRemoveSmall : shimsArrowRearRemove;
            }
            else if (rearShimsNumber < 0)
            {
                shimsArrowRear = activateCheckmark ? shimsArrowRearAddSmall : shimsArrowRearAdd;
            }
            NGUITools.SetActive(shimsArrowRear, true);
        }

        
        // These labels use shim formatting and PreventShimsOverflow, which counts the minus sign,
        // unlike the result-box check.
        shimsFrontLabel.text = PreventShimsOverflow(model.formatShimsOffset(calculationResult.FrontVertical));
        shimsRearLabel.text = PreventShimsOverflow(model.formatShimsOffset(calculationResult.RearVertical));
    }

    /// <summary>
    /// Seven or more characters become "---": "12.345" passes, but "-12.345" does not.
    /// </summary>
    private String PreventShimsOverflow(string input)
    {
        int maxDesiredLength = 6;
        return input.Length > maxDesiredLength ? "---" : input;
    }
    #endregion



    #region dials-kit
    /// <summary>
    /// The two info pages are exclusive; each helper shows one page and hides the other.
    /// </summary>
    private void DialsKitInfoPageTwo()
    {
        NGUITools.SetActive(dialsKitInfoPageOne, false);
        NGUITools.SetActive(dialsKitInfoPageTwo, true);
    }

    private void DialsKitInfoPageOne()
    {
        NGUITools.SetActive(dialsKitInfoPageOne, true);
        NGUITools.SetActive(dialsKitInfoPageTwo, false);
    }


    /// <summary>
    /// Both buttons only advance the model to its next screen.
    /// </summary>
    public void ShimsButtonPressed()
    {
        model.MoveToNextScreen();
    }
    public void AdjustMotorButton()
    {
        model.MoveToNextScreen();
    }

    /// <summary>
    /// Each first-run choice closes the panel, decrements the shared count and fades the mask at
    /// zero, then sets dial mode and auto-sag. This button picks cross dials with auto-sag off.
    /// DialsKitTrueButtonPressed picks normal dials with auto-sag on, and
    /// DialsKitFalseButtonPressed picks normal dials with auto-sag off.
    /// </summary>
    public void CrossDialsTrueButtonPressed()
    {
        if (--numberOfSettingsPanels == 0)
        {
            StartCoroutine(this.fadeOutSettingsDarkMask());
        }
        NGUITools.SetActive(dialsKitSettingsPanel, false);
        setCrossDialsMode(true);
        // setCrossDialsMode(true) already turns auto-sag off if it was on. This call also
        // recalculates and refreshes when it was off.
        AutoSagDeactivated();

    }

    public void DialsKitTrueButtonPressed()
    {
        if (--numberOfSettingsPanels == 0)
        {
            StartCoroutine(this.fadeOutSettingsDarkMask());
        }
        NGUITools.SetActive(dialsKitSettingsPanel, false);
        setCrossDialsMode(false);
        AutoSagActivated();
    }

    public void DialsKitFalseButtonPressed()
    {
        if (--numberOfSettingsPanels == 0)
        {
            StartCoroutine(this.fadeOutSettingsDarkMask());
        }
        NGUITools.SetActive(dialsKitSettingsPanel, false);
        setCrossDialsMode(false);
        AutoSagDeactivated();
    }

    /// <summary>
    /// Opens an external information page in the system browser.
    /// </summary>
    public void DialsKitInfoButtonClicked()
    {
        Application.OpenURL("http://www.dialguide.example");
    }

    public void DialsKitInfoPanelRightButton()
    {
        DialsKitInfoPageTwo();
    }

    public void DialsKitInfoPanelLeftButton()
    {
        DialsKitInfoPageOne();
    }

    /// <summary>
    /// Closing the info panel moves the drawer back to its open position if the settings button is
    /// hidden, which is the case while the drawer is open.
    /// </summary>
    public void DialsKitInfoPanelCloseButton()
    {
        NGUITools.SetActive(dialsKitInfoPanel, false);
        if (IsSettingsButtonHidden())
        {
            ToggleSettingsDrawer(true);
        }
    }

    public void ReadMoreDialsKitInfo()
    {
        Application.OpenURL("http://www.vendor.example/products/kit/");
    }
    #endregion


    #region sag

    /// <summary>
    /// The sag and dial-reading buttons hand navigation to the model, which then drives the
    /// screen-change callbacks.
    /// </summary>
    public void StartSagInfo()
    {
        model.StartSagInfoScreen();
    }
    public void StartSagScreen()
    {
        model.StartSagScreen();
    }

    public void StartDialReadingButtonOnClick()
    {
        model.StartDialReadings();
    }

    #endregion

    #region navigation
    
    public void ReturnToReview()
    {
        model.ReturnToReview();
    }

    #endregion
    
    #region buttonOnClick
    
    /// <summary>
    /// Each numpad handler forwards one key to processNumpadButtonPressed.
    /// </summary>
    public void NumpadButtonZeroPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.ZERO);
    }
    
    public void NumpadButtonOnePressed()
    {
        model.processNumpadButtonPressed(NumpadButton.ONE);
    }
    
    public void NumpadButtonTwoPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.TWO);
    }
    
    public void NumpadButtonThreePressed()
    {
        model.processNumpadButtonPressed(NumpadButton.THREE);
    }
    
    public void NumpadButtonFourPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.FOUR);
    }
    
    public void NumpadButtonFivePressed()
    {
        model.processNumpadButtonPressed(NumpadButton.FIVE);
    }
    
    public void NumpadButtonSixPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.SIX);
    }
    
    public void NumpadButtonSevenPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.SEVEN);
    }
    
    public void NumpadButtonEightPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.EIGHT);
    }
    
    public void NumpadButtonNinePressed()
    {
        model.processNumpadButtonPressed(NumpadButton.NINE);
    }
    
    public void NumpadButtonPointPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.POINT);
    }
    
    public void NumpadButtonBackPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.BACKSPACE);
    }
    
    public void NumpadButtonCPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.C);
    }
    
    /// <summary>
    /// The sign key; ActivateNumpad covers it with numpadPosNegDisabled on S2M and the sag screens.
    /// </summary>
    public void NumpadButtonPosNegPressed()
    {
        model.processNumpadButtonPressed(NumpadButton.POSITIVE_NEGATIVE);
    }
    
    public void NumpadButtonDonePressed()
    {
        // Hidden before the model handles OK; UpdateNumpad later sets it again from
        // shouldDisplayNumpadOKButton.
        NGUITools.SetActive(checkmarkButton, false);
        model.processNumpadButtonPressed(NumpadButton.OK);
    }
#endregion
}
