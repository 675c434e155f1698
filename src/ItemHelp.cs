/*
 * Shows one help entry by copying its text into the label and choosing the done or fail sprite and
 * tint from its IsTrue flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemHelp : MonoBehaviour {

	public Text lblDetail;
	public Image imgIcon;

	public Sprite sprFail;
	public Sprite sprDone;

	public Color clDone;
	public Color ClFail;

	public void Init(ItemHelpModel data)
    {
		lblDetail.text = data.Detail;

		if (data.IsTrue)
        {
			imgIcon.sprite = sprDone;
			imgIcon.color = clDone;
		}else
        {
			imgIcon.sprite = sprFail;
			imgIcon.color = ClFail;
		}
	}
}
