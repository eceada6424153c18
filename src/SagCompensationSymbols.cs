/*
 * Shows or hides the sag compensation icons. At start they reflect only the saved auto sag
 * setting, and Model later refreshes them to account for manual sag values too.
 */
using UnityEngine;

public class SagCompensationSymbols : MonoBehaviour {

  public GameObject[] sagCompensationIcons;

  public void setSagCompensationIconVisibility(bool visibility) {
    // A null array leaves nothing to toggle.
    if (sagCompensationIcons != null) {
      foreach (GameObject icon in sagCompensationIcons) {
        NGUITools.SetActive(icon, visibility);
      }
    }
  }

  void Start() {
    bool sagCompensationAutoIsUsed = PersistentUserPreferences.getAutoSag() == PersistentUserPreferences.DIALS_KIT.TRUE;
    setSagCompensationIconVisibility(sagCompensationAutoIsUsed);
  }
}
