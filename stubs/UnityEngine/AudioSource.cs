// Stand-in for the engine's AudioSource: plays nothing, only remembers the clip it was last asked to play.
using System;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		[NonSerialized] internal AudioClip lastPlayed;

		public void Play() { lastPlayed = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { lastPlayed = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}
}
