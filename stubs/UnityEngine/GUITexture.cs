// Stand-in for the engine's GUITexture: keeps texture and colour, and hit-tests its screen rectangle.
namespace UnityEngine
{
	public sealed class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// As the engine places it: the position is a viewport point, the scale a fraction of the screen
		// centred on it, and pixelInset is added in pixels.
		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			var r = new Rect(p.x * w - s.x * w * 0.5f + pixelInset.x, p.y * h - s.y * h * 0.5f + pixelInset.y,
				s.x * w + pixelInset.width, s.y * h + pixelInset.height);
			return r.Contains(screenPosition);
		}
	}
}
