/*
 * Types a message one character at a time, with an optional cursor. SetText sets the typing
 * duration from the character rate, the start time and the total lifetime, and activates the
 * object. FixedUpdate shows a growing prefix of the text until the duration has passed. After that
 * it shows the full text with a blinking cursor, and deactivates the object once lastTime seconds
 * have passed since the start.
 */
using UnityEngine;

public class InforUI : MonoBehaviour {

    public static InforUI Instance { get; private set; }
    private GUIText gui;
    private string text;
    /// <summary>
    /// Starting far in the past lets FixedUpdate treat an unset message as already finished.
    /// </summary>
    private float startTime = -100f;
    private float lastTime;
    private float duration;
    public bool boolEchoCursor = true;
    private bool boolCursor;

    private void Awake()
    {
        Instance = this;
        gui = guiText;
    }

    public void SetText(string t, float s = 120, float lastTime = 10)
    {
        // Sixty characters at 120 per second take 0.5 s; an empty string gives a duration of zero
        // and skips straight to the finished branch.
        duration = t.Length / s;
        text = t;
        // The lifetime counts from the start of typing, so it includes the typing time.
        this.lastTime = lastTime;
        startTime = Time.realtimeSinceStartup;
        gameObject.active = true;
    }

    private void FixedUpdate()
    {
        if (Time.realtimeSinceStartup - startTime > duration)
        {
            if (boolEchoCursor)
            {
                // The cursor is off for the first half of each second and on for the second half;
                // the text is rewritten only when the state flips.
                if ((Time.realtimeSinceStartup - startTime) % 1 < 0.5f)
                {
                    if (boolCursor)
                    {
                        gui.text = text;
                    }
                    boolCursor = false;
                }
                else
                {
                    if (!boolCursor)
                    {
                        boolCursor = true;
                        gui.text = text + "|";
                    }
                }
            }
            else
            {
                gui.text = text;
            }
            if (Time.realtimeSinceStartup - startTime > lastTime)
            {
                gameObject.active = false;
            }
            return;
        }


        float progress = (Time.realtimeSinceStartup - startTime) / duration;
        // Using Length+1 lets the final character appear before progress reaches 1.
        gui.text = text.Substring(0, Mathf.FloorToInt((text.Length + 1) * progress));
        if (boolEchoCursor)
        {
            gui.text += "|";
        }
    }
}
