/*
 * Keeps a queue of added body pieces and deactivates the oldest once too many are held; with
 * maxNum 1, adding a third piece deactivates the first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
//管理游戏中body碎片的释放,属于性能优化的选择实现
public class BodyPieceManager : MonoBehaviour {
    public static BodyPieceManager Instance { get; private set; }
	private static BodyPieceManager instance;
	
	private int maxNum = 1;
	private Queue<GameObject> objs = new Queue<GameObject>();
	
	void Start () {
		Instance = this;

	}
	
	public void AddPiece(GameObject obj)
	{
		if(objs.Count > maxNum)
		{
			GameObject gobj = objs.Dequeue();
			if(gobj)
			{
				gobj.SetActiveRecursively(false);
			}
		}
		objs.Enqueue(obj);
	}
}
