/*
 * Base class for panels that list attribute rows. Each icon and value pair is instantiated from
 * itemPrefab under this transform and stacked along local z by a running zPos. The rows are
 * tracked in items, so Clear can destroy them all and restart the stack at zero. Subclasses may
 * override the positioned ShowValue and Clear to add their own behavior.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 显示某个模块属性的UI条目
/// </summary>
public class AttributeUI : MonoBehaviour {

    public float itemHeight;
    public Vector2 offset;
    public GameObject itemPrefab;
    protected float zPos;
    protected List<GameObject> items = new List<GameObject>();

    /// <summary>
    /// 显示某个模块的某个属性值
    /// </summary>
    protected void ShowValue(GUIText text, float value)
    {
        // The text and its parent's guiTexture are hidden together when the value is zero or
        // negative.
        text.enabled = text.transform.parent.guiTexture.enabled = value > 0;
        if (value > 0)
        {
            text.text = value.ToString();
        }
    }

    /// <summary>
    /// 显示某个图标及其属性值
    /// </summary>
    protected Transform ShowValue(Texture2D icon, float value)
    {
        // Each call places its row at the current zPos and then advances it: with itemHeight 0.5,
        // three calls give rows at 0, 0.5 and 1.0.
        Transform t = ShowValue(icon, value, zPos);
        zPos += itemHeight;
        return t;
    }

    /// <summary>
    /// 显示某个图标及其属性值
    /// </summary>
    protected virtual Transform ShowValue(Texture2D icon, float value, float off)
    {
        Transform t = ((GameObject)Instantiate(itemPrefab)).transform;
        t.parent = transform;
        // Rows are stacked along local forward, not up.
        t.localPosition = Vector3.forward * off;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        t.Find("Icon").renderer.material.mainTexture = icon;
        // F0 rounds to a whole number, so 2.6 shows as "3".
        t.Find("Text").GetComponent<TextMesh>().text = value.ToString("F0");
        items.Add(t.gameObject);
        return t;
    }

    protected virtual void Clear()
    {
        // Resetting zPos makes the next row start again at offset 0.
        zPos = 0;
        foreach (GameObject g in items)
        {
            Destroy(g);
        }
        items = new List<GameObject>();
    }
}
