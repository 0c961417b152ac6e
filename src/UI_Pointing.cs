/*
 * Creates a UI_Pointing prefab instance placed at one world point and rotated toward another, with
 * its height stretched to their distance in the root canvas's local units.
 */
using UnityEngine;

public class UI_Pointing : MonoBehaviour
{
    /// <summary>
    /// 创造
    /// </summary>
    public static UI_Pointing Create(Vector2 pos, Vector2 targetPos)
    {
        UI_Pointing t = OBJ.CreateUI("UI/UI_Pointing").GetComponent<UI_Pointing>();
        t.transform.position = pos;
        // Rotation comes from Tool.VectorToAngle; Set changes only the height.
        t.transform.eulerAngles = new Vector3(0, 0, Tool.VectorToAngle(pos, targetPos));
        t.canvas = t.transform.root.GetComponent<Canvas>();
        t.Set(pos, targetPos);
        return t;
    } 
    /// <summary>
    /// 设置
    /// </summary>
    public void Set(Vector2 pos, Vector2 targetPos)
    {
        if(canvas)
        {
            pos = RectTransformUtility.WorldToScreenPoint(this.canvas.worldCamera, pos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), pos, this.canvas.worldCamera, out pos);
            targetPos = RectTransformUtility.WorldToScreenPoint(this.canvas.worldCamera, targetPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), targetPos, this.canvas.worldCamera, out targetPos);
            // Height becomes the canvas-local distance between the two points while width keeps
            // its prefab value; without a Canvas on the root nothing is resized.
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, Vector2.Distance(pos,targetPos));
        }
    }
    
    private Canvas canvas;
}
