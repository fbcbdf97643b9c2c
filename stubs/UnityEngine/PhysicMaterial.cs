// Stand-in for the engine's PhysicMaterial: an asset colliders refer to; it holds no friction data.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
	}
}
