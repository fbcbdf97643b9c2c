/*
 * Spawns a weighted random pickup. Start sums the chooseRate weights, skipped in ManEditor.
 * GetRandom rolls within the sum and instantiates the first collection whose running total reaches
 * the roll.
 */
using UnityEngine; using System.Collections; public class CollectionSelect : MonoBehaviour {

	public Collection[] collections;


	float sumChooseRate;

	public static CollectionSelect Instance { get; private set; }

	// Use this for initialization

	void Start()

	{

		Instance = this;

		if (CrossScene.Instance.state == CrossScene.State.ManEditor) return;

		foreach (Collection coll in collections)

		{ sumChooseRate += coll.chooseRate;
		}

	}

	public Collection GetRandom(Vector3 pos, RobotMember member)

	{

		float remainChoose = Random.Range(0f, sumChooseRate);


		float tempSum = 0;

		foreach (Collection coll in collections)

		{ tempSum += coll.chooseRate;


			// E.g. weights 1 and 3 give a sum of 4; a roll of 2.5 passes 1 and stops at 4,
			// choosing the second.
			if (tempSum >= remainChoose)

			{ Collection obj = GameObject.Instantiate(coll, pos, Quaternion.identity) as Collection;

				obj.SetEnemy(member);

				// An uncollected pickup is removed after 30 s.
				GameObject.Destroy(obj.gameObject, 30);
				return obj; }

		}

		return null;

	}

}
