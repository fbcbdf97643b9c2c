/*
 * Reports whether a single touch, or the mouse on platforms other than Android and iPhone, lies
 * over the inherited gui element.
 */
using UnityEngine;

public class DropContainer : SimpleButton {

    public bool IsTouchOver()
    {
        if (Input.touchCount == 1 && gui.HitTest(Input.touches[0].position))
        {
            return true;
        }
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer
            && gui.HitTest(Input.mousePosition))
        {
            return true;
        }
        return false;
    }
}
