// The host: does the engine's part for the game's scripts. It registers the layers and the scenes
// (built in code), loads preScene, runs frames and turns input lines into pointer and key input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Host
{
	public static readonly string[] layers = { "3DUI", "UI", "Popup", "FocusUI", "Focus3D", "BodyObj", "MeleeObj", "Shoulder", "Bullet", "FlyArea" };
	static readonly string[] uiLayers = { "3DUI", "UI", "Popup", "FocusUI" };

	// A fresh start: the engine, the game's static state and the save folder given, then preScene.
	public static void Start(string saveDir, string firstLevel = "preScene")
	{
		EngineHost.Reset();
		ResetGameStatics();
		Application.persistentDataPath = Path.GetFullPath(saveDir);
		Directory.CreateDirectory(Application.persistentDataPath);
		for (int i = 0; i < layers.Length; i++) EngineHost.RegisterLayer(8 + i, layers[i]);
		EngineHost.RegisterScene("preScene", Scenes.PreScene);
		EngineHost.RegisterScene("Game 1", Scenes.Arena);
		EngineHost.RegisterScene("ManEditor", Scenes.Lab);
		EngineHost.LoadLevel(firstLevel);
	}

	// The engine starts every run with the scripts' static fields fresh; so does each Start here: they get
	// back the values their initializers gave on the first Start (arrays as fresh copies; .NET runs a type
	// initializer only once).
	static Dictionary<FieldInfo, object> initialStatics;
	static void ResetGameStatics()
	{
		if (initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(CrossScene).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
			{
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null);
			}
		}
		foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value is Array a ? a.Clone() : pair.Value);
	}

	// An object by path, inactive ones too ("/A/B" from a root).
	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go) return go;
		string[] parts = path.Trim('/').Split('/');
		foreach (GameObject root in EngineHost.Objects())
		{
			if (root.transform.parent != null || root.name != parts[0]) continue;
			Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
			if (t != null) return t.gameObject;
		}
		return null;
	}

	// Where an object shows on the screen: UI layers through the UI camera, the rest through the main one.
	public static Vector3 ScreenPoint(GameObject go)
	{
		GUITexture gui = go.GetComponent<GUITexture>();
		if (gui) return new Vector3(go.transform.position.x * Screen.width + gui.pixelInset.center.x, go.transform.position.y * Screen.height + gui.pixelInset.center.y, 0);
		Vector3 p = go.collider ? go.collider.bounds.center : go.transform.position;
		bool ui = uiLayers.Any(l => LayerMask.NameToLayer(l) == go.layer);
		Camera cam = ui ? UnityEngine.Object.FindObjectOfType<InputManager>().ui3DCamera : CommonPrefabs.Instance.cameraMain;
		return cam.WorldToScreenPoint(p);
	}

	public static void Frames(int n) { EngineHost.Step(n); }
	public static void Move(float x, float y) { EngineHost.MoveMouse(x, y); }
	public static void Press() { EngineHost.Press(KeyCode.Mouse0); Frames(1); }
	public static void Release() { EngineHost.Release(KeyCode.Mouse0); Frames(1); }

	public static void Tap(string path)
	{
		Vector3 p = ScreenPoint(Require(path));
		Move(p.x, p.y); Frames(1); Press(); Release();
	}

	// Presses on the object, moves the pointer by (dx, dy) over the given frames and lets go.
	public static void Drag(string path, float dx, float dy, int steps = 5, bool release = true)
	{
		Vector3 p = ScreenPoint(Require(path));
		Move(p.x, p.y); Frames(1); Press();
		for (int i = 1; i <= steps; i++) { Move(p.x + dx * i / steps, p.y + dy * i / steps); Frames(1); }
		if (release) Release();
	}

	public static void Key(KeyCode key, bool down) { if (down) EngineHost.Press(key); else EngineHost.Release(key); }

	public static string Show(string path)
	{
		GameObject go = Find(path);
		if (!go) return path + ": not found";
		string text = go.GetComponent<TextMesh>()?.text ?? go.GetComponent<GUIText>()?.text;
		return path + ": active=" + go.activeInHierarchy + (text != null ? " text=\"" + text + "\"" : "") + " position=" + go.transform.position + " rotation=" + go.transform.eulerAngles;
	}

	static GameObject Require(string path)
	{
		GameObject go = Find(path);
		if (!go) throw new ArgumentException("no object at " + path);
		return go;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static KeyCode K(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s, true); }

	// One input line: frames N | move X Y | scroll D | press | release | tap PATH | drag PATH DX DY [STEPS]
	// | hold PATH | keydown K | keyup K | key K | show PATH | level NAME. Returns what it prints.
	public static string Exec(string line)
	{
		string[] w = line.Trim().Split(' ');
		string path = w.Length > 1 ? line.Trim().Substring(w[0].Length + 1) : null;
		switch (w[0])
		{
			case "frames": Frames(int.Parse(w[1])); break;
			case "move": Move(F(w[1]), F(w[2])); Frames(1); break;
			case "scroll": EngineHost.Scroll(F(w[1])); Frames(1); break;
			case "press": Press(); break;
			case "release": Release(); break;
			case "tap": Tap(path); break;
			case "drag":
				// The numbers come last, so a path may hold spaces ("/Camera Container/Belt/Dai").
				int n = w.Length > 4 && float.TryParse(w[w.Length - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 3 : 2;
				Drag(string.Join(" ", w, 1, w.Length - 1 - n), F(w[w.Length - n]), F(w[w.Length - n + 1]), n == 3 ? int.Parse(w[w.Length - 1]) : 5);
				break;
			case "hold": Drag(path, 0, 0, 1, false); break;
			case "keydown": Key(K(w[1]), true); Frames(1); break;
			case "keyup": Key(K(w[1]), false); Frames(1); break;
			case "key": Key(K(w[1]), true); Frames(1); Key(K(w[1]), false); Frames(1); break;
			case "show": return Show(path);
			case "level": Application.LoadLevel(path); Frames(1); break;
			case "": break;
			default: return "unknown command: " + w[0];
		}
		return null;
	}
}
