// Stand-in for the engine's AnimationState: one clip's playback in an Animation (time, speed, wrap mode).
namespace UnityEngine
{
	public sealed class AnimationState
	{
		public string name;
		public float time, speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		internal bool fresh;    // just started: events at the start time fire on the first step
		int dir = 1;            // PingPong's direction

		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }

		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }

		internal void Stop() { enabled = false; time = 0; dir = 1; }

		// Advances by dt, firing the events crossed; at an end Once stops and rewinds, Loop wraps,
		// PingPong turns back, ClampForever stays at the end and keeps playing.
		internal void Step(Animation anim, float dt)
		{
			WrapMode wm = wrapMode != WrapMode.Default ? wrapMode : anim.wrapMode;
			float len = length, d = speed * dir, t = time + dt * d;
			bool incl = fresh;
			fresh = false;
			while (true)
			{
				bool over = d > 0 && t >= len, under = d < 0 && t <= 0;
				float to = over ? len : under ? 0 : t;
				Fire(anim, to, incl);
				if (!enabled) return;
				time = to;
				if (!over && !under) return;
				if (wm == WrapMode.Loop && len > 0) { time = len - to; t += over ? -len : len; incl = true; }
				else if (wm == WrapMode.PingPong && len > 0) { t = 2 * to - t; dir = -dir; d = -d; incl = false; }
				else if (wm == WrapMode.ClampForever) return;
				else { Stop(); return; }
			}
		}

		// Sends the events between time and `to` (time itself only when incl), in playing order.
		void Fire(Animation anim, float to, bool incl)
		{
			AnimationEvent[] evs = clip.events;
			bool fwd = to >= time;
			for (int k = 0; k < evs.Length; k++)
			{
				AnimationEvent e = evs[fwd ? k : evs.Length - 1 - k];
				bool inside = fwd ? (e.time > time || incl && e.time == time) && e.time <= to
					: (e.time < time || incl && e.time == time) && e.time >= to;
				if (!inside) continue;
				anim.gameObject.SendMessage(e.functionName, e.Parameter, SendMessageOptions.DontRequireReceiver);
				if (!enabled) return;
			}
		}
	}
}
