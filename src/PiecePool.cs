using UnityEngine;
using System.Collections.Generic;

public class PiecePool {
	class PrefabInfor {
		public List<GameObject> list = new List<GameObject>();
		public int index = 0;
		public List<Vector3> poss = new List<Vector3>();
		public List<Quaternion> quats = new List<Quaternion>();
	}
	
	static PiecePool instance;
	
	public static PiecePool Instance {
		get {
			if (instance == null)
			{
				instance = new PiecePool();
			}
			
			return instance;
		}
	}
	
	public static void Clear() {
		Instance.prefabPool.Clear();
	}
	
	private Dictionary<string, PrefabInfor> prefabPool = new Dictionary<string, PrefabInfor>();

	private int prefabCapacity = 5;
	
	public void AddPrefab(GameObject piecePrefab) {
		if (prefabPool.ContainsKey(piecePrefab.name) == false) {
			prefabPool.Add(piecePrefab.name, new PrefabInfor());
			
			Transform piece = piecePrefab.transform;
			for (int j = 0; j < piece.childCount; j++) {
				// Stored per child index; copies are reset by matching child order.
				prefabPool[piecePrefab.name].poss.Add(piece.GetChild(j).localPosition);
				prefabPool[piecePrefab.name].quats.Add(piece.GetChild(j).localRotation);
			}
		}
		
		// Each call adds at most one copy, up to five per name.
		if (prefabPool[piecePrefab.name].list.Count < prefabCapacity)
		{
			GameObject go = GameObject.Instantiate(piecePrefab, new Vector3(10000, 10000, 10000), Quaternion.identity) as GameObject;
			go.active = false;
			prefabPool[piecePrefab.name].list.Add(go);
		}
	}
	
	public GameObject NewPrefab(GameObject piecePrefab, Vector3 pos, Quaternion q) {
		Debug.Log("NewPrefab");
		// Index advances before use, so with five copies calls return 1, 2, 3, 4, 0, reusing
		// copies in turn. AddPrefab must have run for this name first, or the lookup or modulo
		// throws.
		prefabPool[piecePrefab.name].index = (prefabPool[piecePrefab.name].index + 1) % prefabPool[piecePrefab.name].list.Count;
		int index = prefabPool[piecePrefab.name].index;
		
		GameObject go = prefabPool[piecePrefab.name].list[index];
		
		go.active = true;
		
		Transform folder = go.transform;
		
		for (int i = 0; i < folder.childCount; i++) {
			Transform child = folder.GetChild(i);
			child.gameObject.active = true;
			
			child.localPosition = prefabPool[piecePrefab.name].poss[i];
			child.localRotation = prefabPool[piecePrefab.name].quats[i];

			// Every child needs a rigidbody.
			if (child.rigidbody.isKinematic == false)
				child.rigidbody.velocity = Vector3.zero;
		}

		folder.position = pos;
		folder.rotation = q;
		
		return go;
	}
}
