// Stand-in for the engine's ConfigurableJoint and its drive and limit types: the slerp drive turns the body
// toward targetRotation (see Joint); the other settings are kept only.
namespace UnityEngine
{
	public class ConfigurableJoint : Joint
	{
		Vector3 secondaryAxisValue = Vector3.up;
		public Vector3 secondaryAxis { get { return secondaryAxisValue; } set { secondaryAxisValue = value; Link(); } }
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularYMotion, angularZMotion;
		public SoftJointLimit angularYLimit, angularZLimit;
		public JointDrive xDrive, yDrive, zDrive, slerpDrive;
		public RotationDriveMode rotationDriveMode;
		public JointProjectionMode projectionMode;
		public Quaternion targetRotation = Quaternion.identity;
		public bool configuredInWorldSpace;

		// The engine's default maximum angular velocity, in radians a second; the code sets no other.
		const float MaxTurn = 7;

		// The engine's convention: targetRotation is the inverse of the turn from the rest pose, in the
		// joint's frame (x along axis, y along secondaryAxis). The body turns toward it by at most MaxTurn
		// a second. A drive without spring leaves the body as it is.
		internal override Quaternion Drive(Quaternion now, float dt)
		{
			if (slerpDrive.mode == JointDriveMode.None || slerpDrive.positionSpring <= 0) return now;
			Vector3 z = Vector3.Cross(axis, secondaryAxis);
			Quaternion frame = Quaternion.LookRotation(z, Vector3.Cross(z, axis));
			Quaternion target = rest * frame * Quaternion.Inverse(targetRotation) * Quaternion.Inverse(frame);
			float angle = Quaternion.Angle(now, target), most = MaxTurn * Mathf.Rad2Deg * dt;
			return angle <= most ? target : Quaternion.Slerp(now, target, most / angle);
		}
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }
	public enum RotationDriveMode { XYAndZ, Slerp }
	public enum JointProjectionMode { None, PositionAndRotation }
	public enum JointDriveMode { None, Position, Velocity, PositionAndVelocity }

	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring, positionDamper, maximumForce;
	}

	public struct SoftJointLimit
	{
		public float limit, spring;
	}
}
