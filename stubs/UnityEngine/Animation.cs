// Stand-in for the engine's Animation: placeholder clips by name that advance with time and call their
// events; nothing moves. Play does not rewind a clip that is already playing, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		WrapMode wrap;
		AnimationClip[] clips = new AnimationClip[0];
		string[] names = new string[0];
		[NonSerialized] List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					for (int i = 0; i < clips.Length; i++) states.Add(new AnimationState(clips[i], names[i]));
				}
				return states;
			}
		}

		public WrapMode wrapMode
		{
			get { return wrap; }
			set { wrap = value; foreach (AnimationState s in States) s.wrapMode = value; }
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }
		public bool isPlaying { get { return States.Exists(s => s.enabled); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			List<AnimationState> st = States;
			var c = new List<AnimationClip>(clips);
			var n = new List<string>(names);
			int i = n.IndexOf(newName);
			if (i >= 0) { c.RemoveAt(i); n.RemoveAt(i); st.RemoveAll(s => s.name == newName); }
			c.Add(clip);
			n.Add(newName);
			clips = c.ToArray();
			names = n.ToArray();
			st.Add(new AnimationState(clip, newName));
		}

		public bool Play()
		{
			if (!clip) return false;
			if (!States.Exists(s => s.clip == clip)) AddClip(clip, clip.name);
			return Play(States.Find(s => s.clip == clip));
		}
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			return s != null && Play(s);
		}
		bool Play(AnimationState state)
		{
			// Every other state stops here whatever its layer, unlike Unity, whose default play
			// mode, StopSameLayer, stops only the states on the played state's layer.
			foreach (AnimationState s in States) if (s != state) s.Stop();
			if (!state.enabled) { state.enabled = true; state.fresh = true; }
			return true;
		}

		public void Stop() { foreach (AnimationState s in States) s.Stop(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }

		internal override void OnEngineUpdate()
		{
			if (!enabled) return;
			foreach (AnimationState s in States.FindAll(s => s.enabled))
				if (s.enabled) s.Step(this, Time.deltaTime);
		}
	}
}
