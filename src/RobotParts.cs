/*
 * Holds the part prefabs and paint textures. CreatePrefab instantiates the first prefab with a
 * matching name at the origin.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 所有零件的Prefab列表
/// </summary>
public class RobotParts : MonoBehaviour {

    public List<GameObject> prefabs;
    public GameObject bodyPrefab;
    /// <summary>
    /// 可选的涂色材质
    /// </summary>
    public List<Texture2D> paints;

    public GameObject CreatePrefab(string name)
    {
        foreach (var o in prefabs)
        {
            if (o.name == name)
            {
                // The prefab's own rotation is kept.
                return (GameObject)Instantiate(o, new Vector3(0, 0, 0), o.transform.rotation);
            }
        }
        // With no match, a message is printed and null is returned, so callers must check the
        // result.
        print("没有这种类型的物体，无法创建：" + name);
        return null;
    }
}
