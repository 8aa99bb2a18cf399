/*
 * Plays a sequence of splash images over the GUI, then loads nextScene. Update runs a small fade
 * state machine driven by isOnFadeOut, currentTimestamp and the fade delays, and it calls Iterate
 * whenever a fade-out ends. OnGUI draws the current image at currentAlpha or, once the index is
 * past the end, a "Loading..." label. Escape skips straight to nextScene, and any key starts the
 * fade-out of the current image early.
 */
using System;
using UnityEngine;

[Serializable]
public class IntroScreenController : MonoBehaviour
{
	public float fadeInDelay = 1;
	public float fadeOutDelay = 1;
	public Texture[] images;
	public string nextScene;
	public Vector2[] sizes;
	public float timelapse = 3;
    public GUISkin loadingLabelSkin;
    public float loadingLabelMarginTop = 0.95f;
    public float loadingLabelMarginLeft = 0.5f;
    public float loadingLabelSize = 0.95f;

	private bool isOnFadeOut;
	private Texture currentImage;
	private float currentAlpha = 1;
	private int currentIndex;
	private float currentTimestamp;
	private float currentMaxAlpha = 1;
    private FontManager fonts;
	
    private Rect loadingLabelRect;

	/// <summary>
	/// Sizes are fractions: x is a fraction of a 4:3 area as tall as the screen, and y is a
	/// fraction of the screen height; the result is centred. On a 1920x1080 screen the width is
	/// 1440, so (0.5, 0.5) gives a 720x540 rect at (600, 270).
	/// </summary>
	private Rect ComputeImageRectOf(int index)
	{
		int width = Screen.height * 4 / 3;
		float imageHeight = sizes[index].y * Screen.height;
		float imageWidth = sizes[index].x * width;
		float left = (Screen.width - imageWidth) / 2;
		float top = (Screen.height - imageHeight) / 2;
		return new Rect(left, top, imageWidth, imageHeight);
	}

	public virtual void Awake()
	{
		currentIndex = 0;
		currentAlpha = 1;
		currentImage = images[currentIndex];
		currentTimestamp = Time.time;
		// The state starts in fade-out at full alpha, so the first image fades from 1 to 0, and
		// then Iterate fades in the second image.
		isOnFadeOut = true;
        fonts = (FontManager) GetComponent(typeof(FontManager));

        loadingLabelSkin.label.font = fonts.bigFont;
        loadingLabelRect = ComputeLoadingLabelRect();
	}

	public virtual void Iterate()
	{
		if (currentIndex + 1 < images.Length && currentIndex + 1 < sizes.Length)
		{
			currentIndex++;
			currentImage = images[currentIndex];
			currentTimestamp = Time.time;
			isOnFadeOut = false;
		}
		else if (currentIndex + 1 == images.Length && currentIndex + 1 == sizes.Length)
		{
			currentIndex++;
		}
		else
		{
			Application.LoadLevel(nextScene);
		}
	}

	public virtual void FadeOut(float initialAlpha)
	{
		currentMaxAlpha = initialAlpha;
		isOnFadeOut = true;
		currentTimestamp = Time.time;
	}

	public virtual void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.LoadLevel(nextScene);
		}
		if (isOnFadeOut)
		{
			if (Time.time - currentTimestamp <= fadeOutDelay)
			{
				// Alpha scales down from the value it had when the fade began. With a delay of 1,
				// 0.25 s elapsed and a max of 0.8, the result is 0.75 × 0.8 = 0.6.
				float fadeOut = 1 - ((Time.time - currentTimestamp) / fadeOutDelay);
				currentAlpha = fadeOut * currentMaxAlpha;
			}
			else
			{
				currentAlpha = 0;
				Iterate();
			}
		}
		else
		{
			if (Time.time - currentTimestamp < fadeInDelay)
			{
				currentAlpha = (Time.time - currentTimestamp) / fadeInDelay;
			}
			else
			{
				if (Time.time - currentTimestamp - fadeInDelay < timelapse)
				{
					currentAlpha = 1;
				}
				else
				{
					FadeOut(1);
				}
			}
		}
		if (Input.anyKey && !isOnFadeOut)
		{
			// Starting from currentAlpha keeps a half-faded-in image from jumping to full alpha
			// before it fades.
			FadeOut(currentAlpha);
		}
	}

	public virtual void OnGUI()
	{
		if (currentIndex + 1 <= images.Length && currentIndex + 1 <= sizes.Length)
		{
			Color tempColor = GUI.color;
			tempColor.a = currentAlpha;
			GUI.color = tempColor;
			GUI.DrawTexture(ComputeImageRectOf(currentIndex), currentImage);
		}
		else {
			Color tempColor = GUI.color;
			tempColor.a = 1;
			GUI.color = tempColor;
            GUISkin originalSkin = GUI.skin;
            GUI.skin = loadingLabelSkin;
            GUI.Label(loadingLabelRect, "Loading...");
            GUI.skin = originalSkin;
        }
    }

	public virtual Rect ComputeLoadingLabelRect()
    {
		float left = loadingLabelMarginLeft * Screen.width;
		float top = loadingLabelMarginTop * Screen.height;
		float boxSize = loadingLabelSize * Screen.height;

		// The square is centred horizontally on loadingLabelMarginLeft of the screen width. It is
		// computed once in Awake.
		return new Rect(left - (boxSize/2), top, boxSize, boxSize);
	}
}
