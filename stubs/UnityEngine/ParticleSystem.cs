// Stand-in for the engine's ParticleSystem: keeps its settings and play state; emits nothing.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
