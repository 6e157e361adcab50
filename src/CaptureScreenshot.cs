using System.Collections;
using UnityEngine;

/// <summary>
/// Captures the game view and skins into textures for sharing. Each capture destroys its previous
/// texture before making a new one.
/// </summary>
public class CaptureScreenshot : MonoBehaviour
{
	public static CaptureScreenshot instance;

	[SerializeField]
	private Camera CaptureCamera;
	[SerializeField]
	private RenderTexture m_CapturedTexture;
	public ScreenshotCanvas ScreenshotCanvas;
	public int PaddingX;
	public int PaddingY;
	public SkinshotCanvas SkinshotCanvas;
	public Texture2D Logo;

    public Texture2D ScreenshotWithLogoTexture { get { return m_ScreenshotWithLogoTexture; } }
    public Texture2D ScreenshotTexture { get { return m_ScreenshotTexture; } }
    public Texture2D SkinshotTexture { get { return m_SkinshotTexture; } }
    public Texture2D ScreenshotWithScoreboardTexture { get { return m_ScreenshotWithScoreboardTexture; } }

    private Texture2D m_ScreenshotWithLogoTexture;
    private Texture2D m_ScreenshotTexture;
    private Texture2D m_SkinshotTexture;
    private Texture2D m_ScreenshotWithScoreboardTexture;

    private Color[][] iconPixels;

	/// <summary>
	/// PaddingX and PaddingY are given in canvas units and scaled here to pixels once. PaddingY is
	/// then moved down by one fifth of the screen height and used as the logo's y offset. The logo's
	/// pixels are read into iconPixels once.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			// The duplicate is destroyed, but the rest of Awake still runs for it.
			Destroy(gameObject);
		}

		float tempScale = ScreenshotCanvas.Canvas.scaleFactor;
		PaddingX = (int)(PaddingX * tempScale);
		PaddingY = (int)(PaddingY * tempScale);
		PaddingY -= (Screen.height / 5);

		iconPixels = new Color[Logo.width][];
		for (int x = 0; x < Logo.width; x++)
		{
			iconPixels[x] = new Color[Logo.height];
			for (int y = 0; y < Logo.height; y++)
			{
				iconPixels[x][y] = Logo.GetPixel(x, y);
			}
		}
	}

	public void TakeScreenshotWithLogo()
	{
		StartCoroutine(TakeScreenshotWithLogoCoroutine());
	}

	public IEnumerator TakeScreenshotWithLogoCoroutine()
	{
		if (m_ScreenshotWithLogoTexture != null)
		{
			Destroy(m_ScreenshotWithLogoTexture);
		}

		// ReadPixels reads the back buffer, which holds the finished frame only after end of
		// frame.
		yield return new WaitForEndOfFrame();

		// Crops a centered 4:5 strip from full height, or from full width where the screen is
		// narrower. Example: a 1080x1920 screen gives 1080x1350, read from 285 up.
		int height = Mathf.Min(Screen.height, Screen.width / 4 * 5);
		int width = (height / 5) * 4;
		int gap = (Screen.width - width) / 2;

		m_ScreenshotWithLogoTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
		m_ScreenshotWithLogoTexture.ReadPixels(new Rect(gap, (Screen.height - height) / 2, width, height), 0, 0);


		int i = 0;
		int j = 0;

		// iconPixels is indexed [x][y], so its length is the logo width used to center it.
		int iconGap = (width - iconPixels.Length) / 2;
		for (i = 0; i < iconPixels.Length; i++)
		{
			for (j = 0; j < iconPixels[i].Length; j++)
			{
				// Alpha-blends each logo pixel over the captured pixel.
				m_ScreenshotWithLogoTexture.SetPixel(iconGap + i, PaddingY + j, Color.Lerp(
					m_ScreenshotWithLogoTexture.GetPixel(iconGap + i, PaddingY + j),
					iconPixels[i][j],
					iconPixels[i][j].a / 1.0f));
			}
		}

		m_ScreenshotWithLogoTexture.Apply();
	}

	public void TakeScreenshot()
	{
		StartCoroutine(TakeScreenshotCoroutine());
	}

	public IEnumerator TakeScreenshotCoroutine()
	{
		if (m_ScreenshotTexture != null)
		{
			Destroy(m_ScreenshotTexture);
		}

		yield return new WaitForEndOfFrame();

		// The shorter side of the screen, centered. Integer division rounds it down to a multiple
		// of 5, giving a square: 1921 gives 1920.
		int height = Mathf.Min(Screen.height, Screen.width);
		int width = (height / 5 * 5);
		int gap = (Screen.width - width) / 2;

		m_ScreenshotTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
		m_ScreenshotTexture.ReadPixels(new Rect(gap, (Screen.height - height) / 2, width, height), 0, 0);
		m_ScreenshotTexture.Apply();

		// The raw capture is shown on the canvas and rendered again by CaptureCamera into
		// m_CapturedTexture. The first texture is then destroyed and replaced.
		ScreenshotCanvas.SetTexture(m_ScreenshotTexture);

		ScreenshotCanvas.gameObject.SetActive(true);
		CaptureCamera.gameObject.SetActive(true);

		yield return new WaitForEndOfFrame();
		CaptureCamera.Render();

		// ReadPixels reads from RenderTexture.active, so it must point at the capture target first
		// and be cleared afterwards.
		RenderTexture.active = m_CapturedTexture;
		Destroy(m_ScreenshotTexture);
		m_ScreenshotTexture = new Texture2D(m_CapturedTexture.width, m_CapturedTexture.height, TextureFormat.RGB24, false);
		m_ScreenshotTexture.ReadPixels(new Rect(0, 0, m_CapturedTexture.width, m_CapturedTexture.height), 0, 0);
		m_ScreenshotTexture.Apply();
		RenderTexture.active = null;

		CaptureCamera.gameObject.SetActive(false);
		ScreenshotCanvas.gameObject.SetActive(false);

		m_ScreenshotTexture.name = "Screenshot";
	}

	public void TakeSkinShoot(int skinIndex, System.Action onComplete)
	{
		StartCoroutine(TakeSkinShootCoroutine(skinIndex, onComplete));
	}


	public IEnumerator TakeSkinShootCoroutine(int skinIndex, System.Action onComplete)
	{
		if (m_SkinshotTexture != null)
		{
			Destroy(m_SkinshotTexture);
		}

		SkinshotCanvas.SetSkin(skinIndex);

		SkinshotCanvas.gameObject.SetActive(true);
		CaptureCamera.gameObject.SetActive(true);

		yield return new WaitForEndOfFrame();
		CaptureCamera.Render();

		RenderTexture.active = m_CapturedTexture;
		m_SkinshotTexture = new Texture2D(m_CapturedTexture.width, m_CapturedTexture.height, TextureFormat.RGB24, false);
		m_SkinshotTexture.ReadPixels(new Rect(0, 0, m_CapturedTexture.width, m_CapturedTexture.height), 0, 0);
		m_SkinshotTexture.Apply();
		RenderTexture.active = null;

		CaptureCamera.gameObject.SetActive(false);
		SkinshotCanvas.gameObject.SetActive(false);

		// skinIndex has to be valid for the skin store as well as for SkinshotCanvas.SetSkin.
		m_SkinshotTexture.name = SkinStoreManager.Instance.SkinStore.skins[skinIndex].name;

		if (onComplete != null)
		{
			onComplete();
		}
	}

	public void TakeScreeshotWithScoreboard(int rank, int kill, int surviveTime, System.Action onComplete = null)
	{
		StartCoroutine(TakeScreeshotWithScoreboardCoroutine(rank, kill, surviveTime, onComplete));
	}

	public IEnumerator TakeScreeshotWithScoreboardCoroutine(int rank, int kill, int surviveTime, System.Action onComplete)
	{
		if (m_ScreenshotWithScoreboardTexture != null)
		{
			Destroy(m_ScreenshotWithScoreboardTexture);
		}

		ScreenshotCanvas.gameObject.SetActive(true);
		CaptureCamera.gameObject.SetActive(true);

		yield return new WaitForEndOfFrame();
		CaptureCamera.Render();

		RenderTexture.active = m_CapturedTexture;
		m_ScreenshotWithScoreboardTexture = new Texture2D(m_CapturedTexture.width, m_CapturedTexture.height, TextureFormat.RGB24, false);
		m_ScreenshotWithScoreboardTexture.ReadPixels(new Rect(0, 0, m_CapturedTexture.width, m_CapturedTexture.height), 0, 0);
		m_ScreenshotWithScoreboardTexture.Apply();
		RenderTexture.active = null;

		CaptureCamera.gameObject.SetActive(false);
		ScreenshotCanvas.gameObject.SetActive(false);

		m_ScreenshotWithScoreboardTexture.name = "ScreenshotWithScoreboard";

		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Copies pixels but never calls Apply, so the copy is not uploaded to the GPU until the caller
	/// does.
	/// </summary>
	public static Texture2D DublicateTexture(Texture2D src)
	{
		var texture = new Texture2D(src.width, src.height, TextureFormat.ARGB32, true);
		texture.SetPixels32(src.GetPixels32());
		return texture;
	}

	/// <summary>
	/// GPUScale leaves the scaled image in the active render target, and ReadPixels here reads from
	/// it. The render target is then released and no longer active.
	/// </summary>
	public static Texture2D ScaledTexture(Texture2D src, int width, int height,
  FilterMode mode = FilterMode.Trilinear)
	{
		Rect texR = new Rect(0, 0, width, height);
		GPUScale(src, width, height, mode);

		Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, true);
		result.Resize(width, height);
		result.ReadPixels(texR, 0, 0, true);
		Destroy(RenderTexture.active);
		RenderTexture.active = null;
		return result;
	}

	static void GPUScale(Texture2D src, int width, int height, FilterMode fmode)
	{
		src.filterMode = fmode;
		src.Apply(true);
		RenderTexture rtt = new RenderTexture(width, height, 32);
		Graphics.SetRenderTarget(rtt);
		// Pixel matrix of 0..1 with the y axis flipped, so the rect (0,0,1,1) fills the whole
		// target.
		GL.LoadPixelMatrix(0, 1, 1, 0);
		GL.Clear(true, true, new Color(0, 0, 0, 0));
		Graphics.DrawTexture(new Rect(0, 0, 1, 1), src);
	}
}
