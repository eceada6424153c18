/*
 * Reads and writes app settings through Unity's PlayerPrefs, one key per setting. Every setter
 * calls PlayerPrefs.Save right away. Booleans are stored as 0 or 1, while auto sag and cross dials
 * use three-state codes whose default of 0 means never saved.
 */
using UnityEngine;
using System;

public class PersistentUserPreferences {

  private static readonly string KEY_LENGTH_UNIT = "key_length_unit";
  private static readonly string KEY_AUTOSAVE = "key_autosave";
  private static readonly string KEY_FIRST_TIME_APP_IS_RUNNING = "key_first_time";
  private static readonly string KEY_AUTOSAG = "key_autosag";
  private static readonly string KEY_CROSSDIALS = "key_crossdials";

  /// <summary>
  /// Model treats only TRUE as on, so UNKNOWN and FALSE both mean off.
  /// </summary>
  public class DIALS_KIT {
    public static readonly int UNKNOWN = 0;
    public static readonly int TRUE = 1;
    public static readonly int FALSE = 2;
  }

  public class CROSSDIALS {
    public static readonly int UNKNOWN = 0;
    public static readonly int TRUE = 1;
    public static readonly int FALSE = 2;
  }

  public static void setLengthUnit(LengthUnit lengthUnit) {
    PlayerPrefs.SetInt(KEY_LENGTH_UNIT, (int) lengthUnit);
    PlayerPrefs.Save();
  }

  public static LengthUnit getLengthUnit() {
    // A value that was never saved, or is not recognised, reads back as UNKNOWN.
    int savedLengthUnitInt = PlayerPrefs.GetInt(KEY_LENGTH_UNIT, (int) LengthUnit.UNKNOWN);
    
    switch (savedLengthUnitInt) {
    case (int) LengthUnit.METRIC:
      return LengthUnit.METRIC;

    case (int) LengthUnit.IMPERIAL:
      return LengthUnit.IMPERIAL;

    default:
      return LengthUnit.UNKNOWN;
    }
  }

  public static void setAutosave(bool autosave) {
    PlayerPrefs.SetInt(KEY_AUTOSAVE, Convert.ToInt32(autosave));
    PlayerPrefs.Save();
  }

  public static bool getAutosave() {
    // Defaults to true, so a fresh install reads autosave as on.
    return Convert.ToBoolean(PlayerPrefs.GetInt(KEY_AUTOSAVE, Convert.ToInt32(true)));
  }

  public static void setFirstTimeAppIsRunning(bool firstTimeAppIsRunning) {
    PlayerPrefs.SetInt(KEY_FIRST_TIME_APP_IS_RUNNING, Convert.ToInt32(firstTimeAppIsRunning));
    PlayerPrefs.Save();
  }

  public static bool getFirstTimeAppIsRunning() {
    // Defaults to true until setFirstTimeAppIsRunning(false) has been saved.
    return Convert.ToBoolean(PlayerPrefs.GetInt(KEY_FIRST_TIME_APP_IS_RUNNING, Convert.ToInt32(true)));
  }

  public static void setAutoSag(int dialsKitEnabled) {
    PlayerPrefs.SetInt(KEY_AUTOSAG, dialsKitEnabled);
    PlayerPrefs.Save();
  }

  public static int getAutoSag() {
    return PlayerPrefs.GetInt(KEY_AUTOSAG, PersistentUserPreferences.DIALS_KIT.UNKNOWN);
  }

  public static void setCrossDials(int crossDialsEnabled) {
    PlayerPrefs.SetInt(KEY_CROSSDIALS, crossDialsEnabled);
    PlayerPrefs.Save();
  }

  public static int getCrossDials() {
    return PlayerPrefs.GetInt(KEY_CROSSDIALS, PersistentUserPreferences.CROSSDIALS.UNKNOWN);
  }
}
