using UnityEngine;
using System.Collections;

/// <summary>
/// The robot's movement. The heading rotY is a yaw about up, so AngleAxis(rotY, up) * right points
/// ahead; the leg turns to it (LegRotator) and the shoulder takes the pitch.
/// </summary>
public class RobotMove : BodyMove
{
	public enum State
	{
		Idle,
		Walk,
		Attack
	}
	public State state;

	public Transform leg;
	public Rigidbody legRigid;
	public Transform aimRaySet;
	public float rotY;
	public float moveSpeed;
	public bool boolEnableMoveForce;
	public float aiCantAttackTime;

	AnimSet animSet;
	Rotator shoulder;
	Transform aim;
	float stunTime;
	float slowTime;
	float slowRate;
	float attackTime;
	float legHeight;

	protected override void Awake()
	{
		base.Awake();
		animSet = GetComponent<AnimSet>();
		leg = transform.Find("Leg");
		legRigid = leg.rigidbody;
		legHeight = leg.localPosition.y;
		// RobotAI sets its own value from CrossScene.boolAIEnableMoveForce.
		boolEnableMoveForce = CrossScene.Instance.boolEnableMoveForce;
		// Weapons aim along aimRaySet's up axis; until a Sight takes over, this follows heading and pitch.
		aim = new GameObject("Aim").transform;
		aim.parent = transform;
		aimRaySet = aim;
	}

	public void SetShoulder(Transform s)
	{
		shoulder = s.GetComponent<Rotator>();
	}

	public bool CanMove()
	{
		return !member.boolDie && Time.time >= stunTime;
	}

	public void Stun(float time)
	{
		// A new stun never shortens one already running; animations pause for as long.
		stunTime = Mathf.Max(stunTime, Time.time + time);
		animSet.Dizzy(stunTime - Time.time);
		// A stunned AI also waits as long again before its next attack, leaving room for a combo.
		aiCantAttackTime = stunTime + time;
	}

	// Cuts walking speed by rate (1 stops it) for time seconds.
	public void Slow(float rate, float time)
	{
		slowRate = rate;
		slowTime = Time.time + time;
	}

	public void SetAttacking(float time)
	{
		state = State.Attack;
		attackTime = Time.time + time;
	}

	public override void Push(Vector3 v)
	{
		legRigid.AddForce(v);
	}

	/// <summary>
	/// x slides to the robot's right, y walks ahead, both in -1..1 at moveSpeed. Walking plays the
	/// walk animation; with the move force on, the leg is also driven to the walking velocity, and
	/// back to its height over the ground it was born on, at moveSpeed at most.
	/// </summary>
	public void Walk(float x, float y)
	{
		if (state != State.Attack)
			state = x != 0 || y != 0 ? State.Walk : State.Idle;
		if (!CanMove())
			return;
		if (state == State.Walk && animSet.walkAnim != null && animSet.playingAnim == null)
			animSet.walkAnim.Play();
		if (!boolEnableMoveForce || legRigid.isKinematic)
			return;
		Vector3 dir = Quaternion.AngleAxis(rotY, Vector3.up) * (Vector3.right * y - Vector3.forward * x);
		float speed = moveSpeed * (Time.time < slowTime ? 1 - slowRate : 1);
		float rise = Mathf.Clamp((leg.localPosition.y - legHeight) / Time.fixedDeltaTime, -moveSpeed, moveSpeed);
		legRigid.AddForce(dir * speed - Vector3.up * rise - legRigid.velocity, ForceMode.VelocityChange);
	}

	// The leg of the nearest robot in the other team, or null.
	public Transform GetNearestEnemy()
	{
		Transform nearest = null;
		float minDistance = float.MaxValue;
		foreach (RobotMember enemy in RobotList.Instance.GetMembers(member.team == Team.Red ? Team.Blue : Team.Red))
		{
			if (!enemy.bodyMove.leg)
				continue;
			float sqrDistance = (enemy.bodyMove.leg.position - leg.position).sqrMagnitude;
			if (sqrDistance < minDistance)
			{
				nearest = enemy.bodyMove.leg;
				minDistance = sqrDistance;
			}
		}
		return nearest;
	}

	protected override void FixedUpdate()
	{
		if (state == State.Attack && Time.time > attackTime)
			state = State.Idle;
		// The shoulder joint eases toward the pitch at turnSpeed. Its x is the joint's axis (Rotator.Reset:
		// forward), the robot's side, and the joint turns by the inverse, so -pitch lifts the front.
		if (shoulder)
			shoulder.angle = new Vector3(Mathf.LerpAngle(shoulder.angle.x, -pitch, turnSpeed), 0, 0);
		aim.position = leg.position;
		aim.rotation = Quaternion.AngleAxis(rotY, Vector3.up) * Quaternion.AngleAxis(pitch - 90, Vector3.forward);
	}
}
