// Stand-in for the engine's FixedJoint: holds its body's pose on the connected body (see Joint).
namespace UnityEngine
{
	public class FixedJoint : Joint
	{
	}
}
