/*
 * Turns each frame's touches, or the mouse on other platforms, into press, up, release, click,
 * drag and scale callbacks on TouchObj components and on the static OnDrag and OnScale events. For
 * every touch slot it picks the target from a GUITexture hit stored by TestUITexture, else a
 * raycast through the UI 3D camera, else one through the main camera, using layer masks set by
 * SetFilterLevel. pressObjs remembers which object each slot pressed, so release, click and drag
 * go to that object even after the finger leaves it. The static arrays are indexed by touch slot.
 */
using UnityEngine;

//管理tap,hold,drag等手势,并锁定手势
//2D画布上的操作分为没看清和要做的事,确认的操作则不应该受到撤销,比如按button,或者关掉popup
//popup性的画布,模态对话框,一个tap会改变ui意图,而inputmanager里锁定焦点
//在一个状态机中再阻抗inputmanager的锁定焦点
//1.tap+drag+scale问题开始有phase,可以处理几种手势
public class InputManager : MonoBehaviour {
    public delegate void TouchDragDelegate(Vector2 deltaPosition,TouchObj touch);
    public delegate void TouchScaleDelegate(float rate,TouchObj first,TouchObj second);
    public static TouchDragDelegate OnDrag;
    public static TouchScaleDelegate OnScale;
    public Camera ui3DCamera;
    public enum FilterLevel
    {
        None,Popup,Focus
    }
    public static FilterLevel filterLevel { get; private set; }//__determine which layer use raycast test.last level touch priority.
    private static int mainCamLayerMask;
    private static int uiCamLayerMask;
    public static void SetFilterLevel(FilterLevel level,bool force = false)
    {
        // Raising the level always applies. Lowering it is allowed from None or Popup but not from
        // Focus unless force is set, so at Focus a call with None is ignored. Both masks stay zero
        // until the first applied call, so the UI raycast hits nothing and the main raycast is
        // skipped until then.
        if (level > filterLevel || filterLevel < FilterLevel.Focus || force)
        {
            filterLevel = level;
            switch (filterLevel)
            {
                case FilterLevel.None:
                    // With None, the UI camera tests the 3DUI and UI layers and the main camera
                    // tests every other layer except Ignore Raycast. With Popup, only the Popup
                    // layer is tested and there is no main camera test. With Focus, only FocusUI
                    // and Focus3D are tested.
                    uiCamLayerMask = 1 << LayerMask.NameToLayer ("3DUI") | 1 << LayerMask.NameToLayer ("UI");
                    mainCamLayerMask = ~(uiCamLayerMask|(1<<LayerMask.NameToLayer ("Ignore Raycast")));
                    break;
                case FilterLevel.Popup:
                    uiCamLayerMask = 1 << LayerMask.NameToLayer ("Popup");
                    mainCamLayerMask = 0;
                    break;
                case FilterLevel.Focus:
                    uiCamLayerMask = 1 << LayerMask.NameToLayer ("FocusUI");
                    mainCamLayerMask = 1 << LayerMask.NameToLayer ("Focus3D");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// A release counts as a click only within 30 pixels of the press on each axis separately. A
    /// press at (100,100) with a release at (125,80) clicks; a release at (131,100) does not.
    /// </summary>
    private float clickDeltaTolence = 30;//excute touch's onclick only when delta position is less then clickDeltaTolence
    private Vector2[] pressPositions = new Vector2[10];

    private static RaycastHit[] m_hits = new RaycastHit[10];
	private static bool[] m_boolHits = new bool[10];
    static Vector2 offset;
    //一般按钮f功能
    public static TouchObj[] touchOvers = new TouchObj[10];
    public static TouchObj[] pressObjs = new TouchObj[10];

    public static Vector2 position
    {
        get
        {

            // Gives the first touch or the mouse, shifted by the offset from SetPositionOffset;
            // absPosition gives the same point without the offset.
            if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
                return new Vector2(Input.mousePosition.x, Input.mousePosition.y) + offset;
            return Input.touches[0].position + offset;
        }
    }
    public static Vector2 absPosition
    {
        get
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
                return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            return Input.touches[0].position;
        }
    }

    public static void SetPositionOffset(Vector2 off)
    {
        offset = off;
    }
    public static RaycastHit[] raycastHits
    {
        get
        {
            return m_hits;
        }
    }

    public static bool[] boolHits
    {
        get { return m_boolHits; }
        private set { m_boolHits = value; }
    }
    //tap
    public static Vector2 GetPos(int index)
    {
        // The mouse has no touches: its position stands for touch 0.
        if (Input.touchCount <= index) return absPosition;
        return Input.touches[index].position;
    }

    void UpdateTouch()
    {
        // Hit tests use the offset position, while press positions are stored unshifted to match
        // the unshifted release position used for the click check.
        for (int i = 0; i < Input.touchCount; i++)
        {
            boolHits[i] = false;
            Touch touch = Input.touches[i];
            
            Vector2 pos = touch.position + offset;

            //触摸事件的滑动手势
            Vector2 delta = touch.phase == TouchPhase.Moved?touch.deltaPosition:Vector2.zero;
            bool press = touch.phase == TouchPhase.Began;
            bool up = touch.phase == TouchPhase.Ended;//get ray and raycast:instantiate cost gc
            Ray ray; 
            // UI targets win. A stored GUITexture hit skips the UI raycast, which reaches 100
            // units. The unlimited main camera raycast runs only when nothing on the UI was hit
            // and its mask is not zero.
            if (touchOvers[i])//ui层优先级
            {
                boolHits[i] = true;
            }
            else if (ui3DCamera)
            {
                ray = ui3DCamera.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
                boolHits[i] = Physics.Raycast(ray, out m_hits[i], 100, uiCamLayerMask);
            }
            if (!boolHits[i] && mainCamLayerMask!=0)
            {
                ray = CommonPrefabs.Instance.cameraMain.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
                boolHits[i] = Physics.Raycast(ray, out m_hits[i], float.MaxValue, mainCamLayerMask);
            }

            if (delta != Vector2.zero)
            {
                // The static OnDrag fires only for single-touch drags, even when nothing is
                // pressed. A pressed object's own OnDrag also fires during multi-touch if its
                // boolRecvMulti is set.
                if (Input.touchCount == 1 && OnDrag != null)
                {
                    OnDrag(delta, pressObjs[i]);
                }
                if (pressObjs[i] && pressObjs[i].OnDrag != null)
                {
                    if (Input.touchCount == 1 || pressObjs[i].boolRecvMulti)
                        pressObjs[i].OnDrag(i, delta);
                }
            }
            TouchObj destTouch;
            if (!touchOvers[i] && m_hits[i].collider)
            {
                destTouch = m_hits[i].collider.GetComponent<TouchObj>();
            }
            else
            {
                destTouch = touchOvers[i];
            }
            //得到的touch dest作用的touch obj 
            if (destTouch && press)
            {
                pressObjs[i] = destTouch;
                pressPositions[i] = touch.position;
                if (destTouch.OnPress != null)
                {
                    destTouch.OnPress(i);
                }
            }
            else if (up)//onUp onClick onRelease
            {
                if (destTouch && destTouch.OnUp != null)
                {
                    destTouch.OnUp(i);
                }
                if (pressObjs[i])
                {
                    if (pressObjs[i].OnRelease != null)
                        pressObjs[i].OnRelease(i);
                    if (pressObjs[i].OnClick != null)
                    {
                        if (Mathf.Abs(pressPositions[i].x - touch.position.x) < clickDeltaTolence)
                        {
                            if (Mathf.Abs(pressPositions[i].y - touch.position.y) < clickDeltaTolence)
                            {
                                pressObjs[i].OnClick(i);
                            }
                        }
                    }
                    pressObjs[i] = null;
                }
            }
            touchOvers[i] = null;
        }
        //触摸事件的放缩手势
        if (Input.touchCount == 2)
        {
            if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved)
            {
                // deltaScale is the length of the current separation shifted by the two deltas,
                // minus the length of the current separation. Touches at (0,0) and (100,0) moving
                // by (-5,0) and (5,0) give 110 - 100 = 10, which is positive as the fingers
                // spread. Each pressed object gets the other slot's object as its partner.
                Vector2 oriDis = Input.touches[1].position - Input.touches[0].position;
                Vector2 newDis = oriDis + Input.touches[1].deltaPosition - Input.touches[0].deltaPosition;
                float deltaScale = newDis.magnitude - oriDis.magnitude;
                if (pressObjs[0] && pressObjs[0].OnScale != null)
                {
                    pressObjs[0].OnScale(0, deltaScale, pressObjs[1]);
                }
                if (pressObjs[1] && pressObjs[1].OnScale != null)
                {
                    pressObjs[1].OnScale(1, deltaScale, pressObjs[0]);
                }
                if (OnScale != null)
                {
                    OnScale(deltaScale,pressObjs[0],pressObjs[1]);
                }
            }
        }
        // Once every touch of the frame is handled, entries after an ended slot move down one and
        // the last slot is cleared, so slot i+1's pressed object moves to slot i. The last ended
        // slot goes first.
        for (int i = Input.touchCount - 1; i >= 0; i--)
        {
            if (Input.touches[i].phase != TouchPhase.Ended) continue;
            for (int j = i; j < Input.touchCount - 1; j++)
            {
                pressObjs[j] = pressObjs[j + 1];
                pressPositions[j] = pressPositions[j + 1];
            }
            pressObjs[Input.touchCount - 1] = null;
        }
    }

    public static void TestUITexture(GUITexture tex, TouchObj touch)
    {
        // For each touch inside the texture, the TouchObj with the larger z wins, and on equal z
        // the later call replaces the earlier one.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (tex.HitTest(Input.touches[i].position))
            {
                //z depth consider
                if (touchOvers[i] && touchOvers[i].guiTexture)
                {
                    if (touchOvers[i].transform.position.z > touch.transform.position.z)
                    {
                        continue;
                    }
                }
                touchOvers[i] = touch;
            }
        }
    }
    void UpdateMouse()
    {

        // The mouse always uses slot 0 and the same hit priority as touches.
        Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y) + offset;

        Vector2 delta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));

        bool press = Input.GetKeyDown(KeyCode.Mouse0);
        bool up = Input.GetKeyUp(KeyCode.Mouse0);

        boolHits[0] = false;
        Ray ray;
        if (touchOvers[0])
        {
            boolHits[0] = true;
        }
        else if(ui3DCamera)
        {
            ray = ui3DCamera.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
            boolHits[0] = Physics.Raycast(ray, out m_hits[0], 100, uiCamLayerMask);
        }
        if (!boolHits[0] && mainCamLayerMask!=0)
        {
            ray = CommonPrefabs.Instance.cameraMain.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
            boolHits[0] = Physics.Raycast(ray, out m_hits[0], float.MaxValue, mainCamLayerMask);
        }


        // Mouse movement acts only while something is pressed. Holding Left Control turns it into
        // scaling by the horizontal axis value, with the pressed object as both partners, instead
        // of dragging.
        if (pressObjs[0] && delta != Vector2.zero)
        {
            if (Input.GetKey(KeyCode.LeftControl))
            {
                if (pressObjs[0].OnScale != null)
                {
                    pressObjs[0].OnScale(0, delta.x,pressObjs[0]);
                }
                if (OnScale != null)
                {
                    OnScale(delta.x, pressObjs[0], pressObjs[0]);
                }
            }
            else
            {
                if (pressObjs[0].OnDrag != null)
                {
                    pressObjs[0].OnDrag(0, delta);
                }
                if (OnDrag != null)
                {
                    OnDrag(delta, pressObjs[0]);
                }
            }
            
        }
        TouchObj destTouch;
        if (!touchOvers[0] && m_hits[0].collider)
        {
            destTouch = m_hits[0].collider.GetComponent<TouchObj>();
        }
        else
        {
            destTouch = touchOvers[0];
        }

        if (destTouch && press)
        {
			pressObjs[0]=destTouch;
            pressPositions[0] = InputManager.absPosition;
            if (destTouch.OnPress != null)
            {
                destTouch.OnPress(0);
            }
        }
        else if (up)
        {
            if (destTouch && destTouch.OnUp != null)
            {
                destTouch.OnUp(0);
            }
            if (pressObjs[0])
            {

                if (pressObjs[0].OnRelease != null)
                    pressObjs[0].OnRelease(0);
                if (pressObjs[0].OnClick != null)
                {
                    if (Mathf.Abs(pressPositions[0].x - InputManager.absPosition.x) < clickDeltaTolence)
                    {
                        if (Mathf.Abs(pressPositions[0].y - InputManager.absPosition.y) < clickDeltaTolence)
                        {
                            pressObjs[0].OnClick(0);
                        }
                    }
                }
                pressObjs[0] = null;
            }
        }
        touchOvers[0] = null;
    }
	
	// Update is called once per frame
	void Update () {
        // Touch handling runs first, and mouse handling runs only on platforms other than iOS and
        // Android.
        UpdateTouch();
        if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
            UpdateMouse();
	}
}
