/*
 * Holds help entries: Start stretches the scroll viewport to fill its parent and hides the panel,
 * and Add creates an entry under grid and shows the panel again.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_HelpInfoPanel : MonoBehaviour
{
    public GridLayoutGroup grid;

    private void Start()
    {
     
        GetComponentInChildren<ScrollRect>().viewport.anchorMin = Vector2.zero;
        GetComponentInChildren<ScrollRect>().viewport.anchorMax = Vector2.one;

        gameObject.SetActive(false);
    }

    public UI_HelpInfoFrame Add(string label,string content)
    {
        Debug.Log(2222222222222222222);
        UI_HelpInfoFrame frame = UI_HelpInfoFrame.Create(grid.transform, label, content);
        gameObject.SetActive(true);
        return frame;
    }
}
