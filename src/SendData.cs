/*
 * Captures a watermarked screenshot and hands it to the Android share chooser. ShareToTwitter only
 * stores the text and raises a flag. Unity calls OnPreRender and OnPostRender only for a component
 * on a camera. Here OnPreRender redirects every camera into a screen-sized RenderTexture.
 * OnPostRender restores the cameras and, for the Twitter flag, calls SendTWMess. SendTWMess reads
 * the pixels through GetScreenshot, writes them as a PNG to ScreenShotName's path and builds a
 * send intent carrying the text and the file URI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SendData : MonoBehaviour
{
	public GUIController guiController;
	public GameController gameController;
	public Button faceBookBtn;
	public Button twitterBtn;
	public Texture2D watermark;

	#region Events and Calbacks
	/// <summary>
	/// Signature for a callback that reports whether a share succeeded.
	/// </summary>
	public delegate void ConfirmReturn(bool isSucceed);
	protected ConfirmReturn _confirmReturn;
	#endregion

	/// <summary>
	/// A share is requested for the next render.
	/// </summary>
	bool isFaceBook = false;
	bool isTwitter = false;
	/// <summary>
	/// Records that OnPreRender really redirected the cameras, so OnPostRender only undoes what was
	/// done.
	/// </summary>
	bool isScreenRendered = false;
	/// <summary>
	/// Message set by ShareToTwitter and used as both the subject and the body of the intent.
	/// </summary>
	string _text = string.Empty;
	/// <summary>
	/// Render target created for each capture in OnPreRender and destroyed in GetScreenshot.
	/// </summary>
	RenderTexture rt;

	void Awake()
	{
    }
	private void SendTWMess()
	{
		// Screenshot
		var screenTex = GetScreenshot();
		// The PNG bytes are taken before the texture is destroyed, so the encoded copy is all that
		// remains.
		byte[] dataToSave = screenTex.EncodeToPNG();
		Destroy(screenTex);
		// Save
		string destination = ScreenShotName();
		System.IO.File.WriteAllBytes(destination, dataToSave);

		// Find the Uri class in Android
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		// EXTRA_STREAM needs a URI, so the saved path is parsed with a file scheme prefix.
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file:///" + destination);

		// Find the intent class and create new intent with ACTION_SEND action
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), _text);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), _text);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		// The image MIME wildcard lets the chooser offer any app that accepts an image.
		intentObject.Call<AndroidJavaObject>("setType", "image/*");

		// Get current activity
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		// Bring up android share options dialogue
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "share via");
		// The chooser wraps the intent so the user picks the target app, and it is started from
		// Unity's current activity.
		currentActivity.Call ("startActivity", jChooser);
	}
	public void ShareToTwitter(string text)
	{
		_text = text;
		isTwitter = true;
	}
	void OnPreRender()
	{
		if (isFaceBook || isTwitter)
		{
			// A new screen-sized target with a 24-bit depth buffer is made for each capture;
			// making it active lets ReadPixels in GetScreenshot read from it.
			rt = new RenderTexture(Screen.width, Screen.height, 24);
			foreach (Camera cam in Camera.allCameras)
				cam.targetTexture = rt;
			isScreenRendered = true;
			RenderTexture.active = rt;
		}
	}
	void OnPostRender()
	{
		if (isScreenRendered)
		{
			// Reset rendered
			foreach (Camera cam in Camera.allCameras)
				cam.targetTexture = null;
			// Only the Twitter request leads to sharing; the Facebook flag is cleared with no
			// further action.
			if (isTwitter)
			{
				SendTWMess();
			}
			isFaceBook = false;
			isTwitter = false;
			isScreenRendered = false;

			RenderTexture.active = null;
		}
	}
	public string ScreenShotName()
	{
		return Application.persistentDataPath + "/popcorn_screen.png";
	}
	/// <summary>
	/// ReadPixels copies from RenderTexture.active, so this expects to run while OnPreRender's
	/// target is still active, and it releases that target afterwards.
	/// </summary>
	public Texture2D GetScreenshot()
	{
		// Create a screenshot image
		Texture2D screenshotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		screenshotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenshotTexture.Apply();

		// Return camera rendering to normal
		Camera.main.targetTexture = null;
		RenderTexture.active = null;

		Destroy(rt);

		// Add watermark 
		Texture2D watermarkTexture = Instantiate(watermark);
		// The watermark is fitted to the screen and then shrunk by 3.5 in landscape or 2.75 in
		// portrait. Example: a 200x100 mark on 1920x1080 gives scale min(9.6, 10.8) = 9.6, so the
		// target is 548x274.
		if (Screen.width > Screen.height)
		{
			float scale = Mathf.Min(((float)Screen.width) / watermarkTexture.width, ((float)Screen.height) / watermarkTexture.height);
			TextureScale.Bilinear(watermarkTexture, (int)(watermarkTexture.width * scale / 3.5f), (int)(watermarkTexture.height * scale / 3.5f));
		}
		else
		{
			float scale = Mathf.Min(((float)Screen.width) / watermarkTexture.width, ((float)Screen.height) / watermarkTexture.height);
			TextureScale.Bilinear(watermarkTexture, (int)(watermarkTexture.width * scale / 2.75f), (int)(watermarkTexture.height * scale / 2.75f));
		}
		// X starts 55 pixels right of centre and y at 1.1 times half the height plus the mark's
		// height, each capped so the mark stays inside. Example: 1920x1080 with a 548x274 mark
		// gives x = min(1015, 1372) = 1015 and y = min(868, 806) = 806.
		Vector2 watermarkPos = new Vector2(Mathf.Min((screenshotTexture.width / 2f) + 55, screenshotTexture.width - watermarkTexture.width), Mathf.Min((1.1f) * screenshotTexture.height / 2 + watermarkTexture.height, screenshotTexture.height - watermarkTexture.height));
		// The mark is blended in only in the GAME_DIE state; otherwise the screenshot is returned
		// unmarked.
		if (gameController.gameState == GameController.GameState.GAME_DIE)
		{
			for (int x = 0; x < watermarkTexture.width; x++)
			{
				for (int y = 0; y < watermarkTexture.height; y++)
				{
					Color markColor = watermarkTexture.GetPixel(x, y);
					Color screenColor = screenshotTexture.GetPixel(x + (int)watermarkPos.x, y + (int)watermarkPos.y);
					// Fully transparent texels are skipped. Others have their alpha scaled to 85%
					// and are mixed with the screen colour by that weight, so opaque white over
					// black becomes 0.85 grey.
					if (markColor.a != 0)
					{
						markColor.a *= 0.85f;
						markColor.r = (markColor.r * (markColor.a)) + (screenColor.r * (1f - markColor.a));
						markColor.g = (markColor.g * (markColor.a)) + (screenColor.g * (1f - markColor.a));
						markColor.b = (markColor.b * (markColor.a)) + (screenColor.b * (1f - markColor.a));
						screenshotTexture.SetPixel(x + (int)watermarkPos.x, y + (int)watermarkPos.y, markColor);
					}
				}
			}
		}
		// Uploads the SetPixel changes before the texture is encoded.
		screenshotTexture.Apply();
		Destroy(watermarkTexture);
		return screenshotTexture;
	}
	public void EndSocialdialog(bool res)
	{
	}
}
