/*
 * A ShoulderObj leaving this trigger makes its body's RobotMember die through OnDie(true).
 */
using UnityEngine; using System.Collections; public class DeadZone : MonoBehaviour {

	void OnTriggerExit(Collider other)

	{

		ShoulderObj so = other.GetComponent<ShoulderObj>();

		if (so)

		{ so.FindBody().GetComponent<RobotMember>().OnDie(true);

		}

	}

}
