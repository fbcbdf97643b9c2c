/*
 * Base for robot movement: Awake caches the RobotMember, pitch is clamped to ±30, Start hands the
 * member to RobotUI when controlled outside ManEditor, and Push and FixedUpdate are empty hooks.
 */
using UnityEngine; using System.Collections; public class BodyMove : MonoBehaviour {

	public RobotMember member;

	float m_pitch;

	public bool boolControl;

	public bool boolCameraFollow;

	public float turnSpeed = 0.5f, footTurnSpeed = 0.1f;

	public float pitch { get {

			return m_pitch;

		}

		set { m_pitch = Mathf.Clamp(value, -30, 30);

		}

	}

	protected virtual void Awake()

	{

		member = GetComponent<RobotMember>();

	}

	protected virtual void Start()

	{

		if (boolControl && CrossScene.Instance.state != CrossScene.State.ManEditor)

			RobotUI.Instance.member = member;

	}

	public virtual void Push(Vector3 v) { }

	protected virtual void FixedUpdate() { }

}
