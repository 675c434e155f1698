/*
 * Runs the tutorial highlight. DoAnimationShow shrinks a large highlight onto its target, then
 * reveals the hand, the arrow and the help button. It then starts an endless hand-slide loop.
 * Pressing help kills these tweens and hands control to the ContainerController.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MainTutorial : MonoBehaviour {

	public Image imgHand;
	public Image imgActive;
	public Image imgArrow;

	public Button btnHelp;

	/// <summary>
	/// The hand's resting X, read once in Awake; each slide starts 20 units to the right of it.
	/// </summary>
	float posXHand = 0f;

	void Awake()
    {
		imgHand.gameObject.SetActive (false);
		imgActive.gameObject.SetActive (false);
		btnHelp.gameObject.SetActive (false);
		imgArrow.gameObject.SetActive (false);

		posXHand = imgHand.transform.localPosition.x;

		if (btnHelp != null)
			btnHelp.onClick.AddListener(OnButtonHelp);
	}

	void OnButtonHelp()
    {
		CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Button);

		// Kills tweens targeted at this object and at its instance id; the hand loop uses the
		// instance id, so this stops it.
		DOTween.Kill (gameObject, false);
		DOTween.Kill (GetInstanceID (), false);


		GameObject mainContainer = GameObject.Find("CONTAINER_CONTROLLER");
		if (mainContainer != null )
        {
			if (mainContainer.GetComponent<ContainerController>())
            {
				mainContainer.GetComponent<ContainerController>().OnButtonHelpAtTutorial();
			}
        }
	}

	public void DoAnimationShow()
    {

		btnHelp.gameObject.SetActive (false);
		imgHand.gameObject.SetActive (false);
		imgActive.gameObject.SetActive (true);

		imgHand.transform.localPosition = new Vector3 (posXHand + 20f, imgHand.transform.localPosition.y, imgHand.transform.localPosition.z);

		// The highlight starts at 15 times its size and shrinks to normal over 1.5 s; only when
		// this finishes do the help controls appear.
		imgActive.transform.localScale = Vector3.one * 15f;

		imgActive.transform.DOScale (Vector3.one, 1.5f).OnComplete(()=>{


			btnHelp.gameObject.SetActive(true);
			imgHand.gameObject.SetActive (true);
			imgActive.gameObject.SetActive (false);

			imgArrow.gameObject.SetActive(true);
			OnWaitComplete();

		});
	}

	void OnWaitComplete()
    {

		Sequence mySequence = DOTween.Sequence ();

		mySequence.SetTarget (GetInstanceID ());

		mySequence.Append (imgHand.transform.DOLocalMoveX (posXHand, 0.7f));

		mySequence.AppendInterval (1f);

		mySequence.AppendCallback (() => {
			imgHand.transform.localPosition = new Vector3 (posXHand + 20f, imgHand.transform.localPosition.y, imgHand.transform.localPosition.z);
		});

		// -1 repeats forever: slide back over 0.7 s, wait 1 s, then jump 20 units right again.
		mySequence.SetLoops (-1);

	}
}
