/*
 * Creates a hidden marker child at this transform in the man-editor state and destroys itself in
 * any other state. Show toggles the marker's renderer and moves it between the TransparentFX and
 * Ignore Raycast layers.
 */
using UnityEngine;

public class AttachPoint : MonoBehaviour {

    private GameObject marker;

	private void Awake () {
        if (CrossScene.Instance.state != CrossScene.State.ManEditor)
        {
            // The return stops Awake from building a marker for an object already removed; Show
            // needs the marker made here.
            DestroyImmediate(gameObject);
            return;
        }
        marker = (GameObject)Instantiate(CommonPrefabs.Instance.attachPoint,
            transform.position, transform.rotation);
        marker.transform.parent = transform;
        Show(false);
	}
	
	public void OnMouseOver () {
	}
	
    public void Show(bool b)
    {
        marker.renderer.enabled = b;
        if (b)
        {
            marker.layer = LayerMask.NameToLayer("TransparentFX");
        }
        else
        {
            marker.layer = LayerMask.NameToLayer("Ignore Raycast");
        }
    }
	
}
