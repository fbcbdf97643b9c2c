// Stand-in for the engine's ConfigurableJoint and its drive and limit types: they keep their settings only.
namespace UnityEngine
{
	public class ConfigurableJoint : Joint
	{
		public Vector3 secondaryAxis = Vector3.up;
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularYMotion, angularZMotion;
		public SoftJointLimit angularYLimit, angularZLimit;
		public JointDrive xDrive, yDrive, zDrive, slerpDrive;
		public RotationDriveMode rotationDriveMode;
		public JointProjectionMode projectionMode;
		public Quaternion targetRotation = Quaternion.identity;
		public bool configuredInWorldSpace;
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
