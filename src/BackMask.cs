/*
 * Shows or hides a popup mask, switching the input filter between Popup and None and swapping
 * which cameras render.
 */
using UnityEngine;

public class BackMask : MonoBehaviour {
  public static BackMask Instance { get; private set;}

  void Awake () {
    Instance = this;
  }

  public void Show (bool b) {
    renderer.enabled = b;
    InputManager.SetFilterLevel(b ? InputManager.FilterLevel.Popup : InputManager.FilterLevel.None, false);
    // Read back after the call, so the focus camera follows the resulting filter level rather than
    // b.
    bool focus = InputManager.filterLevel != InputManager.FilterLevel.None;
    if (CommonPrefabs.Instance.cameraMain) {
      CommonPrefabs.Instance.cameraMain.enabled = !b;
      CommonPrefabs.Instance.cameraUI.enabled = !b;
      CommonPrefabs.Instance.cameraFocusUI.enabled = focus;
    }
  }

  void OnDestroy() {
  }
}
