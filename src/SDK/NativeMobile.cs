/*
 * Gives game code device services: an internet check, opening the app, store and fan page
 * addresses from the SDK model, an iOS store review prompt, and sharing. Init must first be given
 * a model; until then the link and share-by-url methods return without doing anything. Sharing a
 * screenshot waits for the end of the frame, captures the screen and saves it as a PNG under the
 * persistent data path. It then sends that file, with the localized title and text, through an
 * Android send intent and chooser.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using SDK;

namespace AssemblyCSharp
{
	/// <summary>
	/// Device side of the SDK: internet check, store and fan page links, rating and the share sheet.
	/// </summary>
	public class NativeMobile : MonoBehaviour
	{
		private SDKDataModel model;

		public void Init (SDKDataModel value)
		{
			// A null argument is ignored, and any model set before is kept.
			if (value == null)
				return;
			model = value;
		}

		public void OnCheckInternetConnection (Action<bool> callback)
		{
			if (callback == null)
				return;
			// Any reachability other than NotReachable counts as online.
			callback (Application.internetReachability != NetworkReachability.NotReachable);
		}

		public void GotoRateAppWithUrl ()
		{
			if (model == null || model.Developer == null)
				return;
			Application.OpenURL (model.Developer.AppURL);
		}

		public void GoToMyStore ()
		{
			if (model == null || model.Developer == null)
				return;
			Application.OpenURL (model.Developer.DeveloperURL);
		}

		public void GotoFanpage ()
		{
			if (model == null || model.Social == null)
				return;
			Application.OpenURL (model.Social.FanpageURL);
		}

		/// <summary>
		/// Only iOS has a native review prompt here.
		/// </summary>
		public bool IsNativeRate ()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer;
		}

		public void GotoRateAppWithNative ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				UnityEngine.iOS.Device.RequestStoreReview ();
			}
		}

		public void ShareWithUrl ()
		{
			if (model == null)
				return;
			// Without developer data, the text ends in a space followed by an empty address.
			string url = model.Developer != null ? model.Developer.AppURL : "";
			Share ("text/plain", GetShareTitle (), GetShareContent () + " " + url, null);
		}

		public void ShareWithScreenshot ()
		{
			// This runs as a coroutine on this component, so the object must be active for the
			// capture to happen.
			StartCoroutine (TakeScreenshot (texture => {
				ShareTexture (texture);
			}));
		}

		public void ShareWithSprite (Sprite sprite)
		{
			if (sprite == null)
				return;
			ShareTexture (sprite.texture);
		}

		public IEnumerator TakeScreenshot (Action<Texture2D> callback)
		{
			// The capture waits until the frame has finished rendering.
			yield return new WaitForEndOfFrame ();
			Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture ();
			if (callback != null)
				callback (texture);
		}

		void ShareTexture (Texture2D texture)
		{
			if (texture == null)
				return;
			// The same file name is used every time, so each share overwrites the previous
			// screenshot.
			string path = Path.Combine (Application.persistentDataPath, SDKConstant.NAME_SCREEN_SHOT_PNG + ".png");
			File.WriteAllBytes (path, texture.EncodeToPNG ());
			Share ("image/png", GetShareTitle (), GetShareContent (), path);
		}

		string GetShareTitle ()
		{
			if (model == null || model.Social == null || model.App == null)
				return "";
			// An IsEN of 1 picks the English text and any other value picks the VN one; a missing
			// section gives an empty string.
			return model.App.IsEN == 1 ? model.Social.TitleShareEN : model.Social.TitleShareVN;
		}

		string GetShareContent ()
		{
			if (model == null || model.Social == null || model.App == null)
				return "";
			return model.App.IsEN == 1 ? model.Social.ContentShareEN : model.Social.ContentShareVN;
		}

		/// <summary>
		/// Opens the Android share sheet with a text, and an image file when imagePath is set.
		/// </summary>
		void Share (string type, string subject, string text, string imagePath)
		{
			AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
			AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent");
			intent.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
			intent.Call<AndroidJavaObject> ("setType", type);
			intent.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), subject);
			intent.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), text);
			if (!string.IsNullOrEmpty (imagePath)) {
				AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
				AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject> ("parse", "file://" + imagePath);
				intent.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uri);
			}
			// The chooser lets the user pick the receiving app and is titled with the share
			// subject.
			AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intent, subject);
			AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
			currentActivity.Call ("startActivity", chooser);
		}
	}
}
