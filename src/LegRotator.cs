using UnityEngine;
using System.Collections;

/// <summary>
/// The leg's joint, which carries the robot: each physics step the leg turns toward the body's
/// heading (RobotMove.rotY) at footTurnSpeed, taken from whatever its joint holds it to (the lab's
/// anchor, or the world).
/// </summary>
public class LegRotator : Rotator
{
	void FixedUpdate()
	{
		if (!robotMember || !joint || rigidbody.isKinematic)
			return;
		RobotMove move = robotMember.bodyMove;
		if (!move.enabled)
			return;
		Quaternion baseRot = joint.connectedBody ? joint.connectedBody.transform.rotation : Quaternion.identity;
		transform.rotation = Quaternion.Slerp(transform.rotation, baseRot * Quaternion.AngleAxis(move.rotY, Vector3.up), move.footTurnSpeed);
	}
}
