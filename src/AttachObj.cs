/*
 * Represents one robot part in an editor. Each part keeps a logical parent and a list of sons that
 * can differ from the Unity transform hierarchy, plus a bind pose stored relative to that parent.
 * Touch events come from a trigger child built by AddMeshCollider. OnPress records the time,
 * OnDrag either moves the part or orbits the view, DragPos detaches and re-targets it, and
 * OnRelease reparents it and asks GameObj.member to recalculate. The focused part, the finger
 * marker and the first-move flag are static and shared by every part. Save and Load walk the son
 * tree recursively and must move the BECode cursor in matching order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttachObj : MonoBehaviour
{
	/// <summary>
	/// Logical children. A son with a Rotator is parented to the body transform instead of to this
	/// part, so this list and transform children can differ.
	/// </summary>
	public List<AttachObj> sons = new List<AttachObj>();

	/// <summary>
	/// Set true in Awake. DragPos accepts a drop target only when the target's value is true.
	/// </summary>
	public bool boolAttachble
	{
		get;
		set;
	}

	/// <summary>
	/// Logical attach target. bindPosInParent and bindRotInParent are expressed in this transform's
	/// space, even when a jointed part's transform parent is the body.
	/// </summary>
	public Transform parent;
    public string title;
    public int defaultNum;
	/// <summary>
	/// Written by ChangeBindPos and Load. ResetPosition, OnRelease, Load and ResetSonJointAnchor
	/// use it to place the part.
	/// </summary>
	public Vector3 bindPosInParent;
	public Quaternion bindRotInParent = Quaternion.identity;
    /// <summary>
    /// This part's rotation relative to its parent, recorded at the last valid drop in DragPos. The
    /// next drop compares against it.
    /// </summary>
    public Quaternion attachRotInParent;
	public float weight = 1;
    public int coinCost = 1;
    protected BodyState bodyState;

    /// <summary>
    /// The first valid drop keeps the part's current rotation. Later drops recompose the rotation
    /// from the bind rotation.
    /// </summary>
    private bool boolFirstAttach = true;
    public bool boolNewCreate { private get; set; }
    public bool boolCanScale = true;
    /// <summary>
    /// Multiplier on baseScale, applied through the scale setter.
    /// </summary>
    private float m_scale = 1.0f;

    /// <summary>
    /// Start is called by Unity and also explicitly by StartRecuisive, Load and OnClickJointBtn's
    /// rotator path. This flag makes only the first call do work.
    /// </summary>
    protected bool boolStart = false;

    public AttachObj bindtoObj;
    protected MainUI mainUI;
    /// <summary>
    /// Shared by all parts and set once in OnEditStruct. DragPos shows it and OnRelease hides it.
    /// </summary>
    private static Transform fingerPoint;
    private GameObject meshColliderObj;
	private float pressTime;
	/// <summary>
	/// True while the dragged part is over no valid target. FixedUpdate blinks the renderer, and
	/// OnRelease snaps the part back to its bind position.
	/// </summary>
	private bool boolDispatch;
	private bool boolDrag;
	/// <summary>
	/// Decided once, at the first OnDrag after a press, and kept for the rest of the gesture.
	/// </summary>
	private bool boolDragPosOrScreen;
    private static AttachObj m_FocusObj;
    /// <summary>
    /// Cleared on each press in Structure state. The first DragPos afterwards runs the detach step
    /// once for the gesture.
    /// </summary>
    private static bool boolDragMove = false;

    private Vector3 baseScale;

    void Awake()
    {
        // World scale captured before any scaling. ResetScale multiplies this value, so repeated
        // scale changes replace each other rather than compound.
        baseScale = transform.lossyScale;
        if (CrossScene.Instance.state == CrossScene.State.ManEditor)
        {
            mainUI = GameObject.Find("/UI").GetComponent<MainUI>();
        }
        boolAttachble = true;
    }

	protected void Start()
    {
        // Repeated Start calls return here, so counters and colliders are not added twice.
        if (boolStart)
        {
            return;
        }
        GetComponent<GameObj>().Start();
        Transform body = GetComponent<GameObj>().FindBody();
        if(body)
        {
            bodyState = body.GetComponent<BodyState>();
        }

        // Reapplies m_scale, which Load may already have read, through the setter so sons and
        // joints follow the new size.
        scale = m_scale;

        boolStart = true;
        ResetColor();
        if (CrossScene.Instance.state == CrossScene.State.ManEditor)
        {
            // Counts live parts per name. Delete decrements the same entry.
            if (!PartsSelect.Instance.partsNumDict.ContainsKey(name))
            {
                PartsSelect.Instance.partsNumDict[name] = 1;
            }
            else
            {
                PartsSelect.Instance.partsNumDict[name]++;
            }
            if (boolNewCreate)
            {
                GetComponent<GameObj>().member.CalculateAll();
            }
            if (MainUI.Instance.state == MainUI.State.Structure)
            {
                // Only the Structure state adds the touch collider at start. Otherwise
                // OnEditStruct adds it later.
                meshColliderObj = AddMeshCollider();
            }
        }
    }

    /// <summary>
    /// Manager calling this method
    /// </summary>
    void OnEditStruct()
    {
        // An existing touch collider makes repeated calls do nothing.
        if (meshColliderObj)
        {
            return;
        }
        meshColliderObj = AddMeshCollider();
        if (!fingerPoint)
        {
            fingerPoint = CommonPrefabs.Instance.FingerPoint.transform;
        }
    }

	public virtual void OnCalculateAll()
	{
        // Adds this part's weight to the member total and registers its Rotator, if it has one, in
        // the member's rotator list.
        GetComponent<GameObj>().member.weight += GetWeight();
		if (GetComponent<Rotator>())
        {
			GetComponent<GameObj>().member.rotators.Add(GetComponent<Rotator>());
        }
	}

    void OnClick(int index)
    {
        // Goes through the focusObj setter, which moves the camera and shows this part's UI.
        focusObj = this;
	}

	void OnPress(int index)
    {
        if (!enabled)
        {
            return;
        }

        // Presses are ignored outside the Structure and Anim states.
        if (MainUI.Instance.state != MainUI.State.Structure && MainUI.Instance.state != MainUI.State.Anim)
        {
            return;
        }

        // Presses with more than one touch are ignored, so no press time is recorded.
        if (Input.touchCount > 1)
        {
            return;
        }

        // OnDrag compares the time of its first event against this value.
        pressTime = Time.time;
		boolDrag = false;
        if (mainUI.state == MainUI.State.Structure)
        {
            boolDragMove = false;
        }
    }

    void OnDrag(int index, Vector2 deltaPosition)
    {
        if (Input.touchCount > 1)
        {
            return;
        }
        if (!boolDrag)
        {
            // Example: a first drag event 0.3 s after the press gives 0.3 > 0.2, so the part is
            // moved. At 0.1 s the whole gesture orbits the view through Anchor instead. In Anim
            // state every drag goes to Anchor.
            boolDragPosOrScreen = ((Time.time - pressTime) > 0.2f);
            boolDrag = true;
        }

        if (boolDragPosOrScreen && mainUI.state == MainUI.State.Structure)
        {
            DragPos(index, deltaPosition);
        }
        else
        {
            Anchor.Instance.OnDrag(deltaPosition);
        }
    }

	private void DragPos(int index, Vector2 deltaPosition)
    {

        // Runs every drag event. The first call of a gesture detaches the part from both its
        // transform parent and its parent's sons, makes every body rigidbody kinematic, shows the
        // attach points and turns this subtree's colliders into triggers.
        if (mainUI.state != MainUI.State.Structure)
        {
            return;
        }

        if(GetComponent<ShoulderObj>())
        {
            return;
        }

        //first time drag pos
        if (!boolDragMove)
        {
            boolDragMove = true;

            if (GetComponent<ShoulderObj>())
            {
                return;
            }

            transform.parent = null;
            parent.GetComponent<AttachObj>().sons.Remove(this);
            LockAll(true);
            AttachPoint[] aps = GameObject.Find("/Body").GetComponentsInChildren<AttachPoint>();
            foreach (var ap in aps)
            {
                ap.Show(true);
            }
            ChangeLayerState(this, true);
            if (GetComponent<Rotator>())
            {
                collider.attachedRigidbody.isKinematic = true;
            }

            // The parent has already been read through parent.GetComponent on the line above.
            if (parent)
            {
                EditorCamera.Instance.focus = parent;
            }

            fingerPoint.gameObject.SetActiveRecursively(true);
        }

        // Offsets the drag position by (0, 100). OnRelease resets the offset to zero.
        InputManager.SetPositionOffset(new Vector2(0, 100));
        // Returns the part under the dragged position, if any. Only a part whose boolAttachble is
        // true is taken as the new parent.
        AttachObj attach = SelectItem.DragTransform(index, transform);
        if (attach && attach.boolAttachble)
        {
            parent = attach.transform;
            // The part's current rotation expressed in the new parent's frame.
            Quaternion rot = Quaternion.Inverse(parent.rotation) * transform.rotation;
            if (!boolFirstAttach)
            {
                // Applies the stored bind rotation, then the change from the relative rotation
                // recorded at the previous drop to the current one.
                transform.rotation = parent.rotation * bindRotInParent * Quaternion.Inverse(attachRotInParent) * rot;
            }

            if (boolFirstAttach)
            {
                boolFirstAttach = false;
            }
            // Stored so the next drop can measure its change against this one.
            this.attachRotInParent = rot;

            boolDispatch = false;
            renderer.enabled = true;

            // The target records this part's bind pose in its own space at the current world
            // position.
            attach.ChangeBindPos(this, transform.position);

            Rotator rotator = GetComponent<Rotator>();
            //Reset Rigidbody and Joint Anchor
            if (rotator != null)
            {
                // A jointed part resets its own rigidbody. Otherwise, jointed descendants are
                // snapped back to their bind poses.
                rotator.Reset();
            }
            else
            {
                ResetSonJointAnchor();
            }
        }
        else
        {
            // No valid target was found, so FixedUpdate blinks the part and OnRelease snaps it
            // back.
            boolDispatch = true;
        }
        SendMessage("OnDragPosition", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Lock all rigidbodies
    /// </summary>
    /// <param name="b"></param>
    void LockAll(bool b)
    {
        // Needs bodyState, which Start sets from FindBody. Every rigidbody under the body is
        // switched together.
        Rigidbody[] rigids = bodyState.gameObject.GetComponentsInChildren<Rigidbody>();
        foreach (var rigid in rigids)
        {
            rigid.isKinematic = b;
        }
    }

    private void FixedUpdate()
    {
        if (boolDispatch)
        {
            // Example: at t = 1.1, 1.1 % 0.25 = 0.1, so the part is hidden. At t = 1.2 the
            // remainder is 0.2, so it is shown. The part is visible for half of each 0.25 s
            // period.
            renderer.enabled = Time.time % 0.25f > 0.125f;
        }
        else if(!renderer.enabled)
        {
            renderer.enabled = true;
        }
    }


    [ContextMenu("PrintAttributes")]
    void PrintAttributes()
    {
        print("name=" + name);
        print("mass=" + rigidbody.mass);
        print("inertiaTensor=" + rigidbody.inertiaTensor);
        print("centerOfMass=" + rigidbody.centerOfMass);

    }

	public void OnRelease(int index)
    {
        // Cleared before the enabled check, so the drag offset is reset even for disabled parts.
        InputManager.SetPositionOffset(new Vector2(0, 0));

        if (!enabled)
        {
            return;
        }

        // A part that still has a transform parent was never detached by DragPos during this
        // press, so there is nothing to reattach.
        if (transform.parent != null)
        {
            return;
        }
        if (mainUI.state == MainUI.State.Structure)
        {
            fingerPoint.gameObject.SetActiveRecursively(false);
            AttachPoint[] aps = GameObject.Find("/Body").GetComponentsInChildren<AttachPoint>();
            foreach (var ap in aps)
            {
                ap.Show(false);
            }
            if(GetComponent<ShoulderObj>())
            {
                return;
            }
            Rotator rotator = GetComponent<Rotator>();
            if (rotator == null)
            {
                // Non-jointed parts are reattached under the logical parent while the object is
                // inactive.
                gameObject.active = false;
                transform.parent = parent;
                gameObject.active = true;
            }
            else
            {
                // Jointed parts live under the body and are reconnected to the parent's rigidbody.
                transform.parent = GameObject.Find("/Body").transform;
                rotator.ResetRigidBody(parent.collider.attachedRigidbody);
            }
            ChangeLayerState(this, false);
            LockAll(false);
            parent.GetComponent<AttachObj>().AddSon(this);
            // parent changes only on a valid drop, so this restores the bind position under the
            // last valid target.
            if (boolDispatch)
            {
                transform.position = parent.localToWorldMatrix.MultiplyPoint(bindPosInParent);
                boolDispatch = false;
            }

            renderer.enabled = true;
            // Weight and rotators are recomputed after the tree has changed.
            GetComponent<GameObj>().member.CalculateAll();
        }
    }

    void OnScale(int index, float rate, TouchObj other)
    {
        EditorCamera.Instance.Scale(rate);
    }

    public float GetWeight()
    {
        return weight;
    }
    public void ChangeBindPos(AttachObj focusObj, Vector3 pos)
    {
        // Called on the new parent. Both values are in this transform's space. The parameter
        // shadows the static focusObj property.
        focusObj.bindPosInParent = transform.worldToLocalMatrix.MultiplyPoint(pos);
        focusObj.bindRotInParent = Quaternion.Inverse(transform.rotation) * focusObj.transform.rotation;
    }

    public void ResetRotation(Vector3 axis)
    {
        // Uses Vector3.right as the up hint unless the axis lies along it (0.0001 degrees or
        // less), in which case Vector3.up is used. Example: axis (0,0,1) is 90 degrees from right,
        // so right is the hint.
        if (Vector3.Angle(axis, Vector3.right) > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(axis, Vector3.right);
        }
        else
        {
            transform.rotation = Quaternion.LookRotation(axis, Vector3.up);
        }
    }

    public void ResetSonJointAnchor()
    {
        Transform body;
        // In the editor the body is found by path. Elsewhere it comes from GameObj.FindBody.
        if (CrossScene.Instance.state == CrossScene.State.ManEditor)
        {
            body = GameObject.Find("/Body").transform;
        }
        else
        {
            body = GetComponent<GameObj>().FindBody();
        }
        // Scans only the direct children of the body. Any of them whose logical parent chain
        // contains this transform is snapped to its bind pose and has its Rotator reset.
        for (int i = 0; i < body.childCount; i++)
        {
            Transform child = body.GetChild(i);
            AttachObj attach = child.GetComponent<AttachObj>();
            if (!attach)
                continue;
            if (attach.IsChildOf(transform))
            {
                Vector3 pos = attach.parent.localToWorldMatrix.MultiplyPoint(attach.bindPosInParent);
                Quaternion rot = attach.parent.rotation * attach.bindRotInParent;
                attach.transform.position = pos;
                attach.transform.rotation = rot;
                child.GetComponent<Rotator>().Reset();
            }
        }
    }

    /// <summary>
    /// Walks the logical parent chain and does not test this part itself. The chain ends at a
    /// Transform that is no part, or at a part with no parent.
    /// </summary>
    private bool IsChildOf(Transform pa)
    {
        // Each step moves to the current node's logical parent, or to null when the node has no
        // AttachObj.
        for (Transform node = parent; node; node = node.GetComponent<AttachObj>() ? node.GetComponent<AttachObj>().parent : null)
        {
            if (node == pa)
                return true;
        }
        return false;
    }

	public static AttachObj focusObj
    {
        get
        {
            return m_FocusObj;
        }
        set
        {
            // Focus changes are ignored in Test state.
            if (MainUI.Instance.state == MainUI.State.Test)
            {
                return;
            }
            // The old focus hides its UI only when focus moves to a different part. Assigning the
            // same part again re-runs ShowUI.
            if (m_FocusObj != null && value != m_FocusObj)
            {
                m_FocusObj.OnLoseFocus();
            }
            m_FocusObj = value;
            if (m_FocusObj)
            {
                EditorCamera.Instance.focus = m_FocusObj.transform;
                m_FocusObj.ShowUI(true);
            }
            //show or hide belt
            if (MainUI.Instance.state == MainUI.State.Structure)
            {
                // The belt is shown only while nothing is focused.
                Belt.Instance.Show(!m_FocusObj);
            }
        }
    }

	public virtual void OnLoseFocus()
    {
        ShowUI(false);
    }

    

    public static AttachObj GetRaycastObj()
    {
        // Raycasts against all layers. The part itself sits on the Ignore Raycast layer, so a hit
        // usually lands on its "meshcollider" child, and the component is then read from that
        // child's transform parent.
        Ray ray = CommonPrefabs.Instance.cameraMain.ScreenPointToRay(InputManager.position);
        RaycastHit hit;
        //no attach point selected
        if (!Physics.Raycast(ray, out hit))
        {
            return null;
        }
        if (hit.collider.GetComponent<AttachObj>())
        {
            return hit.collider.GetComponent<AttachObj>();
        }
        return hit.collider.transform.parent.GetComponent<AttachObj>();
    }

    public void StartRecuisive()
    {
        // Recurses through transform children, not through sons, so a jointed son parented to the
        // body is not reached from here.
        Start();
        for(int i=0; i<transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            AttachObj attach = child.GetComponent<AttachObj>();
            if(attach != null)
            {
                attach.StartRecuisive();
            }
        }
    }
	public void ShowUI(bool b)
    {
        if (b)
        {
            // Shows the attribute text, and the camera moves close except for shoulder parts.
            InforUI.Instance.SetText(GetComponent<GameObj>().PrintAttribute(), 120,10);
            bool boolShoulder = GetComponent<ShoulderObj>();

                if (!boolShoulder)
                {
	                EditorCamera.Instance.GoNear();
                }
            if (MainUI.Instance.state == MainUI.State.Anim)
            {
                // In Anim state, the remove-joint button appears only for a non-shoulder part that
                // already has a Rotator. Both button callbacks are rebound to this part.
                RotateBall.Instance.Show(gameObject, true, false);
                bool boolCanDeleteJoint = !boolShoulder;
                if (boolCanDeleteJoint && GetComponent<Rotator>())
                {
                    RotateBall.Instance.removeJointBtn.Show(true);
                }
                RotateBall.Instance.jointBtn.onClick = OnClickJointBtn;
                RotateBall.Instance.removeJointBtn.onClick = OnClickRemoveJointBtn;
            }
            else if (MainUI.Instance.state == MainUI.State.Structure)
            {
                if (!boolShoulder)
                {
                    // In Structure state, shoulder parts get the ball with its first flag off, and
                    // only non-shoulder parts get the recycle button.
                    RotateBall.Instance.Show(gameObject, true, boolCanScale);
                }
                else
                {
                    RotateBall.Instance.Show(gameObject, false, boolCanScale);
                }
                if (!boolShoulder)
                {
                    MainUI.Instance.recycleBtn.Show(true);
                }
            }
            else
            {
                // Other states return here before the attribute panel is changed.
                return;
            }
            if (!boolShoulder)
            {
                PartsAttribute.Instance.Show(GetComponent<GameObj>());
            }
            else
            {
                PartsAttribute.Instance.Show(null);
            }
        }
        else
        {
            // Hiding clears every widget this method can show. In Test state the robot attribute
            // panel is refreshed as well.
            RotateBall.Instance.jointBtn.Show(false);
            RotateBall.Instance.removeJointBtn.Show(false);
            RotateBall.Instance.Show(null, false, false);
            MainUI.Instance.recycleBtn.Show(false);
            PartsAttribute.Instance.Show(null);
            if (MainUI.Instance.state == MainUI.State.Test)
            {
                RobotAttribute.Instance.Refresh();
            }
        }
	}
	
	public void OnClickJointBtn(Button3D b)
    {
		// Turns the part into a joint: a new Rigidbody and Rotator are added, the AnimSet is
		// notified and descendants are reconnected to the new rigidbody.
		Rigidbody rigid=gameObject.AddComponent<Rigidbody>();
		Rotator rotator=gameObject.AddComponent<Rotator>();
        rotator.Start();//Add rotator need start it, as boolStart=false
		GameObject.Find("/Body").GetComponent<AnimSet>().NotifyAddJoint(rotator);
		ResetSonConnectRigidbody(GameObject.Find("/Body").transform, transform, rigid);
        if (mainUI.state == MainUI.State.Anim)
        {
            RotateBall.Instance.Show(gameObject, true, false);
        }
        else
        {
            RotateBall.Instance.Show(null, false, false);
        }
		// Totals are recomputed before the UI is refreshed. Body collisions are updated last.
		GetComponent<GameObj>().member.CalculateAll();
        RotateBall.Instance.jointBtn.Show(false);
        RotateBall.Instance.removeJointBtn.Show(true);
		ShowUI(true);
        GameObject.Find("/Body").GetComponent<BodyState>().IgnoreCollide();
    }

	void OnClickRemoveJointBtn(Button3D b)
    {
		AttachObj self = GetComponent<AttachObj>();
		// The Rotator is removed immediately. The joint and rigidbody are removed with Destroy,
		// which takes effect later in the frame.
		DestroyImmediate(GetComponent<Rotator>());
		GameObject body = GameObject.Find("/Body");
		Destroy(GetComponent<ConfigurableJoint>());
		Destroy(GetComponent<Rigidbody>());

		// Returns the part to its logical parent at the stored local bind pose.
		transform.parent = self.parent;
		transform.localPosition = self.bindPosInParent;
		transform.localRotation = self.bindRotInParent;
		body.GetComponent<AnimSet>().NotifyDelJoint(GetComponent<Rotator>());
		// Descendants are reconnected to the rigidbody of the logical parent's collider.
		ResetSonConnectRigidbody(body.transform, transform, self.parent.collider.attachedRigidbody);
        RotateBall.Instance.Show(null, false, false);
		GameObject.Find("/Body").GetComponent<RobotMember>().CalculateAll();
        RotateBall.Instance.jointBtn.Show(true);
        RotateBall.Instance.removeJointBtn.Show(false);
		ShowUI(true);
	}

	private void ResetSonConnectRigidbody(Transform body, Transform parent, Rigidbody rigid)
    {
		for(int i=0; i<body.childCount; i++)
        {
			Transform child = body.GetChild(i);
			AttachObj attachObj = child.GetComponent<AttachObj>();
			if(!attachObj)
                continue;
			// A child qualifies if its logical parent's transform chain reaches `parent` before
			// passing a part with a Rotator, or if its joint is connected to `parent`'s rigidbody.
			// The parameter shadows the field of the same name.
			if(IsRoot(attachObj.parent, parent) || (attachObj.GetComponent<ConfigurableJoint>() && attachObj.GetComponent<ConfigurableJoint>().connectedBody == parent.collider.attachedRigidbody))
            {
				child.GetComponent<Rotator>().ResetRigidBody(rigid);
			}
		}
	}
	
	private bool IsRoot(Transform node, Transform upper)
    {
		// Example: node A has no Rotator and A.parent is B. If B == upper, the result is true. If
		// B is not upper and has a Rotator, the loop stops at B and the result is false.
		if(!node)
			return false;
		if(node == upper)
			return true;
		while(node && !node.GetComponent<Rotator>())
        {
			node = node.parent;
			if(node == upper)
				return true;
		}
		return false;
	}

	public void AddSon(AttachObj son)
    {

        // Logs an error when the son is this part's own parent, but still continues.
        if (parent && son == parent.GetComponent<AttachObj>())
        {
            Debug.LogError("son == parent!!!!!!!!!!!");
        }
        // The IndexOf check prevents duplicate entries. The son's GameObj Start and OnPlant still
        // run on every call.
        if (sons.IndexOf(son) < 0)
        {
            sons.Add(son);
        }

        son.GetComponent<GameObj>().Start();
        son.GetComponent<GameObj>().OnPlant();
	}

	private GameObject AddMeshCollider()
    {
        // An existing collider means the method already ran. It returns null, so a later call
        // would store null in meshColliderObj.
        Transform trans = transform.Find("meshcollider");
        if (trans)
        {
            return null;
        }
        Vector3 centerOfMass = Vector3.zero;
        Vector3 inertiaTensor = Vector3.zero;
        Quaternion inertiaTensorRotation = Quaternion.identity;
        // The rigidbody's centre of mass and inertia are recorded before the collider is added and
        // restored afterwards, so the rigidbody keeps its earlier values.
        if (collider.attachedRigidbody)
        {
            RecordRigidbodyState(collider.attachedRigidbody, out centerOfMass, out inertiaTensor, out inertiaTensorRotation);
        }
        GameObject go = new GameObject("meshcollider");
        go.layer = LayerMask.NameToLayer("BodyObj");
        go.tag = "mesh";
        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        MeshCollider mc = go.AddComponent<MeshCollider>();
        mc.sharedMesh = transform.GetComponent<MeshFilter>().sharedMesh;
        // The trigger child has the BodyObj layer and receives raycasts. The part itself moves to
        // Ignore Raycast.
        mc.isTrigger = true;
        transform.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        if (collider.attachedRigidbody)
        {
            RecoverRigidbodyState(collider.attachedRigidbody, centerOfMass, inertiaTensor, inertiaTensorRotation);
        }

        TouchObj touchObj = go.AddComponent<TouchObj>();
        // Touch callbacks on the trigger child drive this part's input handlers.
        touchObj.OnPress += OnPress;
        touchObj.OnDrag += OnDrag;
        touchObj.OnRelease += OnRelease;
        touchObj.OnClick += OnClick;
        touchObj.OnScale += OnScale;
        return go;
    }

    public void RecordRigidbodyState(Rigidbody rigid, out Vector3 centerOfMass, out Vector3 inertiaTensor, out Quaternion inertiaTensorRotation)
    {
        centerOfMass = rigid.centerOfMass;
        inertiaTensor = rigid.inertiaTensor;
        inertiaTensorRotation = rigid.inertiaTensorRotation;
    }

    public void RecoverRigidbodyState(Rigidbody rigid, Vector3 centerOfMass, Vector3 inertiaTensor, Quaternion inertiaTensorRotation)
    {
        rigid.centerOfMass = centerOfMass;
        rigid.inertiaTensor = inertiaTensor;
        rigid.inertiaTensorRotation = inertiaTensorRotation;
    }


    public static void DisableAll(Transform trans)
    {
        // Descends through transform children. A child without an AttachObj is skipped together
        // with its subtree.
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            AttachObj obj = child.GetComponent<AttachObj>();
            if (!obj)
                continue;
            obj.enabled = false;
            DisableAll(child);
        }
    }

    public static void ResetPosition(AttachObj obj)
    {
        //editing with position changing
        if (!obj.GetComponent<ShoulderObj>())
        {
            obj.transform.position = obj.parent.localToWorldMatrix.MultiplyPoint(obj.bindPosInParent);
        }
        foreach (var son in obj.sons)
        {
            if (son)
            {
                ResetPosition(son);
            }
        }
    }

    /// <summary>
    /// Requires a "meshcollider" child on every part in the subtree. The change is applied
    /// recursively through sons.
    /// </summary>
    public static void ChangeLayerState(AttachObj ts, bool ignore)
    {
        Debug.Log("ChangeLayerState");
        if (ignore)
        {
            if (ts.collider.attachedRigidbody)
            {
                ts.collider.attachedRigidbody.isKinematic = false ;
            }
            AttachPoint[] aps = ts.GetComponentsInChildren<AttachPoint>();
            foreach (var ap in aps)
            {
                ap.Show(false);
            }
            ts.transform.Find("meshcollider").gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            Collider[] cs = ts.GetComponentsInChildren<Collider>();
            foreach (Collider c in cs)
            {
                if (!(c is MeshCollider))
                    c.isTrigger = true;
            }
        }
        else
        {
            ts.transform.Find("meshcollider").gameObject.layer = LayerMask.NameToLayer("BodyObj");
            Collider[] cs = ts.GetComponentsInChildren<Collider>();
            foreach (Collider c in cs)
            {
                if (!(c is MeshCollider))
                    c.isTrigger = false;
            }
        }
        for (int i = 0; i < ts.sons.Count; i++)
        {
            ChangeLayerState(ts.sons[i], ignore);
        }
    }
	
	public void Delete()
    {
		// Removes this part from its parent's sons before the object is destroyed.
		if(parent)
        {
			parent.GetComponent<AttachObj>().sons.Remove(this);
		}
		GetComponent<GameObj>().Disable();
		SendMessage("OnGameObjectDelete", SendMessageOptions.DontRequireReceiver);
		// Destroy takes effect at the end of the frame, so name and focusObj can still be read
		// below.
		Destroy(gameObject);
		if(focusObj == this)
        {
			EditorCamera.Instance.focus = GameObject.Find("/Body/Leg").transform;
		}
        // Keeps the per-name part count in step with Start's increment.
        if (CrossScene.Instance.state == CrossScene.State.ManEditor && PartsSelect.Instance.partsNumDict.ContainsKey(name))
        {
            PartsSelect.Instance.partsNumDict[name]--;
            PartsSelect.Instance.Reset();
            if (PartsSelect.Instance.partsNumDict[name] < 0)
            {
                Debug.LogError("partsNumDict[" + name + "]=" + PartsSelect.Instance.partsNumDict[name]);
            }
        }
	}

    private void RecursionGetSons(AttachObj o, ref List<AttachObj> sons)
    {
        // Pre-order collection that starts with o itself.
        sons.Add(o);
        foreach (var son in o.sons)
        {
            RecursionGetSons(son, ref sons);
        }
    }


	public void OnDelete(bool needRefresh = true)
    {
		// Focus moves to the leg part first, so the deleted part's UI is hidden through
		// OnLoseFocus.
		focusObj = GameObject.Find("/Body/Leg").GetComponent<AttachObj>();
        List<AttachObj> sons = new List<AttachObj>();
        // The whole subtree is collected before anything is deleted, because Delete removes
        // entries from the sons lists that a direct walk would be iterating.
        RecursionGetSons(this, ref sons);
        foreach (var son in sons)
        {
            son.Delete();
        }
		if(bodyState)
        {
			LockAll(false);
		}
        if (needRefresh)
        {
            GetComponent<GameObj>().member.CalculateAll();
        }
	}

    public float scale
    {
        get
        {
            return m_scale;
        }
        set
        {
            // A part that cannot be scaled accepts only 1.0. For example, 1.5 is ignored and the
            // scale stays unchanged.
            if (!boolCanScale && value != 1.0f)
            {
                return;
            }
            m_scale = value;
            ResetScale();
        }
    }
    private void ResetScale()
    {
        Transform oldParent = transform.parent;
        // This part and its transform-child sons are detached, so changing localScale does not
        // stretch the sons. With no parent, localScale equals world scale. Example: baseScale
        // (2,2,2) with m_scale 1.5 gives (3,3,3).
        transform.parent = null;
        foreach (AttachObj son in sons)
        {
            if (son.transform.parent == transform)
            {
                son.transform.parent = null;
            }
        }

        transform.localScale = baseScale * m_scale;

        transform.parent = oldParent;
        // Detached sons are reattached and placed from their bind positions in the rescaled space.
        // Jointed sons under the body are snapped by ResetSonJointAnchor.
        foreach (AttachObj son in sons)
        {
            if (son.transform.parent == null)
            {
                son.transform.parent = transform;
                ResetPosition(son);
            }
        }
        ResetSonJointAnchor();
        GetComponent<GameObj>().ResetScale(m_scale);
    }

    /// <summary>
    /// test机器人死亡时调用
    /// </summary>
    void OnRobotDie()
    {
        collider.material = CommonPrefabs.Instance.dropPhysxMat;
    }

    public void Save(BECodeLib.BECode be)
    {
        // Layout: an "obj" node holding the name. Under it come pos, attachRot, rot (as Euler
        // angles), scale and joint, then jointAngle for recorded joints, the GameObj data and a
        // "sons" node holding each son's own "obj" node. Load reads these keys back.
        be.AddNode<string>("obj", name);
        be.GetLastSon();
        be.AddNode<Vector3>("pos", bindPosInParent);
        be.AddNode<Vector3>("attachRot", attachRotInParent.eulerAngles);
        be.AddNode<Vector3>("rot", bindRotInParent.eulerAngles);
        be.AddNode<float>("scale", m_scale);
        bool boolSavedJoint =GetComponent<Rotator>() != null;
        be.AddNode<bool>("joint",boolSavedJoint);
        if (boolSavedJoint && GetComponent<Rotator>().boolRecord)
        {
            // The joint is added to the body's list only when its Rotator has boolRecord set.
            bodyState.AddJointToList(GetComponent<Rotator>());
            be.AddNode<Vector3>("jointAngle", GetComponent<Rotator>().angle);
        }

        GetComponent<GameObj>().Save(be);
        // The son count is stored as a byte, so the format holds up to 255 sons per part.
        be.AddNode<byte>("sons", (byte)sons.Count);
        be.GetLastSon();
        foreach (var son in sons)
        {
            son.Save(be);
        }
        be.ToParent("obj");
        be.ToParent();
    }

    public void Load(BECodeLib.BECode be, Transform uplevel = null)
    {
        enabled = true;
        // Reads by key, so the order of these reads need not match the order in Save.
        be.ReadSon<Vector3>("pos", ref bindPosInParent);
        Vector3 euler=Vector3.zero;
        be.ReadSon<Vector3>("rot", ref euler);
        bindRotInParent = Quaternion.Euler(euler);
        be.ReadSon<Vector3>("attachRot", ref euler);
        attachRotInParent = Quaternion.Euler(euler);
        be.ReadSon<float>("scale", ref m_scale);
        bool boolJoint=false;
        be.ReadSon<bool>("joint", ref boolJoint);
        // A null uplevel means the root part, which keeps its place in the scene.
        if (uplevel != null)
        {
            gameObject.active = false;
            parent = uplevel;
            if (boolJoint)
            {
                transform.parent = uplevel.GetComponent<GameObj>().FindBody();
            }
            else
            {
                transform.parent = uplevel;
            }
            gameObject.active = true;
            // World pose is rebuilt from the bind pose under uplevel.
            transform.position = uplevel.localToWorldMatrix.MultiplyPoint(bindPosInParent);
            transform.rotation = uplevel.rotation * bindRotInParent;
            uplevel.GetComponent<AttachObj>().AddSon(this);
        }
        // Any Rotator and joint already on the prefab are replaced by a fresh Rotator.
        if (boolJoint && uplevel)
        {
            if (GetComponent<Rotator>())
            {
                DestroyImmediate(GetComponent<Rotator>());
                DestroyImmediate(GetComponent<ConfigurableJoint>());
            }
            Rotator rotator = gameObject.AddComponent<Rotator>();
            uplevel.GetComponent<GameObj>().FindBody().GetComponent<AnimSet>().NotifyAddJoint(rotator);
            Vector3 angle=Vector3.zero;
            if (be.ReadSon<Vector3>("jointAngle", ref angle))
            {
                rotator.angle = angle;
            }
        }
        GetComponent<GameObj>().Load(be);

        // Start runs after all fields are read, so the loaded scale and counters are applied.
        Start();

        be.GetSon("sons");
        byte sonCount;
        be.Read<byte>(out sonCount);
        // Each son is created from its prefab by name and loaded recursively with this transform
        // as its parent. The cursor returns to "sons" after each son.
        for (byte i = 0; i < sonCount; i++)
        {
            be.GetSon(i);
            string partName;
            be.Read<string>(out partName);
            GameObject sonObj =RobotObjSelectUI.Instance.CreatePrefab(partName);
            sonObj.name = partName;

            AttachObj att = sonObj.GetComponent<AttachObj>();
            att.Load(be, transform);
            be.ToParent("sons");
        }
        be.ToParent("obj");      
    }
    public void ResetColor()
    {
        // renderer.material gives this renderer its own material instance, so the body colours are
        // set per part.
        Material mat = renderer.material;
        mat.SetColor("_Color", bodyState.mainColor);
        mat.SetColor("_Color2", bodyState.subColor);
        mat.SetColor("_Emmit", bodyState.emmitColor);
    }
    public int GetUpgradeCoin()
    {
        // Cost is coinCost * priceExp^Level, doubled for ConnectParts and truncated by the int
        // cast. Example: coinCost 3, priceExp 1.5, Level 2 gives 6.75, so 6. A ConnectParts gives
        // 13.5, so 13.
        if (GetComponent<GameObj>() is ConnectParts)
        {
            return (int)((2 * GetComponent<AttachObj>().coinCost) * Mathf.Pow(CommonPrefabs.Instance.priceExp, GetComponent<GameObj>().Level));
            
        }
        else
        {
            return (int)(GetComponent<AttachObj>().coinCost * Mathf.Pow(CommonPrefabs.Instance.priceExp, GetComponent<GameObj>().Level));
        }
    }
}
