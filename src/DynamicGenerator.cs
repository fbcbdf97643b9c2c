/*
 * Keeps one generated child: Start adopts the first child, and Generate replaces it with a new
 * objPrefab instance at zero local position and rotation with unit scale.
 */
using UnityEngine; using System.Collections; public class DynamicGenerator : MonoBehaviour {

	public GameObject objPrefab;

	GameObject obj;
	// Use this for initialization

	void Start()

	{

		obj = transform.GetChild(0).gameObject;

	}

	public void Generate()

	{

		if (obj) { Destroy(obj);

		}

		obj = Instantiate(objPrefab) as GameObject;

		obj.transform.parent = transform;

		obj.transform.localPosition = Vector3.zero;

		obj.transform.localRotation = Quaternion.identity;

		obj.transform.localScale = Vector3.one;

	}

}
