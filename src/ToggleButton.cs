/*
 * Init stores the flag and puts sprOn or sprOff on the Image component of the same GameObject.
 * Nothing in this class changes the sprite afterward.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{

    public Sprite sprOn;
    public Sprite sprOff;

    bool isOn;

    void Awake()
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(bool IsOn)
    {
        this.isOn = IsOn;
        if (isOn)
        {
            GetComponent<Image>().sprite = sprOn;
        }
        else
        {
            GetComponent<Image>().sprite = sprOff;
        }
    }
}
