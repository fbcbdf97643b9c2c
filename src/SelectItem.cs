/*
 * One part on the editor belt. Assaign copies mesh, material, scale and collider shape from a part
 * prefab and loads the owned count from the save; a label shows left/total. Press begins a touch,
 * and dragging upward past dragDelta lifts the part off the belt. When none are left it offers a
 * purchase, and when the robot would be overweight it opens the points UI. While dragging,
 * DragTransform snaps the part to attach points or surfaces; release attaches a new instance or
 * returns the item. fingerPoint, mouseOffset and the active item are static and shared by all
 * items.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using System.Xml; public class SelectItem : MonoBehaviour { 
	Transform trans; Vector3 defaultPos;

	Quaternion defaultRot;

	public float scale;

	public GameObject textPrefab;

	public Vector3 textOff;

	TextMesh textMesh;

	static Transform fingerPoint;

	/// <summary>
	/// Owned count minus the parts of this name already on the robot.
	/// </summary>
	int leftNum;

	public int totalNum;

	Transform parent;

	GameObject prefab;

	bool boolActive;

	static SelectItem m_activeItem;

	AttachObj pickObj;

	bool boolDragMove;

	static Vector3 mouseOffset;

	Vector2 mouseDownPos;

	/// <summary>
	/// Upward travel in pixels needed to lift the part; shorter moves scroll the belt.
	/// </summary>
	float dragDelta = 100f;

	float rotateSpeed = 2f;

	bool boolCanDrag;

	// Use this for initialization
	void Start () { 
		trans = transform; parent = trans.parent;

		defaultRot = trans.localRotation;

		defaultPos = trans.localPosition;

		TouchObj touch = GetComponent<TouchObj>();

		touch.OnPress += OnPress;

		touch.OnDrag += OnDrag;

		touch.OnRelease += OnRelease;

		// Placed at textOff in the item's local space but parented to the belt, so OnDestroy
		// removes it separately.
		GameObject label = (GameObject)Instantiate(textPrefab, trans.localToWorldMatrix.MultiplyPoint3x4(textOff), trans.rotation * textPrefab.transform.rotation);

		label.transform.parent = trans.parent;

		textMesh = label.GetComponent<TextMesh>();

		ChangeNum();

		if (!fingerPoint) fingerPoint = CommonPrefabs.Instance.FingerPoint.transform;

	}

	void OnDestroy() { if (textMesh) Destroy(textMesh.gameObject);

	}

	public void Assaign(GameObject obj)

	{

		prefab = obj;

		renderer.sharedMaterial = obj.renderer.sharedMaterial;

		GetComponent<MeshFilter>().sharedMesh = obj.GetComponent<MeshFilter>().sharedMesh;

		transform.localScale = obj.transform.localScale;

		name = obj.name;

		Collider sourceCollider = obj.collider;

		// Box and sphere colliders copy only their type; any other collider is read as a capsule.
		if (sourceCollider is BoxCollider) { gameObject.AddComponent<BoxCollider>();

		}
		else if (sourceCollider is SphereCollider) { gameObject.AddComponent<SphereCollider>();

		}
		else { CapsuleCollider sourceCapsule = sourceCollider as CapsuleCollider;

			CapsuleCollider capsule = gameObject.AddComponent<CapsuleCollider>();

			capsule.direction = sourceCapsule.direction;

			capsule.radius = sourceCapsule.radius;

			capsule.height = sourceCapsule.height;

		}

		gameObject.collider.isTrigger = true;

		GameObj gameObj = obj.GetComponent<GameObj>();

		int level = 0;
		// 获取部件的数量

		BECodeLib.BECode be = GameSave.Instance.be;

		BECodeLib.BECode.Node node = be.FindNode("/parts/" + name, false);

		if (node != null) { be.ReadSon<int>("totalnum", ref totalNum);

			be.ReadSon<int>("level", ref level);

		}
		else {

			// Without a save entry the prefab's defaultNum is used.
			totalNum = obj.GetComponent<AttachObj>().defaultNum;

		}

		if (CrossScene.Instance.boolGodMod) { totalNum = 999;

		}

		gameObj.Level = level;
		// 获取数量

		if (PartsSelect.Instance.partsNumDict.ContainsKey(name)) { leftNum = totalNum - PartsSelect.Instance.partsNumDict[name];

		}
		else { leftNum = totalNum;

		}
		// 数量检测

		if (leftNum < 0) { totalNum = PartsSelect.Instance.partsNumDict[name];

			// The robot uses more than the saved total, so the total is raised to the used count
			// and written back, keeping leftNum at zero.
			leftNum = 0;

			ChangeNum();

			GameSave.Instance.WriteFile<int>("/parts/" + name + "/totalnum", totalNum);

		}

	}

	public static SelectItem ActiveItem { get { return m_activeItem;

		} }

	public void SetActive(bool b) { boolActive = b;

		if (b) { m_activeItem = this;

			InforUI.Instance.SetText(prefab.GetComponent<GameObj>().PrintAttribute(), 120f, 10f);

			PartsAttribute.Instance.Show(prefab.GetComponent<GameObj>());

		}

	}

	/// <summary>
	/// Off an attachable target, a dragged item blinks (visible in the second half of each 0.25 s)
	/// and an active one spins; over a target it shows steadily.
	/// </summary>
	void FixedUpdate() { if (pickObj == null || !pickObj.boolAttachble) { if (boolDragMove) { renderer.enabled = Time.time % 0.25f > 0.125f;

			}
			else if (boolActive) { trans.RotateAroundLocal(Vector3.up, rotateSpeed * Time.fixedDeltaTime);

			}

		}
		else { renderer.enabled = true;

		}

	}

	void OnDrag(int index, Vector2 deltaPosition)

	{

		// Set only by OnPress and cleared by OnRelease.
		if (!boolCanDrag) return;

		pickObj = null;

		if (!boolDragMove) {
			// set up

			Vector2 delta = InputManager.GetPos(index) - mouseDownPos;

			// E.g. pressed at y 300 and now at 380: 80 < 100, so the belt scrolls instead.
			if (delta.y < dragDelta) { Belt.Instance.OnDrag(index, deltaPosition);

				return;

			}

			// The touch is ended before the buy dialog is shown.
			if (leftNum <= 0) { OnRelease(0);

				string str = "Buy one " + prefab.GetComponent<AttachObj>().title + "\nwith " + GetCoinCost() + " Coins?";

				if (totalNum > 0) {

					str += "\nYou already have " + totalNum + " of it\nprice will be high to buy the same parts!";

				}

				QuestionDlg.Instance.Show("Buy new Parts", str).cbOnOK = OnBuy;

				return;

			}
			else {

				// Part weight plus robot weight over MaxPoints cancels the drag and opens the
				// points button.
				if (prefab.GetComponent<AttachObj>().GetWeight() + GameObject.Find("/Body").GetComponent<RobotMember>().weight
					 > MainUI.Instance.MaxPoints)
				{OnRelease(0); MainUI.Instance.OnClickPointButton(null);

					return;

				}

			}
			// begin drag

			boolDragMove = true;

			Belt.Instance.Show(false);

			// Divides by the belt's scale before unparenting, so the world size equals scale.
			trans.localScale = Vector3.one * scale / trans.parent.lossyScale.x;

			fingerPoint.gameObject.SetActiveRecursively(true);

			trans.parent = null;

		}

		pickObj = DragTransform(index, trans);

	}

	/// <summary>
	/// E.g. coinCost 100, numIncRate 1.5 and 2 owned give 225 coins.
	/// </summary>
	int GetCoinCost() { return (int)(Mathf.Pow(CommonPrefabs.Instance.numIncRate, totalNum) * prefab.GetComponent<AttachObj>().coinCost);

	}

	/// <summary>
	/// Counts are added only when Purchase succeeds.
	/// </summary>
	void OnBuy() { if (CrossScene.Instance.Purchase(GetCoinCost()))

			AddNum();

	}

	public void AddNum() { leftNum++;

		totalNum++;

		ChangeNum();

		GameSave.Instance.WriteFile<int>("/parts/" + name + "/totalnum", totalNum);

	}

	void ChangeNum() { if (textMesh)

			textMesh.text = leftNum + "/" + totalNum;

	}

	/// <summary>
	/// The finger marker sits just past the UI camera's near plane. An attach point under the hit
	/// collider's parent wins; otherwise the part goes onto the surface of an attachable raycast
	/// object; otherwise it floats 3 units before the main camera, keeping the press offset.
	/// </summary>
	public static AttachObj DragTransform(int index, Transform trans) { fingerPoint.position = CommonPrefabs.Instance.cameraUI.ScreenToWorldPoint(new Vector3(InputManager.position.x, InputManager.position.y, CommonPrefabs.Instance.cameraUI.near + .01f));

		AttachObj pickObj;

		if (InputManager.raycastHits[index].collider && InputManager.raycastHits[index].collider.transform.parent) { AttachPoint ap = InputManager.raycastHits[index].collider.transform.parent.GetComponent<AttachPoint>();

			if (ap) { trans.position = ap.transform.position;

				trans.rotation = ap.transform.rotation;

				pickObj = ap.transform.parent.GetComponent<AttachObj>();

				return pickObj;

			}

		}

		pickObj = AttachObj.GetRaycastObj();

		if (pickObj && pickObj.boolAttachble) { trans.position = InputManager.raycastHits[index].point;

			ResetRotation(trans, InputManager.raycastHits[index].normal);

		}
		else { trans.position = CommonPrefabs.Instance.cameraMain.ScreenToWorldPoint(new Vector3(InputManager.position.x, InputManager.position.y, 3f) - mouseOffset);

		}

		return pickObj;

	}

	static void ResetRotation(Transform trans, Vector3 axis) {

		// Right is used as the up hint unless the normal is along right or left, where LookRotation
		// would have no defined roll.
		if (Vector3.Angle(axis, Vector3.right) > 0.0001f && Vector3.Angle(axis, Vector3.left) > 0.0001f)

		{ trans.rotation = Quaternion.LookRotation(axis, Vector3.right);
		}

		else { trans.rotation = Quaternion.LookRotation(axis, Vector3.up); }

	}

	void OnPress(int index)

	{

		// Multi-touch presses are ignored.
		if (Input.touchCount > 1) return;

		boolCanDrag = true;

		Vector3 pos = CommonPrefabs.Instance.cameraMain.WorldToScreenPoint(trans.position);

		// Screen offset between the touch and the item center, subtracted while floating so the
		// part does not jump.
		mouseOffset = new Vector3(InputManager.position.x, InputManager.position.y, pos.z) - pos;

		boolDragMove = false;

		mouseDownPos = InputManager.position;

		// Hidden from raycasts so the dragged item cannot hit itself.
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

		collider.enabled = false;

		AttachObj.focusObj = null;

		InputManager.SetPositionOffset(new Vector2(0f, 100f));

		AttachPoint[] aps = GameObject.Find("/Body").GetComponentsInChildren<AttachPoint>();

		foreach (AttachPoint ap in aps) ap.Show(true);

		textMesh.renderer.enabled = false;

	}

	void OnRelease(int index)

	{

		boolCanDrag = false;

		trans.parent = parent;

		boolDragMove = false;

		// Back on the belt at 3/15 of the drag size, corrected for the belt's scale.
		trans.localScale = 3f / 15f * Vector3.one * scale / trans.parent.lossyScale.x;

		textMesh.renderer.enabled = true;

		InputManager.SetPositionOffset(Vector2.zero);

		fingerPoint.gameObject.SetActiveRecursively(false);

		AttachPoint[] aps = GameObject.Find("/Body").GetComponentsInChildren<AttachPoint>();

		foreach (AttachPoint ap in aps) ap.Show(false);

		// Attaches only over an attachable target; otherwise the belt is shown again.
		if (pickObj && pickObj.boolAttachble)

			CreateParts();

		else Belt.Instance.Show(true);

		trans.localRotation = defaultRot;

		trans.localPosition = defaultPos;

		gameObject.layer = LayerMask.NameToLayer("Default");

		collider.enabled = true;

		renderer.enabled = true;

		pickObj = null;

	}

	void CreateParts() { leftNum--;

		ChangeNum();

		GameObject go = (GameObject)Instantiate(prefab, trans.position, trans.rotation);

		go.name = prefab.name;

		AttachObj ao = go.GetComponent<AttachObj>();

		pickObj.ChangeBindPos(ao, trans.position);

		ao.attachRotInParent = ao.bindRotInParent;

		// The part stays inactive while its parent and transform parent are set, and is activated
		// only after both are assigned.
		go.active = false;

		ao.parent = pickObj.transform;

		ao.transform.parent = pickObj.transform;

		go.active = true;

		ao.boolNewCreate = true;

		pickObj.AddSon(ao);

		AttachObj.focusObj = null;

	}
}
