// Stand-in for the engine's AnimationCurve: keys in time order, evaluated as the engine does (cubic Hermite
// between keys with their tangents, clamped outside the keys).
using System;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public sealed class AnimationCurve
	{
		Keyframe[] sortedKeys = new Keyframe[0];

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() { }

		public Keyframe[] keys { get { return (Keyframe[])sortedKeys.Clone(); } set { sortedKeys = (value ?? new Keyframe[0]).OrderBy(x => x.time).ToArray(); } }
		public int length { get { return sortedKeys.Length; } }

		public float Evaluate(float time)
		{
			if (sortedKeys.Length == 0) return 0f;
			if (time <= sortedKeys[0].time) return sortedKeys[0].value;
			if (time >= sortedKeys[sortedKeys.Length - 1].time) return sortedKeys[sortedKeys.Length - 1].value;
			int i = 1;
			while (sortedKeys[i].time < time) i++;
			Keyframe a = sortedKeys[i - 1], b = sortedKeys[i];
			float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
				+ (s3 - s2) * b.inTangent * dt + (-2 * s3 + 3 * s2) * b.value;
		}
	}
}
