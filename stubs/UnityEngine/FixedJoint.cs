// Stand-in for the engine's FixedJoint: keeps its settings only.
namespace UnityEngine
{
	public class FixedJoint : Joint
	{
	}
}
