// Stand-in for the engine's MonoBehaviour: coroutines, Invoke and the script messages (see EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, live;
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
		[NonSerialized] internal List<InvokeTimer> invokes = new List<InvokeTimer>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			coroutines.Add(c);
			c.Step(EngineHost.Phase.Update, true);
			return c;
		}
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return StartCoroutine((IEnumerator)EngineHost.Call(this, methodName, value, out _));
		}
		public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.routine == routine).ToList()) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

		public void Invoke(string methodName, float time) { invokes.Add(new InvokeTimer { method = methodName, next = Time.time + time, rate = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new InvokeTimer { method = methodName, next = Time.time + time, rate = repeatRate }); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

		public static void print(object message) { Debug.Log(message); }

		internal class InvokeTimer { public string method; public float next, rate; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int frame;
		object waitFor;
		float resumeAt;

		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		// Resumes the routine when what it waits for belongs to this phase; a nested routine is started here.
		internal void Step(EngineHost.Phase phase, bool first = false)
		{
			if (done) return;
			if (!first)
			{
				// A WaitForEndOfFrame falls through to the Update branch, so the routine resumes
				// at the next Update phase; the engine resumes it at the end of the same frame,
				// after rendering.
				if (waitFor is WaitForFixedUpdate) { if (phase != EngineHost.Phase.Fixed) return; }
				else if (phase != EngineHost.Phase.Update) return;
				else if (waitFor is WaitForSeconds && Time.time < resumeAt) return;
				else if (waitFor is Coroutine nested && !nested.done) return;
			}
			bool more;
			frame = Time.frameCount;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { Stop(); return; }
			waitFor = routine.Current;
			if (waitFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			else if (waitFor is IEnumerator inner) waitFor = owner.StartCoroutine(inner);
		}
	}
}
