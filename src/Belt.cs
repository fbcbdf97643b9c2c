/*
 * Runs a scrolling belt that picks one part at a time from PartsSelect. Drags on the Dai and Side
 * children set a speed, and FixedUpdate moves the pivot with bounce, clamping and decay, scrolling
 * the texture to match. The pivot position is turned into an item index, and only that item is
 * active. SetNum must follow Awake, because it relies on the pivot and the upper limit captured
 * there. Show plays the belt and selector clips when the visible state changes, and its enabled
 * flag also stops FixedUpdate.
 */
using UnityEngine;

/// <summary>
/// 零件快捷选择皮带
/// </summary>
public class Belt : MonoBehaviour {

    public static Belt Instance { get; private set; }

    private Material beltMaterial;
    private Transform pivot;
    /// <summary>
    /// x is the lowest allowed pivot x and y is the highest, which is the pivot's starting x.
    /// </summary>
    private Vector2 limit;
    private int itemNum;
    /// <summary>
    /// 每个零件的长度
    /// </summary>
    public float lengthPerObj = 0.4f;
    private float speed;
    private float dragSpeed = 1;
    private int lastIndex = -1;

    /// <summary>
    /// 初始化选择皮带的零件数量
    /// </summary>
    public void SetNum(int n)
    {
        itemNum = n;
        // With lengthPerObj 0.4, n 5 and limit.y 2, limit.x = 2 - 0.4 * 4.5 = 0.2.
        limit.x = limit.y - lengthPerObj * (n - 0.5f);
        Vector3 v = pivot.localPosition;
        // Starts the belt about three items in from the first one.
        v.x -= lengthPerObj * 3f;
        pivot.localPosition = v;
    }

    private void Awake()
    {
        Instance = this;

        beltMaterial = transform.Find("Dai").renderer.material;
        pivot = transform.Find("Pivot");

        TouchObj t = transform.Find("Dai").GetComponent<TouchObj>();
        t.OnDrag += OnDrag;
        t.OnPress += OnPress;
        t = transform.Find("Side").GetComponent<TouchObj>();
        t.OnDrag += OnDrag;
        t.OnPress += OnPress;

        limit.y = pivot.localPosition.x;
    }

    public void OnDrag(int index, Vector2 deltaPosition)
    {
        // Speed is the horizontal drag as a fraction of screen width, scaled by the parent's z
        // distance.
        speed = dragSpeed * deltaPosition.x / Screen.width * transform.parent.localPosition.z;
    }

    void OnPress(int index)
    {
        speed = 0;
    }

    public void Refresh()
    {
        lastIndex = -1;
    }

    /// <summary>
    /// Below a speed of 0.1 the belt stops moving, but the index is still checked every step.
    /// </summary>
    private void FixedUpdate()
    {
        Vector3 v = pivot.localPosition;
        if (Mathf.Abs(speed) > 0.1f)
        {
            v.x += speed * Time.fixedDeltaTime;
            if (v.x < limit.x || v.x > limit.y)
            {
                // Hitting either limit reverses the motion at a tenth of its speed, which gives a
                // small bounce.
                speed *= -0.1f;
            }
            v.x = Mathf.Clamp(v.x, limit.x, limit.y);
            pivot.localPosition = v;
            beltMaterial.mainTextureOffset = new Vector2(-pivot.localPosition.x * 2.4f, 0f);
            // Decays the speed by 5% each fixed step until it drops under the 0.1 threshold.
            speed *= 0.95f;
        }

        // With limit.y 2, x 1.1 and length 0.4, (2 - 1.1) / 0.4 = 2.25, so the index is 2.
        int idx = Mathf.FloorToInt((limit.y - v.x) / lengthPerObj);
        idx = Mathf.Clamp(idx, 0, itemNum - 1);
        // After the item count shrinks, a stale index is dropped so that no out-of-range item is
        // deactivated.
        if (lastIndex >= itemNum)
        {
            lastIndex = -1;
        }
        if (idx != lastIndex)
        {
            PartsSelect.Instance.GetItem(idx).SetActive(true);
            if (lastIndex >= 0)
            {
                PartsSelect.Instance.GetItem(lastIndex).SetActive(false);
            }
        }
        lastIndex = idx;
    }

    public void Show(bool b)
    {
        if (b && !enabled)
        {
            // Clips play only on a real change of state, so repeated calls with the same value do
            // nothing.
            animation.Play("BeltUp");
            PartsSelect.Instance.animation.Play("ObjSelectShow");
        }
        else if (!b && enabled)
        {
            animation.Play("BeltDown");
            PartsSelect.Instance.animation.Play("ObjSelectHide");
            // Clearing lastIndex makes the next show activate the current item again.
            lastIndex = -1;
        }
        enabled = b;
    }

    /// <summary>
    /// OnShow and OnHide are called by name as animation events of the belt's up and down clips,
    /// to toggle belt visibility and input.
    /// </summary>
    private void OnShow()
    {
        transform.Find("Dai").renderer.enabled = true;
        transform.Find("Side").renderer.enabled = true;
        transform.Find("Side").collider.enabled = true;
    }
    
    private void OnHide()
    {
        transform.Find("Dai").renderer.enabled = false;
        transform.Find("Side").renderer.enabled = false;
        transform.Find("Side").collider.enabled = false;
    }
}
