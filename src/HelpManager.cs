using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial pages, grouped in named states and shown one after the other. While a page shows,
/// InputManager's Focus filter lets only the FocusUI and Focus3D layers take touches: the page's
/// focusTouches are moved onto them and put back when the page finishes. Each infor is a text, read
/// through Lang.W, that follows its obj on screen.
/// </summary>
public class HelpManager : MonoBehaviour
{
	public delegate void CBOnPage();
	
	[System.Serializable]
	public class Infor
	{
		/// <summary>
		/// What the text points at; without one the text stays where the prefab puts it.
		/// </summary>
		public Transform obj;
		/// <summary>
		/// The text's key in the Lang table.
		/// </summary>
		public string key;
	}
	
	[System.Serializable]
	public class Page
	{
		public string name;
		public Infor[] infors;
		public TouchObj[] focusTouches;
		/// <summary>
		/// The next button starts hidden; something the player does must show it or turn the page.
		/// </summary>
		public bool boolHideNextButton;
		public CBOnPage onPageLoad;
		public CBOnPage onFinishPage;
	}
	
	[System.Serializable]
	public class State
	{
		public string name;
		public Page[] pages;
		public CBOnPage onFinishAllPage;
		
		public Page GetPage(string name)
		{
			foreach(Page page in pages)
			{
				if(page.name == name)
					return page;
			}
			return null;
		}
	}
	
	public static HelpManager Instance{get;private set;}
	
	public Button3D nextButton;
	public GameObject inforPrefab;
	public State[] states;
	
	State state;
	int pageIndex;
	bool boolStopTime;
	List<GameObject> inforTexts = new List<GameObject>();
	int[] oldLayers;
	
	void Awake()
	{
		Instance = this;
		nextButton.onClick = (noparam)=>{
			OnNext_Touch(0);
		};
		nextButton.Show(false);
		enabled = false;
	}
	
	public State GetState(string name)
	{
		foreach(State s in states)
		{
			if(s.name == name)
				return s;
		}
		return null;
	}
	
	/// <summary>
	/// Starts the named state at its first page; boolStopTime pauses the game until the state ends.
	/// </summary>
	public void Show(string name, bool boolStopTime)
	{
		state = GetState(name);
		pageIndex = 0;
		this.boolStopTime = boolStopTime;
		enabled = true;
		if(boolStopTime)
			TimeManager.Instance.Stop(true);
		ShowPage();
	}
	
	void ShowPage()
	{
		Page page = state.pages[pageIndex];
		InputManager.SetFilterLevel(InputManager.FilterLevel.Focus, true);
		nextButton.Show(!page.boolHideNextButton);
		if(page.onPageLoad != null)
			page.onPageLoad();
		
		// Touches seen by the UI camera go to FocusUI, the others to Focus3D.
		oldLayers = new int[page.focusTouches.Length];
		for(int i = 0; i < page.focusTouches.Length; i++)
		{
			if(!page.focusTouches[i])
				continue;
			GameObject go = page.focusTouches[i].gameObject;
			oldLayers[i] = go.layer;
			go.layer = LayerMask.NameToLayer(IsUILayer(go.layer) ? "FocusUI" : "Focus3D");
		}
		
		foreach(Infor infor in page.infors)
		{
			GameObject go = (GameObject)Instantiate(inforPrefab);
			go.transform.parent = transform;
			go.GetComponent<TextMesh>().text = Lang.W(infor.key);
			inforTexts.Add(go);
		}
	}
	
	void HidePage()
	{
		Page page = state.pages[pageIndex];
		for(int i = 0; i < page.focusTouches.Length; i++)
		{
			if(page.focusTouches[i])
				page.focusTouches[i].gameObject.layer = oldLayers[i];
		}
		foreach(GameObject go in inforTexts)
			Destroy(go);
		inforTexts.Clear();
	}
	
	/// <summary>
	/// Turns to the next page. After the last page the manager is disabled before onFinishAllPage,
	/// so that callback may show the next state.
	/// </summary>
	public void OnNext_Touch(int index)
	{
		Page page = state.pages[pageIndex];
		HidePage();
		if(page.onFinishPage != null)
			page.onFinishPage();
		
		pageIndex++;
		if(pageIndex < state.pages.Length)
		{
			ShowPage();
			return;
		}
		State finished = state;
		state = null;
		enabled = false;
		if(finished.onFinishAllPage != null)
			finished.onFinishAllPage();
	}
	
	/// <summary>
	/// Disabling ends the tutorial where it is: the page goes, touches are free and time runs again.
	/// </summary>
	void OnDisable()
	{
		if(state != null)
		{
			HidePage();
			state = null;
		}
		// The button may already be gone when a scene change disables the manager.
		if(nextButton)
			nextButton.Show(false);
		InputManager.SetFilterLevel(InputManager.FilterLevel.None, true);
		if(boolStopTime)
			TimeManager.Instance.Stop(false);
		boolStopTime = false;
	}
	
	/// <summary>
	/// Keeps each text over its obj: the obj's screen point, seen by the camera that draws its layer,
	/// placed just in front of the focus camera.
	/// </summary>
	void Update()
	{
		if(state == null)
			return;
		Page page = state.pages[pageIndex];
		for(int i = 0; i < inforTexts.Count; i++)
		{
			Transform obj = page.infors[i].obj;
			if(!obj)
				continue;
			Camera cam = IsUILayer(obj.gameObject.layer) ? CommonPrefabs.Instance.cameraUI : CommonPrefabs.Instance.cameraMain;
			Vector3 p = cam.WorldToScreenPoint(obj.position);
			p.z = CommonPrefabs.Instance.cameraFocusUI.near + 1;
			inforTexts[i].transform.position = CommonPrefabs.Instance.cameraFocusUI.ScreenToWorldPoint(p);
		}
	}
	
	static bool IsUILayer(int layer)
	{
		return layer == LayerMask.NameToLayer("3DUI") || layer == LayerMask.NameToLayer("UI") || layer == LayerMask.NameToLayer("Popup") || layer == LayerMask.NameToLayer("FocusUI");
	}
}
