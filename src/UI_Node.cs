/*
 * Makes one UI element a node in a hand-built navigation grid for keyboard or gamepad. Each node
 * holds links to up to four neighbours, filled in from the inspector or, after Start, from Unity's
 * own Selectable navigation. The owning UI_NodeManager calls Control_Move to step along those
 * links and Confirm to fake a click on the node's Button, Dropdown or Toggle. A held horizontal
 * direction on a node with no neighbour that way feeds a Slider. A confirmed dropdown turns its
 * opened list into a nested node group with its own manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// UI节点
/// </summary>
public class UI_Node : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    public UI_Node left; //左邻节点
    public UI_Node right; //右邻节点
    public UI_Node up; //上邻节点
    public UI_Node down; //下邻节点
    public bool onlyUseKeyControl; //只使用键盘控制

    /// <summary>
    /// Ratio of the RectTransform size to the sprite's pixel size, filled in Awake; the manager
    /// multiplies swapped sprite sizes by it so they keep the same on-screen proportion.
    /// </summary>
    public Vector2 sizeScale = Vector2.one;
    public bool useNodeScale = true;

    /// <summary>
    /// 获取左邻节点，如果左邻节点显示为隐藏或禁用，则继续获取直到找到合适的节点
    /// </summary>
    public UI_Node Left
    {
        // Skips a neighbour whose GameObject is inactive or whose UI_Node is disabled by asking
        // that neighbour for its own Left, so a chain A→B(hidden)→C yields C; a null link ends the
        // walk with null.
        get
        {
            if (left != null)
            {
                if (left.gameObject.activeSelf == false || left.enabled == false)
                {
                    return left.Left;
                }
            }
            return left;
        }
    }
    /// <summary>
    /// 获取右邻节点，如果右邻节点显示为隐藏或禁用，则继续获取直到找到合适的节点
    /// </summary>
	public UI_Node Right
    {
        // Same skipping rule as Left, followed along the right links.
        get
        {
            if (right != null)
            {
                if (right.gameObject.activeSelf == false || right.enabled == false)
                {
                    return right.Right;
                }
            }
            return right;
        }
    }
    /// <summary>
    /// 获取上邻节点，如果上邻节点显示为隐藏或禁用，则继续获取直到找到合适的节点
    /// </summary>
    public UI_Node Up
    {
        get
        {
            if (up != null)
            {
                if (up.gameObject.activeSelf == false || up.enabled == false)
                {
                    return up.Up;
                }
            }
            return up;
        }
    }
    /// <summary>
    /// 获取下邻节点，如果下邻节点显示为隐藏或禁用，则继续获取直到找到合适的节点
    /// </summary>
    public UI_Node Down
    {
        get
        {
            if (down != null)
            {
                if (down.gameObject.activeSelf == false || down.enabled == false)
                {
                    return down.Down;
                }
            }
            return down;
        }
    }

    /// <summary>
    /// Owning manager, found in Start; AutoSet links only to nodes that found the same manager, and
    /// pointer hover reports to it.
    /// </summary>
    private UI_NodeManager nm;
    private Button button;
    private Slider slider;
    private Dropdown dropdown;
    private Toggle toggle;
    /// <summary>
    /// Direction of the last move request, each component forced to -1, 0 or 1; the manager zeroes
    /// it when the selection leaves this node.
    /// </summary>
    public Vector2 axis; //轴

    public Image image;
    public RectTransform rt;
    public Sprite defSprite;
    public Sprite selectedSprite;

    private void Awake()
    {
        // The child search includes this GameObject; whichever of these is found decides what
        // Confirm clicks and whether Update can move a slider.
        button = GetComponentInChildren<Button>();
        slider = GetComponentInChildren<Slider>();
        dropdown = GetComponentInChildren<Dropdown>();
        toggle = GetComponentInChildren<Toggle>();

        image = GetComponent<Image>();
        rt = GetComponent<RectTransform>();
        if (image && image.sprite)
        {
            // Example: a sprite of 100×50 pixels shown at sizeDelta 200×100 gives sizeScale (2,
            // 2). The original sprite is kept as defSprite so the manager can restore it after
            // showing selectedSprite.
            sizeScale = image.sprite.rect.size;
            sizeScale = new Vector2(rt.sizeDelta.x / sizeScale.x, rt.sizeDelta.y / sizeScale.y);
            defSprite = image.sprite;
        }
    }

    void Start()
    {
        nm = GetComponentInParent<UI_NodeManager>();
        // AutoSet is deferred through Invoke rather than called here; it reads each neighbour's
        // nm, which that neighbour sets in its own Start.
        Invoke("AutoSet", 0);
    }
    /// <summary>
    /// 自动设置UI节点的上下左右节点
    /// </summary>
    private void AutoSet()
    {
        // Any link set by hand turns off automatic linking for all four directions, so a node with
        // only up assigned keeps its other links null.
        if (left != null || right != null || up != null || down != null) { return; }
        // Candidates come from Unity's Selectable navigation on this GameObject; a found
        // Selectable is linked only if it carries a UI_Node under the same manager, so nodes of
        // another menu are not linked.
        Selectable s = GetComponent<Selectable>();
        if (s)
        {
            if (up == null)
            {
                Selectable s_ = s.FindSelectableOnUp();
                if (s_)
                {
                    UI_Node n_ = s_.GetComponent<UI_Node>();
                    if (n_)
                    {
                        if (n_.nm == nm)
                        {
                            up = n_;
                        }
                    }
                }
            }
            if (down == null)
            {
                Selectable s_ = s.FindSelectableOnDown();
                if (s_)
                {
                    UI_Node n_ = s_.GetComponent<UI_Node>();
                    if (n_)
                    {
                        if (n_.nm == nm)
                        {
                            down = n_;
                        }
                    }
                }
            }

            if (left == null)
            {
                Selectable s_ = s.FindSelectableOnLeft();
                if (s_)
                {
                    UI_Node n_ = s_.GetComponent<UI_Node>();
                    if (n_)
                    {
                        if (n_.nm == nm)
                        {
                            left = n_;
                        }
                    }
                }
            }

            if (right == null)
            {
                Selectable s_ = s.FindSelectableOnRight();
                if (s_)
                {
                    UI_Node n_ = s_.GetComponent<UI_Node>();
                    if (n_)
                    {
                        if (n_.nm == nm)
                        {
                            right = n_;
                        }
                    }
                }
            }
        }
    }

    void Update()
    {
        //滚动条
        if (axis != Vector2.zero)
        {
            if (slider)
            {
                // Moves the slider by axis.x value units per real second, ignoring time scale;
                // e.g. holding right on a slider with no right neighbour raises it by 1 each
                // second until the release resets axis.
                slider.value += axis.x * Time.unscaledDeltaTime;
            }
        }
    }

    /// <summary>
    /// 是否是Unity自带图片
    /// </summary>
    /// <returns>true：是，false：不是</returns>
    public bool IsUnitySprite()
    {
        // Falls back to the Button's target graphic when this GameObject has no Image.
        Image img = image;
        if (img == null && button != null)
        {
            img = button.image;
        }
        if (img)
        {
            // A missing sprite or one named UISprite counts as Unity's default sprite.
            if (img.sprite == null || img.sprite.name == "UISprite")
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 设置颜色
    /// </summary>
    /// <param name="c">颜色</param>
    public void SetColor(Color c)
    {
        Image img = image;
        if (img == null && button != null)
        {
            img = button.image;
        }
        if (img == null)
        {
            return;
        }
        img.color = c;
    }

    public void Control_Move(Vector2 v, UI_NodeManager nm)
    {
        // Keeps only the sign of each component, e.g. (0.4, -0.7) becomes (1, -1).
        axis = v;
        if (axis.x > 0)
        {
            axis.x = 1;
        }
        else if (axis.x < 0)
        {
            axis.x = -1;
        }
        if (axis.y > 0)
        {
            axis.y = 1;
        }
        else if (axis.y < 0)
        {
            axis.y = -1;
        }

        // Moves use the skipping properties. Horizontal and vertical are checked independently, so
        // a vector with both components non-zero can request two moves, both from this node, and
        // the selection ends at the later one.
        if (v.x > 0 && Right)
        {
            nm.SetCurrentNode(Right);
        }
        else if (v.x < 0 && Left)
        {
            nm.SetCurrentNode(Left);
        }
        if (v.y > 0 && Up)
        {
            nm.SetCurrentNode(Up);
        }
        else if (v.y < 0 && Down)
        {
            nm.SetCurrentNode(Down);
        }
    }

    public void Confirm()
    {
        // A fresh PointerEventData stands in for a real click; Button is tried first, then
        // Dropdown, then Toggle, and only the first one found is clicked.
        PointerEventData p_ = new PointerEventData(EventSystem.current);
        if (button)
        {
            button.OnPointerClick(p_);
        }
        else if (dropdown)
        {
            dropdown.OnPointerClick(p_);
        }
        else if (toggle)
        {
            toggle.OnPointerClick(p_);
        }
        ConfirmEnd();
    }
    private void ConfirmEnd()
    {
        if (dropdown)
        {
            GameObject go = EventSystem.current.currentSelectedGameObject;
            // An opened list selects one of its items, inside the dropdown; if the list did not
            // open, there is nothing to link.
            if (go == null || go == dropdown.gameObject || go.transform.IsChildOf(dropdown.transform) == false) { return; }
            // The selected item's parent is the list content that holds every item Toggle.
            GameObject listContent = go.transform.parent.gameObject;
            Toggle[] toggles_ = listContent.GetComponentsInChildren<Toggle>();
            if (toggles_.Length > 0)
            {
                // Each item gets a new UI_Node chained vertically to the item before it, so the
                // list reads top to bottom with no left or right links and no wraparound.
                for (int i = 0; i < toggles_.Length; i++)
                {
                    UI_Node n_ = toggles_[i].gameObject.AddComponent<UI_Node>();
                    if (i > 0)
                    {
                        n_.up = toggles_[i - 1].GetComponent<UI_Node>();
                        n_.up.down = n_;
                    }
                }
                // Adding the manager enables it at once, making it the top of the manager stack
                // with the input events; its Start later selects the first item, and the item
                // nodes find it through GetComponentInParent in their own Start.
                UI_NodeManager nm_ = listContent.AddComponent<UI_NodeManager>();
                nm_.currentNode = toggles_[0].GetComponent<UI_Node>();
            }
        }
    }

    /// <summary>
    /// 是否包含节点
    /// </summary>
    /// <param name="n">节点</param>
    /// <param name="checkUp">true:检查上节点 false:不检查上节点</param>
    /// <param name="checkDown">true:检查下节点 false:不检查下节点</param>
    /// <param name="checkLeft">true:检查左节点 false:不检查左节点</param>
    /// <param name="checkRight">true:检查右节点 false:不检查右节点</param>
    /// <returns>true：包含在节点关系中，false：不包含在节点关系中</returns>
    public bool AssociationNode(UI_Node n, bool checkUp = true, bool checkDown = true, bool checkLeft = true, bool checkRight = true)
    {
        if (n == null) { return false; }
        if (n == this) { return true; }

        // Walks each enabled direction along the raw links, hidden nodes included, and ends a walk
        // once it comes back to this node, so a closed ring is searched once. A node counts as
        // associated with itself.
        UI_Node t_up = up;
        while (t_up != null && checkUp)
        {
            if (t_up == this) { break; }
            if (t_up == n) { return true; }
            t_up = t_up.up;
        }
        UI_Node t_down = down;
        while (t_down != null && checkDown)
        {
            if (t_down == this) { break; }
            if (t_down == n) { return true; }
            t_down = t_down.down;
        }

        UI_Node t_left = left;
        while (t_left != null && checkLeft)
        {
            if (t_left == this) { break; }
            if (t_left == n) { return true; }
            t_left = t_left.left;
        }
        UI_Node t_right = right;
        while (t_right != null && checkRight)
        {
            if (t_right == this) { break; }
            if (t_right == n) { return true; }
            t_right = t_right.right;
        }

        return false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover selects this node unless it is keyboard-only.
        if(onlyUseKeyControl){ return;  }
        if (nm)
        {
            nm.SetCurrentNode(this);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onlyUseKeyControl) { return; }
        // The real click reaches the control through the event system, so only the dropdown list
        // linking is done here.
        ConfirmEnd();
    }
}
