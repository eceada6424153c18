/*
 * A guide screen that adds nothing to DisplayScreen but its own type.
 */
using UnityEngine;

public class DialGuideScreen : DisplayScreen {
  
  public DialGuideScreen(DisplayScreenId id, GameObject target) : base(id, target) {
  }
}
