/*
 * Builds a quarter-resolution bloom on the camera image. Start finds the "Hidden/Custom Bloom"
 * shader, creates the material and fills a color-curve texture. Each frame, pass 1 extracts into a
 * small render texture, and passes 2 and 3 blur it by ping-ponging between two temporaries. Pass
 * 0, or pass 4 with color correction, then blends it over the source.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic;
[ExecuteInEditMode, AddComponentMenu("Image Effects/Custom Bloom")]
public class BloomEffect : MonoBehaviour {

	public float intensity = 0.35f;


	public int blurIterX = 2;


	public int blurIterY = 2;


	public float blurStep = 1.0f;

	public bool boolColorCorrection;


	private RenderTextureFormat rtFormat = RenderTextureFormat.Default;

	public Shader shader;

	public Shader depthShader;

	public Camera transparentCamera;

	public bool boolBloomVisible;

	public List<Material> glassMats;

	private Material apply;


	public AnimationCurve redChannel;

	public AnimationCurve greenChannel;

	public AnimationCurve blueChannel;

	private Texture2D _rgbChannelTex;

	public bool updateTextures = true;

	public int curveResolution = 256;

	private bool firstTime = true;

	// Use this for initialization
	void Start()
	{
		FindShaders();
		CreateMaterials();
		UpdateParameters();
	}

	private void FindShaders()
	{
		if (!shader)
			shader = Shader.Find("Hidden/Custom Bloom");
	}

	private void CreateMaterials()
	{
		if (!apply)
		{
			apply = new Material(shader);
			apply.hideFlags = HideFlags.DontSave;
		}

		if (!_rgbChannelTex)
		{
			// curveResolution texels wide and 4 rows high; UpdateParameters writes rows 0–2 for
			// red, green and blue, so the flag is raised to refill a new texture.
			_rgbChannelTex = new Texture2D(curveResolution, 4, TextureFormat.ARGB32, false);
			_rgbChannelTex.hideFlags = HideFlags.HideAndDontSave;
			updateTextures = true;
		}
		_rgbChannelTex.wrapMode = TextureWrapMode.Clamp;

	}

	private bool Supported()
	{
		return SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures && shader.isSupported;
	}

	private bool CheckSupport()
	{
		if (!Supported())
		{
			enabled = false;
			return false;
		}
		rtFormat = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565) ? RenderTextureFormat.RGB565 : RenderTextureFormat.Default;
		return true;
	}

	void OnDisable()
	{
		if (apply)
		{
			DestroyImmediate(apply);
			apply = null;
		}
	}

	void OnDestroy()
	{
		if (_rgbChannelTex) DestroyImmediate(_rgbChannelTex);
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// OnDisable destroyed the material; Start does not run again when the effect is enabled anew.
		if (!apply) CreateMaterials();
		// Integer quarter size, e.g. 1024×768 gives 256×192; both temporaries are released at the
		// end of the frame.
		RenderTexture a = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0, rtFormat);
		RenderTexture b = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0, rtFormat);
		// The source format is checked on the first frame only; a non-ARGB32 source disables the
		// effect after releasing both temporaries.
		if (firstTime)
		{
			firstTime = false;
			if (source.format != RenderTextureFormat.ARGB32)
			{
				Debug.Log("format=" + source.format);
				enabled = false;
				RenderTexture.ReleaseTemporary(a);
				RenderTexture.ReleaseTemporary(b);
				return;
			}
		}

		if (boolColorCorrection)
		{
			if (_rgbChannelTex)
			{
				_rgbChannelTex.anisoLevel = 0;
			}
			apply.SetTexture("_RgbTex", _rgbChannelTex);
		}


		Graphics.Blit(source, a, apply, 1);

		// blur

		apply.SetFloat("_Indensity", intensity);
		apply.SetFloat("_Step", blurStep);

		RenderTexture curA = a;
		RenderTexture curB = b;
		// Each pass writes curA into curB and then swaps them, so curA always holds the newest
		// result, e.g. with two iterations a→b, then b→a.
		for (int y = 0; y < blurIterY; ++y)
		{
			Graphics.Blit(curA, curB, apply, 2);
			RenderTexture temp = curA;
			curA = curB;
			curB = temp;
		}

		for (int x = 0; x < blurIterX; ++x)
		{
			Graphics.Blit(curA, curB, apply, 3);
			RenderTexture temp = curA;
			curA = curB;
			curB = temp;
		}

		// Glass materials get the unbloomed source frame as _BackSurface, only while a transparent
		// camera is set.
		if (transparentCamera)
		{
			foreach (Material glass in glassMats)
			{
				glass.SetTexture("_BackSurface", source);
			}
		}

		// Apply effects and blit to screen.... 


		if (boolBloomVisible)
			Graphics.Blit(curA, destination);
		else
		{
			apply.SetTexture("_Bloom", curA);
			// Pass 4 also applies the _RgbTex curves; pass 0 only adds the bloom.
			Graphics.Blit(source, destination, apply,  boolColorCorrection ? 4 : 0);
		}

		RenderTexture.ReleaseTemporary(a);
		RenderTexture.ReleaseTemporary(b);
	}

	private void UpdateParameters()
	{
		if (updateTextures && redChannel != null && greenChannel != null && blueChannel != null)
		{
			Vector3 sum = Vector3.zero;
			// delta is one texel's share of the 0–1 curve range; samples are taken every 1/256.
			// Samples are summed until a texel's share is covered, then averaged by inc/delta,
			// e.g. resolution 128 averages two samples per texel with factor 0.5.
			float delta = 1.0f / curveResolution;
			float inc = 1.0f / 256.0f;
			float acc = 0;
			int idx = 0;

			for (float index = 0.0f; index <= 1.0f; index += inc)
			{
				sum.x += Mathf.Clamp01(redChannel.Evaluate(index));
				sum.y += Mathf.Clamp01(greenChannel.Evaluate(index));
				sum.z += Mathf.Clamp01(blueChannel.Evaluate(index));

				acc += inc;
				if (acc >= delta)
				{
					sum *= (inc / delta);
					_rgbChannelTex.SetPixel(idx, 0, new Color(sum.x, sum.x, sum.x));
					_rgbChannelTex.SetPixel(idx, 1, new Color(sum.y, sum.y, sum.y));
					_rgbChannelTex.SetPixel(idx, 2, new Color(sum.z, sum.z, sum.z));
					sum = Vector3.zero;
					idx++;
					acc = 0;
				}
			}

			_rgbChannelTex.Apply();
			// The curves are baked only once until the flag is raised again.
			updateTextures = false;
		}
	}

}
