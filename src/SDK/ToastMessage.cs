using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace AssemblyCSharp
{
	/// <summary>
	/// Short message over the screen, hidden again after a couple of seconds.
	/// </summary>
	public class ToastMessage : MonoBehaviour
	{
		public Text lblMessage;

		private const float TIME_SHOW = 2f;
		private Coroutine hide;

		public void ShowMesage (string mess)
		{
			if (lblMessage != null)
				lblMessage.text = mess;
			if (hide != null)
				StopCoroutine (hide);
			hide = StartCoroutine (OnHide ());
		}

		IEnumerator OnHide ()
		{
			yield return new WaitForSeconds (TIME_SHOW);
			hide = null;
			gameObject.SetActive (false);
		}
	}
}
