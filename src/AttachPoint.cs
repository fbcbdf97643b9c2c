using UnityEngine;

/// <summary>
/// Visible marker for an attach slot; it exists only while the editor state is ManEditor.
/// </summary>
public class AttachPoint : MonoBehaviour {

    private GameObject p;

	private void Awake () {
        if (CrossScene.Instance.state != CrossScene.State.ManEditor)
        {
            // Outside the editor the whole slot object is removed at once, so no marker is
            // created.
            DestroyImmediate(gameObject);
            return;
        }
        p = (GameObject)Instantiate(CommonPrefabs.Instance.attachPoint,
            transform.position, transform.rotation);
        p.transform.parent = transform;
        Show(false);
	}
	
	public void OnMouseOver () {
	}
	
    public void Show(bool b)
    {
        p.renderer.enabled = b;
        if (b)
        {
            // Shown markers go on TransparentFX, hidden ones on Ignore Raycast, so hidden markers
            // never block clicks.
            p.layer = LayerMask.NameToLayer("TransparentFX");
        }
        else
        {
            p.layer = LayerMask.NameToLayer("Ignore Raycast");
        }
    }
	
}
