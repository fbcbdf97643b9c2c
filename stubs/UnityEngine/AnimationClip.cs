// Stand-in for the engine's AnimationClip: a placeholder with a length, a wrap mode and events, no curves.
using System.Linq;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public float length;    // read-only in the engine; the host gives placeholder clips their length
		public WrapMode wrapMode;
		internal AnimationEvent[] events = new AnimationEvent[0];    // kept in time order

		public void AddEvent(AnimationEvent evt) { events = events.Append(evt).OrderBy(e => e.time).ToArray(); }
	}
}
