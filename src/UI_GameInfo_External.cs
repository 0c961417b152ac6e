/*
 * Shows a game's name with its author in red rich text, its description and its icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GameInfo_External : MonoBehaviour
{
    public Image iconImage;
    public Text nameText;
    public Text describeText;

    public void Set(GameInfo gi)
    {
        GameInfoData d = gi.gid;
        ExtendedGameInfoData ed = gi.egid;
        nameText.text = d.name + " - [<color=#FF0033>"+d.author+ "</color>]";
        describeText.text = ed.describe;
        iconImage.sprite = gi.icon;
    }
}
