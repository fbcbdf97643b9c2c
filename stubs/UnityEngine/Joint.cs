// Stand-in for the engine's Joint: keeps its settings; the stand-in physics has no joint solver.
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, axis = Vector3.right;
	}
}
