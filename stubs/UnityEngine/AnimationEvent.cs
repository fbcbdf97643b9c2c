// Stand-in for the engine's AnimationEvent: a function called by name at a time of its clip.
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;

		// The parameter that was set, if any, for SendMessage.
		internal object Parameter
		{
			get
			{
				if (objectReferenceParameter) return objectReferenceParameter;
				if (!string.IsNullOrEmpty(stringParameter)) return stringParameter;
				if (intParameter != 0) return intParameter;
				if (floatParameter != 0) return floatParameter;
				return null;
			}
		}
	}
}
