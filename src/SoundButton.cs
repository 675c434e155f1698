/*
 * Shows a sound toggle's state: Init stores the flag and swaps the icon between the enabled and
 * disabled sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour {

	public Sprite sprEnable;
	public Sprite sprDisable;
	public Image imgIcon;

	bool isEnable = false;

	void Start()
    {

	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Init(bool isOn)
    {
		isEnable = isOn;

		if (isEnable == true)
        {
			imgIcon.sprite = sprEnable;
		}else
        {
			imgIcon.sprite = sprDisable;
		}
	}


}
