/*
 * Holds the icons, sprites and texts that a paged scroll view updates; TextTpye is the prefix of
 * its localization keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageIconsAndText : MonoBehaviour {
    public string TextTpye;
    public Image[] PageIcon;
    public Sprite PageIconOn;
    public Sprite PageIconOff;
    public Text Title;
    public Text Contenet;
}
