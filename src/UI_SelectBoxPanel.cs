/*
 * Option panel: Create instantiates it with a title and records it as lastCreatedSelectBoxPanel,
 * and Add appends UI_SelectBox options. Picking any option destroys the panel. The game is paused
 * while the panel is enabled and resumed when it is disabled. Each added box's navigation node is
 * linked to its neighbours, so up and down move through the list and wrap around.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选项面板 
/// </summary>
[FunctionClassInfo(Name = "选择框面板")]
public class UI_SelectBoxPanel : MonoBehaviour
{
    private RectTransform rt;

    public GridLayoutGroup grid;

    [FunctionInfo(Name = "最后创建的选择框面板")]
    public static UI_SelectBoxPanel lastCreatedSelectBoxPanel;

    public UI_NodeManager nm;

    private List<UI_SelectBox> list = new List<UI_SelectBox>();

    public Text label;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }


    void UpdateGrid()
    {
        // Cell width is the panel width less 40. It is computed once, from Create.
        grid.cellSize = new Vector2(rt.sizeDelta.x - 40, grid.cellSize.y);
    }

    void OnEnable()
    {
        Game.Pause();
    }

    void OnDisable()
    {
        Game.Recovery();
    }

    [FunctionInfo(Name = "创建", Text = "创建一个选择框面板，标题为·")]
    public static UI_SelectBoxPanel Create(string label)
    {
        UI_SelectBoxPanel sbp = OBJ.CreateUI("UI/Game/UI_SelectBoxPanel", null).GetComponent<UI_SelectBoxPanel>();
        sbp.SetLabel(label);
        sbp.UpdateGrid();
        lastCreatedSelectBoxPanel = sbp;

        return sbp;
    }

    [FunctionInfo(Name = "设置标题", Text = "设置·的标题为·")]
    public void SetLabel(string label)
    {
        this.label.text = label;
    }

    [FunctionInfo(Name = "标题", Text = "·的标题")]
    public string GetLabel()
    {
        return label.text;
    }

    [FunctionInfo(Name = "添加", Text = "为·添加一个内容为·的选择框")]
    public UI_SelectBox Add(string str)
    {
        UI_SelectBox sb = UI_SelectBox.Create(grid.transform, this);
        sb.SetText(str);
        // index is the box's position in the list, starting at 0.
        sb.index = list.Count;
        list.Add(sb);
        // Links the new box below the previous one, then closes the ring. With three boxes A, B
        // and C, the links run A-B-C both ways, then C.down points to A and A.up to C. The second
        // box's earlier down link to A is overwritten when C arrives.
        if (list.Count > 1)
        {
            list[list.Count - 2].node.down = list[list.Count - 1].node;
            if(list.Count > 2)
            {
                list[list.Count - 2].node.up = list[list.Count - 3].node;
            }
            list[list.Count - 1].node.up = list[list.Count - 2].node;
        }
        // The first box becomes the manager's current node, so it has focus at once.
        if(list.Count == 1)
        {
            nm.SetCurrentNode(list[0].node);
        }

        if(list.Count > 1)
        {
            list[0].node.up = list[list.Count - 1].node;
            list[list.Count - 1].node.down = list[0].node;
        }
        return sb;
    }

    public void OnSelect(UI_SelectBox sb)
    {
        Close();
    }

    [FunctionInfo(Name = "关闭", Text = "关闭·")]
    void Close()
    {
        Destroy(gameObject);
    }
}
