/*
 * Orbits the editor camera container around a focus transform. Rotate keeps yaw and pitch angles
 * within limits and builds rotQuat from them. Held arrow buttons feed it a fixed rate every
 * FixedUpdate. Scale either resizes the focused part or changes the orbit distance. LateUpdate
 * eases the container toward the point distance along rotQuat's forward from the focus, and turns
 * it to face the focus.
 */
using UnityEngine;

/// <summary>
/// 编辑器中相机的交互：
/// 拖动左右旋转，按住上下左右按钮上下左右旋转，拖动第二个手指拉近远。
/// </summary>
public class EditorCamera : MonoBehaviour {

    public static EditorCamera Instance { get; private set; }
    public float minDistance;
    public float maxDistance;
    public float distance;
    private float lerpRate = 0.3f;
    public TouchObj leftButton;
    public TouchObj rightButton;
    public TouchObj upButton;
    public TouchObj downButton;
    public Vector3 offset = Vector3.zero;
    /// <summary>
    /// Set true by focus changes, Reset, Rotate and Scale, and cleared at the start of each
    /// LateUpdate.
    /// </summary>
    public bool boolRefresh { private get; set; }
    private Transform m_focus;
    /// <summary>
    /// Write-only; each new focus also drops any stored offset.
    /// </summary>
    public Transform focus
    {
        set
        {
            m_focus = value;
            offset = Vector3.zero;
            boolRefresh = true;
        }
    }

    public void ShowButtons(bool b)
    {
        rightButton.gameObject.active = leftButton.gameObject.active = upButton.gameObject.active = downButton.gameObject.active = b;
    }

    public float speed;
    public Vector2 rotation;
    public Vector2 defaultRotation;
    public float minRot = -89;
    public float maxRot = 89;
    public float minYaw = -360;
    public float maxYaw = 360;
    private float dragScaleSpeed = 0.01f;
    private Transform trans;
    private MainUI mainUI;
    private Vector2 pressRotate;
    
    private void Awake()
    {
        Instance = this;
        trans = GameObject.Find("/Camera Container").transform;
        mainUI = GameObject.Find("/UI").GetComponent<MainUI>();
        // The inspector rotation is kept for Reset; Rotate(0, 0) only clamps and wraps it before
        // building rotQuat.
        defaultRotation = rotation;
        Rotate(0, 0);

        // The anonymous handlers ignore the touch index; each button maps to one axis direction.
        leftButton.OnPress += delegate
        {
            OnPress(-1, 0);
        };
        rightButton.OnPress += delegate
        {
            OnPress(1, 0);
        };
        upButton.OnPress += delegate
        {
            OnPress(0, 1);
        };
        downButton.OnPress += delegate
        {
            OnPress(0, -1);
        };
        leftButton.OnRelease += delegate
        {
            OnRelease();
        };
        rightButton.OnRelease += delegate
        {
            OnRelease();
        };
        upButton.OnRelease += delegate
        {
            OnRelease();
        };
        downButton.OnRelease += delegate
        {
            OnRelease();
        };
    }

    private void OnPress(float x, float y)
    {
        // Each press gives a rate of 50 on one axis, which FixedUpdate passes to Rotate every step
        // until release.
        pressRotate = new Vector2(x, y) * 50;
    }

    private void OnRelease()
    {
        pressRotate = Vector2.zero;
    }

    public Quaternion rotQuat;

    public void Reset()
    {
        rotation = defaultRotation;
        rotQuat = Quaternion.AngleAxis(rotation.x, Vector3.up);
        rotQuat *= Quaternion.AngleAxis(rotation.y, Vector3.right);
        boolRefresh = true;
    }

    protected virtual void LateUpdate()
    {
        boolRefresh = false;

        // Clamping again here covers distance values set directly on the public field.
        distance = Mathf.Min(distance, maxDistance);
        distance = Mathf.Max(distance, minDistance);

        Vector3 off = new Vector3(0, 0, distance);
        if (m_focus)
        {
            // Moves 30% of the way to the target each frame. With rotation zero and distance 10,
            // the target is the focus plus offset plus (0, 0, 10).
            trans.position = lerpRate * (rotQuat * off + m_focus.position + offset) + (1 - lerpRate) * trans.position;
            // Faces the focus plus offset, turning 60% of the remaining angle per frame; with no
            // focus, nothing moves.
            trans.rotation = Quaternion.Slerp(trans.rotation, Quaternion.LookRotation(m_focus.position + offset - trans.position), lerpRate * 2f);
        }
    }

    private void FixedUpdate()
    {
        if (pressRotate != Vector2.zero)
        {
            Rotate(pressRotate.x, pressRotate.y);
        }
    }

    /// <summary>
    /// 拖动屏幕保证摄像机注视固定点为轴旋转视角
    /// </summary>
    public void Rotate(float x, float y)
    {
        boolRefresh = true;

        // With the default ±360 yaw limits the factor is 1, so a rate of 50 over a 0.02 s step
        // removes 1 degree.
        rotation.x -= Time.deltaTime * x * (maxYaw - minYaw) / 720;
        rotation.x = Mathf.Min(maxYaw, rotation.x);
        rotation.x = Mathf.Max(minYaw, rotation.x);
        // The clamp runs before the wrap, so 181 becomes -179 and the yaw stays in -180 to 180.
        if (rotation.x < -180)
        {
            rotation.x += 360;
        }
        else if (rotation.x > 180)
        {
            rotation.x -= 360;
        }

        // Pitch is not scaled by its range and stays within minRot and maxRot, which are ±89 by
        // default.
        rotation.y -= Time.deltaTime * y;
        rotation.y = Mathf.Min(maxRot, rotation.y);
        rotation.y = Mathf.Max(minRot, rotation.y);

        rotQuat = Quaternion.AngleAxis(rotation.x, Vector3.up);
        rotQuat *= Quaternion.AngleAxis(rotation.y, Vector3.right);
    }

    /// <summary>
    /// 拉近拉远。如果选中了某个模块，则是它的缩放。
    /// </summary>
    public void Scale(float rate)
    {
        boolRefresh = true;

        if (AttachObj.focusObj && mainUI.state == MainUI.State.Structure && AttachObj.focusObj.boolCanScale)
        {
            // Part scale grows by rate percent and is kept within 1 to 2, so 1.5 with a rate of 10
            // gives 1.65. The robot is then recalculated.
            AttachObj.focusObj.scale = Mathf.Min(2, Mathf.Max(1, AttachObj.focusObj.scale * (1 + rate * 0.01f)));

            GameObject.Find("/Body").GetComponent<RobotMember>().CalculateAll();
        }
        else
        {
            // A rate of 100 moves the camera 1 unit closer.
            distance -= rate * dragScaleSpeed;
            distance = Mathf.Min(distance, maxDistance);
            distance = Mathf.Max(distance, minDistance);
        }
    }

    public void GoFar()
    {
        distance = maxDistance;
    }

    public void GoNear()
    {
        distance = minDistance;
    }
}
