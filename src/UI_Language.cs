/*
 * On Start, replaces the Text's authored string with Language.GetEditorValue of it, using that
 * string as the lookup key; it runs once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Language : MonoBehaviour
{
    private Text text;

	void Start ()
    {
	    if (!text)
        {
            text = GetComponent<Text>();
        }
        if (text)
        {
            text.text = Language.GetEditorValue(text.text);
        }
	}
}
