// Stand-in for the engine's AnimationCurve: keys in time order, evaluated as the engine does (cubic Hermite
// between keys with their tangents, clamped outside the keys).
using System;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public sealed class AnimationCurve
	{
		Keyframe[] k = new Keyframe[0];

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() { }

		public Keyframe[] keys { get { return (Keyframe[])k.Clone(); } set { k = (value ?? new Keyframe[0]).OrderBy(x => x.time).ToArray(); } }
		public int length { get { return k.Length; } }

		public float Evaluate(float time)
		{
			if (k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 1;
			while (k[i].time < time) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
				+ (s3 - s2) * b.inTangent * dt + (-2 * s3 + 3 * s2) * b.value;
		}
	}
}
