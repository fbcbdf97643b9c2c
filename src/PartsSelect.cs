/*
 * Lays out the parts of one category, common, weapon or core, as SelectItem objects along pivot
 * and the belt. SetFocusPrefabs destroys the previous items and instantiates one per prefab,
 * tinted with the current body's colors. The chosen category button is sized 1 and the other two
 * 0.7. Show(false) clears the items, and Show(true) opens on common.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartsSelect : MonoBehaviour {

	public static PartsSelect Instance { get; private set;}
	
	void  Awake ()
	{
		Instance = this;
		// Captured once, so every rebuild moves pivot back to its starting offset.
		if(pivot)
			pivotDefaultPos = pivot.localPosition;
	}

	List<GameObject> focusPrefabs;
	public List<GameObject> buttonCaps = new List<GameObject>();
	
	
	public Button3D commonBtn;
	public Button3D weaponBtn;
	public Button3D coreBtn;
	
	public Transform pivot;
	
	public Belt belt;
	
	private Vector3 pivotDefaultPos;
	
	public GameObject selectItem;
	
	public Vector3 distance;
	
	public Dictionary<string, int> partsNumDict = new Dictionary<string, int>();
	

	void  Start ()
	{		
		commonBtn.onClick += OnClickCommon;
		
		weaponBtn.onClick += OnClickWeapon;
		
		coreBtn.onClick += OnClickCore;
	}
	
	
	public void  Show ( bool  b  )
	{
		enabled = b;
		
		commonBtn.Show(b);
		weaponBtn.Show(b);
		coreBtn.Show(b);
		
		
		if(!b)
		{
			SetFocusPrefabs(null);
		}
		else
		{
			OnClickCommon(null);
		}
	}
	
	void OnClickCommon(Button3D b)
	{
		SetFocusPrefabs(RobotObjSelectUI.Instance.commonPrefabs);
		
		commonBtn.size = 1;
		coreBtn.size = 0.7f;
		weaponBtn.size = 0.7f;
	}
	void OnClickWeapon(Button3D b)
	{
		SetFocusPrefabs(RobotObjSelectUI.Instance.weaponPrefabs);
		
		commonBtn.size = 0.7f;
		coreBtn.size = 0.7f;
		weaponBtn.size = 1;
	}
	void OnClickCore(Button3D b)
	{
		SetFocusPrefabs(RobotObjSelectUI.Instance.corePrefabs);
		
		commonBtn.size = 0.7f;
		coreBtn.size = 1;
		weaponBtn.size = 0.7f;
	}
	
	public void Reset()
	{
		// Rebuilds the current category, re-reading the body colors; with no category set it only
		// clears.
		SetFocusPrefabs(focusPrefabs);
	}
	
	public SelectItem GetItem(int index)
	{
		return buttonCaps[index].GetComponent<SelectItem>();
	}
	
	 void SetFocusPrefabs(List<GameObject> prefabs)
	{
		focusPrefabs = prefabs;
		
		if(buttonCaps != null)
		{
			foreach(var g in buttonCaps)
				Destroy(g);
			
		}
		
		// Stays null while nothing is shown, so GetItem must not be called then.
		buttonCaps = null;
		
		
		if(prefabs == null)
			return;
		
		
		pivot.localPosition = pivotDefaultPos;
		
		
		belt.SetNum(focusPrefabs.Count);
		
		
		buttonCaps = new List<GameObject>();
		
		for(int i=0;i<focusPrefabs.Count; i++)
		{			
			// Item i sits at distance * i in pivot space, so the third item is at distance * 2;
			// this is converted to a world position before parenting.
			GameObject go = (GameObject)Instantiate(selectItem, pivot.localToWorldMatrix.MultiplyPoint3x4(distance*i), Quaternion.identity);
			
			SelectItem item = go.GetComponent<SelectItem>();
			item.scale = focusPrefabs[i].transform.lossyScale.x;
			item.Assaign(focusPrefabs[i]);
			
			go.transform.parent = pivot;
			go.transform.localScale *= 0.2f;
			
			go.transform.localRotation = Quaternion.AngleAxis(270, Vector3.right);
			
			
			// /Body must exist here, since its colors are read for every item.
			BodyState bodyState = GameObject.Find("/Body").GetComponent<BodyState>();
			
			Material material = go.renderer.material;
			
			material.SetColor("_Color", bodyState.mainColor);
			material.SetColor("_Color2", bodyState.subColor);
			material.SetColor("_Emmit", bodyState.emmitColor);
			
			buttonCaps.Add(go);
		}
		
		Belt.Instance.Refresh();
	}
}
