/*
 * An input screen for dial and sag readings that accepts -9999 to 9999 for every Id.
 */
using UnityEngine;

public sealed class DialInputScreen : InputScreen {
  
  public DialInputScreen(DisplayScreenId id, GameObject target) : base(id, target) {
  }

  public override double MaxValue() {
    switch (Id) {
    default:
      return 9999; // maximum accepted value is = 9999 mils for dial inputs
    }
  }

  public override double MinValue() {
    switch (Id) {
    default:
      return -9999; // minimum accepted value is = -9999 mils for dial inputs
    }
  }

  /// <summary>
  /// Makes Model read imperial entries on these screens as mils, dividing them by 1000 when
  /// parsing.
  /// </summary>
  public override bool DisplayMils() {
    return true;
  }
}
