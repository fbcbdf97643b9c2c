/*
 * Keeps a shared, lazily created pool of pre-made copies of piece prefabs, keyed by prefab name.
 * AddPrefab must be called for a name before NewPrefab: on the first call it records each child's
 * local pose and creates the entry, and each call adds at most one inactive copy. NewPrefab hands
 * out copies in rotation, restoring child poses before placing the root.
 */
using UnityEngine;
using System.Collections.Generic;

public class PiecePool {
	class PrefabInfor {
		public List<GameObject> list = new List<GameObject>();
		public int index = 0;
		public List<Vector3> positions = new List<Vector3>();
		public List<Quaternion> rotations = new List<Quaternion>();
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
	
	/// <summary>
	/// Drops every entry, so the next AddPrefab for a name records child poses again and starts an
	/// empty list.
	/// </summary>
	public static void Clear() {
		Instance.prefabPool.Clear();
	}
	
	private Dictionary<string, PrefabInfor> prefabPool = new Dictionary<string, PrefabInfor>();

	/// <summary>
	/// Caps the copies per name, because each AddPrefab call adds at most one.
	/// </summary>
	private int prefabCapacity = 5;
	
	public void AddPrefab(GameObject piecePrefab) {
		if (prefabPool.ContainsKey(piecePrefab.name) == false) {
			prefabPool.Add(piecePrefab.name, new PrefabInfor());
			
			Transform piece = piecePrefab.transform;
			// Poses are stored by child order, and NewPrefab restores them by the same index.
			for (int j = 0; j < piece.childCount; j++) {
				prefabPool[piecePrefab.name].positions.Add(piece.GetChild(j).localPosition);
				prefabPool[piecePrefab.name].rotations.Add(piece.GetChild(j).localRotation);
			}
		}
		
		if (prefabPool[piecePrefab.name].list.Count < prefabCapacity)
		{
			GameObject go = GameObject.Instantiate(piecePrefab, new Vector3(10000, 10000, 10000), Quaternion.identity) as GameObject;
			go.active = false;
			prefabPool[piecePrefab.name].list.Add(go);
		}
	}
	
	public GameObject NewPrefab(GameObject piecePrefab, Vector3 pos, Quaternion q) {
		Debug.Log("NewPrefab");
		// The index starts at 0, so the first call returns copy 1. With 5 copies, index 4 wraps to
		// 0, so copies still in use are handed out again.
		prefabPool[piecePrefab.name].index = (prefabPool[piecePrefab.name].index + 1) % prefabPool[piecePrefab.name].list.Count;
		int index = prefabPool[piecePrefab.name].index;
		
		GameObject go = prefabPool[piecePrefab.name].list[index];
		
		go.active = true;
		
		Transform root = go.transform;
		
		for (int i = 0; i < root.childCount; i++) {
			Transform child = root.GetChild(i);
			child.gameObject.active = true;
			
			child.localPosition = prefabPool[piecePrefab.name].positions[i];
			child.localRotation = prefabPool[piecePrefab.name].rotations[i];

			// Clears velocity so a reused piece does not keep motion from its earlier use.
			if (child.rigidbody.isKinematic == false)
				child.rigidbody.velocity = Vector3.zero;
		}

		root.position = pos;
		root.rotation = q;
		
		return go;
	}
}
