/*
 * Counts a TextMesh from zero up to number over incTime seconds each time the object is enabled.
 * OnEnable starts a coroutine that hides the renderer for startTimer and then records startTime.
 * FixedUpdate then uses startTime to write preText plus the current count.
 */
using UnityEngine;
using System.Collections;

public class AutoIncNum : MonoBehaviour {
  public string preText;
  public int number;
  public float startTimer = 1.0f;
  public float incTime = 0.5f;
  private float startTime;
  TextMesh text;

  void Awake() {
    text = GetComponent<TextMesh>();
    // Scales the set delay, so a startTimer of 1.0 waits 0.2 s.
    startTimer *= 0.2f;
  }

  void OnEnable() {
    StartCoroutine (IEnumeratorStart ());
  }

  IEnumerator IEnumeratorStart() {
    renderer.enabled = false;
    yield return new WaitForSeconds (startTimer);
    startTime = Time.time;
    renderer.enabled = true;
    if (incTime == 0.0f && text) {
      text.text = preText;
    }
  }

  void FixedUpdate () {
    if (incTime != 0.0f && Time.time - startTime <= incTime + Time.fixedDeltaTime) {
      // Rounds up, so 100 over 0.5 s shows 50 after 0.25 s; the step past incTime shows number.
      int i = Mathf.CeilToInt (number * Mathf.Min (1, (Time.time - startTime) / incTime));
      text.text = preText + i.ToString ();
    }
  }
}
