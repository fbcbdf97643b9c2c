using UnityEngine;
using System.Collections;

// A scene item a melee part can smash: it gives way to a pooled copy of its pieces.
public class BreakableItem : GameObj
{
	public GameObject piecePrefab;

	// Belongs to no robot, so none of GameObj's robot setup applies.
	public override void Start()
	{
		if (boolStart)
			return;
		boolStart = true;
		PiecePool.Instance.AddPrefab(piecePrefab);
	}

	public void Hit()
	{
		PiecePool.Instance.NewPrefab(piecePrefab, trans.position, trans.rotation);
		Instantiate(CommonPrefabs.Instance.stoneBreakSound, trans.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
