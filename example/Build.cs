// Helpers the host's scene builders use: objects, placeholder boxes, texts and clips with events.
using System;
using UnityEngine;

public static class Build
{
	/// <summary>
	/// Holds the one box mesh that every Box and SelectItem shares once built.
	/// </summary>
	static Mesh box;

	// A blank unit box, the placeholder for every mesh of the game.
	public static Mesh BoxMesh()
	{
		// Later calls return the same instance, so a change to this mesh shows on every box that
		// uses it.
		if (box != null) return box;
		box = new Mesh { name = "box" };
		var v = new Vector3[24]; var n = new Vector3[24]; var uv = new Vector2[24]; var tan = new Vector4[24]; var tri = new int[36];
		Vector3[] axes = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
		for (int f = 0; f < 6; f++)
		{
			// Rotating the normal's components gives a perpendicular axis a, and the cross product
			// gives b. For right (1,0,0), a is (0,0,1) and b is (0,-1,0).
			Vector3 normal = axes[f], a = new Vector3(normal.y, normal.z, normal.x), b = Vector3.Cross(normal, a);
			for (int i = 0; i < 4; i++)
			{
				// i = 0..3 yields (s, t) = (-,-), (+,-), (+,+), (-,+), which goes round the face's
				// four corners.
				float s = i == 0 || i == 3 ? -0.5f : 0.5f, t = i < 2 ? -0.5f : 0.5f;
				v[f * 4 + i] = normal * 0.5f + a * s + b * t;
				n[f * 4 + i] = normal;
				tan[f * 4 + i] = new Vector4(a.x, a.y, a.z, 1);
				uv[f * 4 + i] = new Vector2(s + 0.5f, t + 0.5f);
			}
			// Two triangles split each quad along the diagonal from corner 0 to corner 2.
			int[] order = { 0, 2, 1, 0, 3, 2 };
			for (int i = 0; i < 6; i++) tri[f * 6 + i] = f * 4 + order[i];
		}
		box.vertices = v; box.normals = n; box.uv = uv; box.tangents = tan; box.triangles = tri;
		box.RecalculateBounds();
		return box;
	}

	public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3), string layer = null)
	{
		var go = new GameObject(name);
		// With a parent, pos is local; without one, it is a world position.
		if (parent != null) { go.transform.parent = parent; go.transform.localPosition = pos; }
		else go.transform.position = pos;
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		else if (parent != null) go.layer = parent.gameObject.layer;
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	// A visible, clickable placeholder box: mesh, renderer and box collider.
	public static GameObject Box(string name, Transform parent = null, Vector3 pos = default(Vector3), Vector3? size = null, string layer = null)
	{
		GameObject go = Obj(name, parent, pos, layer);
		// The size is applied as scale on the shared unit mesh.
		go.transform.localScale = size ?? Vector3.one;
		Add<MeshFilter>(go).sharedMesh = BoxMesh();
		// Each box gets its own material instance, so colouring one box leaves the others alone.
		Add<MeshRenderer>(go).sharedMaterial = new Material(Shader.Find("Diffuse"));
		Add<BoxCollider>(go);
		return go;
	}

	public static TextMesh Text(string name, Transform parent, Vector3 pos = default(Vector3), string text = "")
	{
		return Add<TextMesh>(Obj(name, parent, pos), t => t.text = text);
	}

	// A placeholder clip of the given length whose events call the named methods at their times.
	public static AnimationClip Clip(string name, float length, params object[] timesAndMethods)
	{
		var clip = new AnimationClip { name = name, length = length };
		// Arguments are read as (time, method) pairs, and a trailing unpaired value is skipped.
		// Convert.ToSingle accepts ints such as 1 as well as floats.
		for (int i = 0; i + 1 < timesAndMethods.Length; i += 2)
			clip.AddEvent(new AnimationEvent { time = Convert.ToSingle(timesAndMethods[i]), functionName = (string)timesAndMethods[i + 1] });
		return clip;
	}

	public static Animation Anim(GameObject go, params AnimationClip[] clips)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (AnimationClip c in clips) anim.AddClip(c, c.name);
		// The first clip becomes the default only if the Animation had none.
		if (clips.Length > 0 && anim.clip == null) anim.clip = clips[0];
		return anim;
	}

	/// <summary>
	/// A straight curve from (0,0) to (1,1), with both tangents 1.
	/// </summary>
	public static AnimationCurve Linear() { return new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)); }
}
