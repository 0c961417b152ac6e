/*
 * Manages selection, copy, cut, paste, delete and drag-reordering over a tree of UI_ButtonNode
 * objects. SetRootNode hooks the root's click, resize and end-drag events, so clicks reach
 * OnClickNode. OnClickNode keeps selectedNodeList and the static lastSelectedNode anchor that
 * Paste and shift-range selection build on. Copy fills a static hidden clipboard of clones shared
 * by every instance, and Paste clones those again under a container chosen from the anchor, then
 * reports the new nodes through E_OnPasteEnd. Selection is shown by tinting, so AddSelectedNode
 * and RemoveSelectedNode keep colour and list in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_ButtonNodeArray : MonoBehaviour
{
    public delegate void D_OnPasteEnd(UI_ButtonNode[] nodeArray);
    public event D_OnPasteEnd E_OnPasteEnd;

    public UI_ButtonNode rootNode;
    public RectTransform associateRt;
    public List<UI_ButtonNode> selectedNodeList = new List<UI_ButtonNode>();
    /// <summary>
    /// Static, so the anchor is shared by every instance of this array.
    /// </summary>
    public static UI_ButtonNode lastSelectedNode;
    public UI_ButtonNode LastSelectedNode
    {
        get
        {
            return lastSelectedNode;
        }
        set
        {
            // Assigning acts like a click on value, so the selection changes as well as the
            // anchor.
            OnClickNode(value);
        }
    }

    /// <summary>
    /// Static clipboard of hidden clones, so a copy made in one array can be pasted into another.
    /// </summary>
    public static List<UI_ButtonNode> copyNodeList = new List<UI_ButtonNode>();
    bool isShear = false;
    bool isControlKeyDown = false;
    bool isShiftKeyDown = false;

    void Update()
    {

    }

    public void Copy(bool isShear = false)
    {
        UI_Belvanex.Instance.SetTextContent(new UI_Belvanex.TextContent("复制函数！", 2f));
        // The previous clipboard clones are deleted before the list is cleared, so only one copied
        // set exists at a time.
        for (int i = 0; i < copyNodeList.Count; i++)
        {
            copyNodeList[i].Delete(false);
        }
        copyNodeList.Clear();
        for (int i = 0; i < selectedNodeList.Count; i++)
        {
            // Nodes with canRevise false are left out; if every selected node is left out the
            // clipboard ends empty and CanPaste returns false.
            if (selectedNodeList[i].canRevise == false) { continue; }
            UI_ButtonNode node = UI_ButtonNode.Create(this.transform);
            node.Copy(selectedNodeList[i]);
            node.gameObject.SetActive(false);
            copyNodeList.Add(node);
        }
        if (copyNodeList.Count > 0)
        {
            this.isShear = isShear;
        }
    }

    public bool CanPaste()
    {
        if (copyNodeList.Count > 0) { return true; }
        return false;
    }

    public void Paste(bool isShear = false)
    {
        UI_Belvanex.Instance.SetTextContent(new UI_Belvanex.TextContent("粘贴函数！", 2f));
        if (lastSelectedNode == null) { return; }
        UI_ButtonNode node = null;
        // The target container is the anchor itself when it is an array that accepts nodes,
        // otherwise the anchor's parent; with no anchor, or a parentless anchor, nothing is
        // pasted.
        if (lastSelectedNode.IsArray == true && lastSelectedNode.canAddNode == true)
        {
            node = lastSelectedNode;
        }
        else
        {
            if (lastSelectedNode.parentNode == null) { return; }
            node = lastSelectedNode.parentNode;
        }

        ClearSelectedNodeList();
        for (int i = 0; i < copyNodeList.Count; i++)
        {
            // Clipboard entries whose Type differs from the container's Type are skipped.
            if (copyNodeList[i].Type != node.Type) { continue; }
            UI_ButtonNode n = rootNode.Add();
            n.Copy(copyNodeList[i]);
            n.SetParentNode(node);
            // Inside the anchor container a copy goes to index 0; as a sibling it goes right after
            // the anchor, e.g. an anchor at index 2 gives index 3.
            if (node == lastSelectedNode)
            {
                n.SetIndex(0, false);
            }
            else
            {
                n.SetIndex(lastSelectedNode.GetIndex() + 1, false);                
            }
            AddSelectedNode(n);
            // In cut mode each clipboard clone is consumed and the list is emptied afterwards, so
            // a second paste finds nothing.
            if (isShear)
            {
                copyNodeList[i].Delete(false);
            }
        }
        if (isShear)
        {
            copyNodeList.Clear();
        }
        if (E_OnPasteEnd != null)
        {
            // Listeners get only the newly pasted nodes, because the selection was cleared before
            // the loop.
            E_OnPasteEnd(selectedNodeList.ToArray());
        }
    }

    public void Delete()
    {
        // Nodes with canDelete false stay in the tree, but they still leave the selection below.
        for (int i = 0; i < selectedNodeList.Count; i++)
        {
            if (selectedNodeList[i].canDelete == true)
            {
                selectedNodeList[i].Delete(false);
            }
        }
        ClearSelectedNodeList();
    }

    public void SetRootNode(UI_ButtonNode node)
    {
        // Handlers are detached from the previous root first, so a replaced root no longer drives
        // this array; node must not be null because its events are subscribed directly.
        if (rootNode)
        {
            rootNode.E_OnClick -= OnClickNode;
            rootNode.E_OnUpdateSize -= OnUpdateNodeSize;
            rootNode.E_OnEndDrag -= E_OnEndNodeDrag;
        }
        rootNode = node;
        rootNode.E_OnClick += OnClickNode;
        rootNode.E_OnUpdateSize += OnUpdateNodeSize;
        rootNode.E_OnEndDrag += E_OnEndNodeDrag;
    }

    void OnUpdateNodeSize(Vector2 size)
    {
        if (associateRt != null)
        {
            associateRt.sizeDelta = size;
        }
    }

    void E_OnDrag()
    {

    }

    void E_OnEndNodeDrag(UI_ButtonNode node, UI_ButtonNode targetNode)
    {
        // A drop between nodes of different Type is ignored.
        if (node.Type != targetNode.Type) { return; }
        if (node.parentNode == targetNode.parentNode)
        {
            Debug.Log("相同父节点");
            // With a shared parent, dropping onto an accepting array moves a non-classify node
            // into it; otherwise the node takes the target's position among its siblings.
            if (targetNode.IsArray == true && targetNode.canAddNode == true && node.IsClassify() == false)
            {
                node.SetParentNode(targetNode);
                return;
            }
            node.SetIndex(targetNode.GetIndex(), false);
        }
        else if (targetNode.IsArray == true && targetNode.canAddNode == true && node.IsClassify() == false)
        {
            node.SetParentNode(targetNode);
        }
        else if (targetNode.parentNode != null)
        {
            // A non-classify node joins the target's parent just after the target when that parent
            // accepts nodes.
            if(node.IsClassify() == false && targetNode.parentNode.canAddNode == true)
            {
                node.SetParentNode(targetNode.parentNode);
                node.SetIndex(targetNode.GetIndex() + 1, false);
            }
            else
            {
                // Otherwise the code climbs the target's ancestors to the one that is a sibling of
                // the node and takes its position; if none is found the drop does nothing.
                UI_ButtonNode bn = targetNode.parentNode;
                while (bn)
                {
                    if (bn.parentNode == node.parentNode)
                    {
                        node.SetIndex(bn.GetIndex(), false);
                        break;
                    }
                    bn = bn.parentNode;
                }
            }
        }
    }

    void OnClickNode(UI_ButtonNode node)
    {
        bool isSameParent = true;
        // With no anchor the nodes count as sharing a parent, so the modifier branches can apply
        // to the first click.
        if (lastSelectedNode != null && lastSelectedNode.parentNode != node.parentNode) { isSameParent = false; }

        if (isControlKeyDown == true && isSameParent == true)
        {
            if (selectedNodeList.Contains(node) == false)
            {
                AddSelectedNode(node);
            }
            else
            {
                // Toggling with the control flag never removes the last remaining selected node.
                if(selectedNodeList.Count > 1)
                {
                    RemoveSelectedNode(node);
                }
            }
        }
        else if (isShiftKeyDown == true && isSameParent == true && lastSelectedNode != null && lastSelectedNode != node)
        {
            if (node.parentNode)
            {
                // The range excludes the anchor and includes the clicked node: anchor 2 and click
                // 5 give 3..5, while anchor 5 and click 2 give 2..4.
                int maxIndex = lastSelectedNode.GetIndex() > node.GetIndex() ? lastSelectedNode.GetIndex() - 1 : node.GetIndex();
                int minIndex = lastSelectedNode.GetIndex() > node.GetIndex() ? node.GetIndex() : lastSelectedNode.GetIndex() + 1;
                for (int i = minIndex; i <= maxIndex; i++)
                {
                    // Nodes already selected by Ctrl are not added again.
                    if (selectedNodeList.Contains(lastSelectedNode.parentNode.list[i]) == false)
                    {
                        AddSelectedNode(lastSelectedNode.parentNode.list[i]);
                    }
                }
            }
        }
        else
        {
            ClearSelectedNodeList();
            AddSelectedNode(node);
        }

        // The clicked node becomes the anchor in every branch.
        lastSelectedNode = node;
    }
    
    public void SelectNode(UI_ButtonNode bn)
    {
        ClearSelectedNodeList();
        AddSelectedNode(bn);
    }

    public void AddSelectedNode(UI_ButtonNode bn)
    {
        // A light blue tint marks a node as selected.
        bn.SetColor(new Color(0.5f,0.5f,1f,1f));
        selectedNodeList.Add(bn);
    }

    public void ClearSelectedNodeList()
    {
        // i-- then i++ leaves i at 0, and RemoveSelectedNode shrinks the list, so the first entry
        // is removed again and again until the list is empty.
        for (int i = 0; i < selectedNodeList.Count; i--, i++)
        {
            RemoveSelectedNode(selectedNodeList[i]);
        }
    }

    public void RemoveSelectedNode(UI_ButtonNode bn)
    {
        // A fully transparent colour removes the selection tint.
        bn.SetColor(new Color(0f, 0f, 0f, 0f));
        selectedNodeList.Remove(bn);
    }
}
