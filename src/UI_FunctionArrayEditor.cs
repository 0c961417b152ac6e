/*
 * Edits an ordered list of FunctionData, each shown as a UI_FunctionFrame in a grid. Frames can be
 * added through a function editor after the last selected frame. They can be selected singly, with
 * left Control or as a left Shift range, and can be moved as a block, revised by double click or
 * deleted. functionFrameList is kept sorted by sibling index, so its indices match grid order. The
 * yes button copies that order into a new FunctionDataArray, passes it to Callback and destroys
 * the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_FunctionArrayEditor : MonoBehaviour {
    public GridLayoutGroup grid;
    /// <summary>
    /// isEvent and isCondition are copied to each function editor opened here. SetFunctionDataArray
    /// sets them for arrays of type "E" or "C".
    /// </summary>
    public bool isEvent = false;
    public bool isCondition = false;
    private List<UI_FunctionFrame> functionFrameList = new List<UI_FunctionFrame>();
    private List<UI_FunctionFrame> selectFunctionFrameList = new List<UI_FunctionFrame>();
    /// <summary>
    /// ClearSelectFunctionFrame keeps this reference, so new functions are inserted after it and a
    /// repeated click on it can count as a double click.
    /// </summary>
    private UI_FunctionFrame lastSelectFunctionFrame = null;
    public delegate void D_Callback(FunctionDataArray fda);
    public D_Callback Callback;
    private float doubleClickMaxTime = 0.25f;
    /// <summary>
    /// Seconds since the click that opened the double-click window, or -1 when no window is open.
    /// FixedUpdate closes the window after doubleClickMaxTime.
    /// </summary>
    private float doubleClickMaxTime_ = -1;
    void FixedUpdate() {
        if (doubleClickMaxTime_ >= 0) {
            doubleClickMaxTime_ += Time.fixedDeltaTime;
            if (doubleClickMaxTime_ >= doubleClickMaxTime) {
                doubleClickMaxTime_ = -1;
            }
        }
    }
    public void SelectFunctionFrame(UI_FunctionFrame ff) {
        if (!this.selectFunctionFrameList.Contains(ff)) {
            this.selectFunctionFrameList.Add(ff);
            ff.image.color = new Color(0.5f, 0.5f, 1f);
            this.lastSelectFunctionFrame = ff;
        }
    }
    public void ClearSelectFunctionFrame() {
        for (int i = 0; i < this.selectFunctionFrameList.Count; i++) {
            this.selectFunctionFrameList[i].image.color = new Color(1f, 1f, 1f, 0f);
        }
        this.selectFunctionFrameList.Clear();
    }
    public void CancelSelectFunctionFrame(UI_FunctionFrame ff) {
        if (this.selectFunctionFrameList.Contains(ff)) {
            this.selectFunctionFrameList.Remove(ff);
            ff.image.color = new Color(1f, 1f, 1f, 0f);
            if (this.lastSelectFunctionFrame == ff) {
                this.lastSelectFunctionFrame = null;
            }
        }
    }
    public void AddFunction() {
        UI_FunctionEditor fe = UI_FunctionEditor.Create(OnAddFunction);
        fe.isEvent = this.isEvent;
        fe.isCondition = this.isCondition;
    }
    void OnAddFunction(FunctionData fd) {
        UI_FunctionFrame ff = UI_FunctionFrame.Create(fd, this.grid.transform);
        ff.E_OnClick += OnClickFunctionFrame;
        ff.E_OnClickDelete += OnClickDeleteFunctionFrame;
        this.functionFrameList.Add(ff);
        if (this.lastSelectFunctionFrame != null) {
            // Places the new frame right after the last selected one. When an array is loaded,
            // each added frame becomes the last selected, so entries A, B, C keep that order.
            ff.transform.SetSiblingIndex(this.lastSelectFunctionFrame.transform.GetSiblingIndex() + 1);
            SortFunctionFrameList();
        }
        ClearSelectFunctionFrame();
        SelectFunctionFrame(ff);
    }
    public static UI_FunctionArrayEditor Create(D_Callback Callback, FunctionDataArray fdArray = null) {
        UI_FunctionArrayEditor ufae = OBJ.CreateUI("UI/UI_FunctionArrayEditor", UI_GameEditor.GetInstance().canHideTransfrom).GetComponent<UI_FunctionArrayEditor>();
        ufae.Callback = Callback;
        ufae.SetFunctionDataArray(fdArray);
        return ufae;
    }
    public void SetFunctionDataArray(FunctionDataArray fdArray) {
        if (fdArray != null) {
            if (fdArray.type == "E") {
                this.isEvent = true;
            } else if (fdArray.type == "C") {
                this.isCondition = true;
            }
            if (fdArray.fdArray != null) {
                for (int i = 0; i < fdArray.fdArray.Length; i++) {
                    OnAddFunction(fdArray.fdArray[i]);
                }
            }
        }

    }
    /// <summary>
    /// Updates whichever frame is last selected when the editor returns.
    /// </summary>
    void OnReviseFunction(FunctionData fd) {
        if (this.lastSelectFunctionFrame != null) {
            this.lastSelectFunctionFrame.Set(fd);
        }
    }
    private void OnClickDeleteFunctionFrame(UI_FunctionFrame ff) {
        CancelSelectFunctionFrame(ff);
        this.functionFrameList.Remove(ff);
        Destroy(ff.gameObject);
    }
    public void DeleteFunctionFrame() {
        for (int i = 0; i < this.selectFunctionFrameList.Count; i++) {
            this.functionFrameList.Remove(this.selectFunctionFrameList[i]);
            Destroy(this.selectFunctionFrameList[i].gameObject);
        }
        this.selectFunctionFrameList.Clear();
    }
    void OnClickFunctionFrame(UI_FunctionFrame ff) {
        // Control toggles a frame's selection but never removes the only selected frame.
        if (Input.GetKey(KeyCode.LeftControl)) {
            if (!this.selectFunctionFrameList.Contains(ff)) {
                SelectFunctionFrame(ff);
            } else if (this.selectFunctionFrameList.Count > 1) {
                CancelSelectFunctionFrame(ff);
            }
        } else if (Input.GetKey(KeyCode.LeftShift) && this.selectFunctionFrameList.Count > 0 && ff != this.selectFunctionFrameList[0]) {
            int min, max;
            UI_FunctionFrame firstFrame = this.selectFunctionFrameList[0];
            ClearSelectFunctionFrame();
            SelectFunctionFrame(firstFrame);
            if (firstFrame.transform.GetSiblingIndex() < ff.transform.GetSiblingIndex()) {
                min = firstFrame.transform.GetSiblingIndex();
                max = ff.transform.GetSiblingIndex();
            } else {
                min = ff.transform.GetSiblingIndex();
                max = firstFrame.transform.GetSiblingIndex();
            }
            for (int i = min; i <= max; i++) {
                if (firstFrame != this.functionFrameList[i]) {
                    SelectFunctionFrame(this.functionFrameList[i]);
                }
            }
        } else {
            // A click on a different frame selects only that frame and opens the window. A repeat
            // click opens the editor when the timer is above zero and at most doubleClickMaxTime,
            // so at least one FixedUpdate must pass between the clicks.
            if (this.lastSelectFunctionFrame != ff) {
                this.doubleClickMaxTime_ = 0;
                ClearSelectFunctionFrame();
                SelectFunctionFrame(ff);
            } else {
                if (this.doubleClickMaxTime_ < 0) {
                    this.doubleClickMaxTime_ = 0;
                }
                if (this.doubleClickMaxTime_ > 0 && this.doubleClickMaxTime_ <= this.doubleClickMaxTime) {
                    UI_FunctionEditor fe = UI_FunctionEditor.Create(OnReviseFunction, ff.fd);
                    fe.isEvent = this.isEvent;
                    fe.isCondition = this.isCondition;
                }
            }
        }
    }
    public void OnClickYesButton() {
        SortFunctionFrameList();
        FunctionDataArray fda = new FunctionDataArray();
        fda.fdArray = new FunctionData[functionFrameList.Count];
        for (int i = 0; i < functionFrameList.Count; i++) {
            fda.fdArray[i] = functionFrameList[i].fd;
        }
        if (this.Callback != null) {
            this.Callback(fda);
        }
        Close();
    }
    /// <summary>
    /// Exchange sort by sibling index. It also changes which frame Shift treats as the anchor.
    /// </summary>
    private void SortSelectFunctionFrameList() {
        for (int i = 0; i < selectFunctionFrameList.Count; i++) {
            for (int j = i + 1; j < selectFunctionFrameList.Count; j++) {
                if (selectFunctionFrameList[j].transform.GetSiblingIndex() < selectFunctionFrameList[i].transform.GetSiblingIndex()) {
                    UI_FunctionFrame ff = selectFunctionFrameList[j];
                    selectFunctionFrameList[j] = selectFunctionFrameList[i];
                    selectFunctionFrameList[i] = ff;
                }
            }
        }
    }
    private void SortFunctionFrameList() {
        for (int i = 0; i < functionFrameList.Count; i++) {
            for (int j = i + 1; j < functionFrameList.Count; j++) {
                if (functionFrameList[j].transform.GetSiblingIndex() < functionFrameList[i].transform.GetSiblingIndex()) {
                    UI_FunctionFrame ff = functionFrameList[j];
                    functionFrameList[j] = functionFrameList[i];
                    functionFrameList[i] = ff;
                }
            }
        }
    }
    /// <summary>
    /// Moves the selection by index steps, where a negative value moves up. Nothing happens when
    /// nothing is selected or when the selection already touches that edge.
    /// </summary>
    public void MoveFunctionFrame(int index) {
        if (selectFunctionFrameList.Count <= 0) {
            return;
        }
        SortSelectFunctionFrameList();
        if (index < 0) {
            if (this.selectFunctionFrameList[0].transform.GetSiblingIndex() <= 0) {
                return;
            }
            // Frames move top first when going up and bottom first when going down, so none jumps
            // over another selected frame. Siblings 2 and 3 moved by -1 end at 1 and 2.
            for (int i = 0; i < selectFunctionFrameList.Count; i++) {
                this.selectFunctionFrameList[i].transform.SetSiblingIndex(this.selectFunctionFrameList[i].transform.GetSiblingIndex() + index);
            }
        } else if (index > 0) {
            if (this.selectFunctionFrameList[this.selectFunctionFrameList.Count - 1].transform.GetSiblingIndex() >= this.functionFrameList.Count - 1) {
                return;
            }
            for (int i = this.selectFunctionFrameList.Count - 1; i >= 0; i--) {
                this.selectFunctionFrameList[i].transform.SetSiblingIndex(this.selectFunctionFrameList[i].transform.GetSiblingIndex() + index);
            }
        }

        // Toggling the grid makes it lay out the children again in their new order. The re-sort
        // restores the link between list index and sibling index.
        this.grid.enabled = false;
        this.grid.enabled = true;
        SortFunctionFrameList();
    }
    public void OnClickNoButton() {
        Close();
    }
    private void Close() {
        Destroy(this.gameObject);
    }
}
