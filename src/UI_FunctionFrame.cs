/*
 * A list row that shows one FunctionData as text and raises E_OnClick or E_OnClickDelete with
 * itself, so the owner knows which row was used; Create instantiates the prefab under a parent and
 * fills it.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_FunctionFrame : MonoBehaviour
{
    public delegate void D_OnClick(UI_FunctionFrame ff);
    public event D_OnClick E_OnClick;
    public event D_OnClick E_OnClickDelete;

    public FunctionData fd;
    public Image image;
    public Text text;



    public static UI_FunctionFrame Create(FunctionData fd, Transform parent)
    {
        UI_FunctionFrame result = OBJ.CreateUI("UI/GameEditor/FunctionFrame", parent).GetComponent<UI_FunctionFrame>();
        result.Set(fd);
        return result;
    }

    public void OnClick()
    {
        if (E_OnClick != null)
        {
            E_OnClick(this);
        }
    }

    public void OnClickDelete()
    {
        if (E_OnClickDelete != null)
        {
            E_OnClickDelete(this);
        }
    }

    /// <summary>
    /// Calling Set again swaps the data and refreshes the shown text.
    /// </summary>
    public void Set(FunctionData fd)
    {
        this.fd = fd;
        text.text = fd.GetValueText();
    }
}
