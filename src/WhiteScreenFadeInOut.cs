/*
 * Runs a two-phase screen flash. FadeInOut must be called first to store the controller, overlay
 * object and times and to make both renderers transparent, and SetFadeIn then starts the effect.
 * Update brightens this object and raises its alpha during fade-in. After fadeIn seconds,
 * SetFadeOut makes the overlay opaque white and notifies the controller, and both objects fade
 * until DisableFade stops updates.
 */
using UnityEngine;

public class WhiteScreenFadeInOut : MonoBehaviour
{
	private bool startFadeInOut = false;

	private bool isFadeIn = true;

	private float fadeIn;

	private float fadeOut;

	private float timeDuration;

	GameObject whiteScreen;

	GUIController guiController;

	void Start()
	{
	}

	public void FadeInOut(GUIController _guiController, GameObject _whiteScreen, Color color, float _fadeInTime, float _fadeOutTime)
	{
		guiController = _guiController;
		isFadeIn = true;
		fadeIn = _fadeInTime < 0f ? 0f : _fadeInTime;
		fadeOut = _fadeOutTime < 0f ? 0f : _fadeOutTime;
		timeDuration = 0f;
		whiteScreen = _whiteScreen;
		timeDuration = 0f;
		// Sets the material to the given colour, then copies it with alpha 0 so both renderers
		// start invisible but keep its RGB.
		Color hiddenColor = GetComponent<Renderer>().material.color = color;
		hiddenColor.a = 0f;
		GetComponent<Renderer>().material.color = hiddenColor;
		whiteScreen.GetComponent<Renderer>().material.color = hiddenColor;
	}

	public void SetFadeIn()
	{
		startFadeInOut = true;
		isFadeIn = true;
		whiteScreen.SetActive(true);
		// Invoke finds methods by name, so renaming SetFadeOut or DisableFade breaks these calls;
		// the extra second runs past the end of fade-out.
		Invoke("SetFadeOut", fadeIn);
		Invoke("DisableFade", fadeIn + fadeOut + 1f);
	}

	public void SetFadeOut()
	{
		timeDuration = 0f;
		isFadeIn = false;
		whiteScreen.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
		guiController.OnDie();
	}

	public void DisableFade()
	{
		timeDuration = 0f;
		isFadeIn = false;
		startFadeInOut = false;
	}

	public bool IsDisableFade()
	{
		// True from SetFadeIn until DisableFade runs.
		return startFadeInOut;
	}

	// Update is called once per frame
	void Update()
	{
		if (startFadeInOut)
		{
			if (isFadeIn)
			{
				timeDuration += Time.deltaTime;
				Color color = GetComponent<Renderer>().material.color;
				color.r *= 1.04f;
				color.g *= 1.04f;
				color.b *= 1.04f;
				// Alpha rises linearly to 0.6 at fadeIn seconds; for example, fadeIn 2 and t 1
				// give 0.3.
				color.a = 0.6f * timeDuration / fadeIn;
				GetComponent<Renderer>().material.color = color;
				return;
			}
			Color fadeColor = whiteScreen.GetComponent<Renderer>().material.color;
			// Each frame removes 20% of the remaining overlay alpha, independent of frame time.
			fadeColor.a = Mathf.Lerp(fadeColor.a, 0f, 0.2f);
			whiteScreen.GetComponent<Renderer>().material.color = fadeColor;
			timeDuration += Time.deltaTime;
			fadeColor = GetComponent<Renderer>().material.color;
			// Reaches 0 at fadeOut seconds after SetFadeOut resets the timer.
			fadeColor.a = 1f - timeDuration / fadeOut;
			GetComponent<Renderer>().material.color = fadeColor;
		}
	}
}
