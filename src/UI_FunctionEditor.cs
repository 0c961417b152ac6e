/*
 * A modal picker that builds a list of callable members from FunctionManager, filters it by event
 * mode, required return type and category, and turns the chosen member into a FunctionData whose
 * parameters the user then fills in. Create instantiates it and stores the callback and any
 * existing function. Start wires the widgets and builds the list, and each dropdown choice runs
 * OnSelectFunctionEnd, which rebuilds fd, copies values back from initFd, creates rows for
 * function-array parameters and writes a linked description. Confirming checks for null parameters
 * and hands fd to Callback; closing destroys the object. Static fields carry state between nested
 * editors: the last variable type and name, the last Level, and the flag that keeps condition
 * functions out of a comparison.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_FunctionEditor : MonoBehaviour
{
    /* 用于获取编辑的函数
     * 
     */
    public const string DEFAULT_VARIABLE_TYPE = "整数";
    public const string DEFAULT_VARIABLE_Name = "var";

    /// <summary>
    /// When true, the editor registers with UIManager while enabled and reacts to the confirm and
    /// return keys in Update; when false, neither happens.
    /// </summary>
    public bool useKey = true;

    /// <summary>
    /// Shared by every editor instance: SetVariableTypeEnd and SetVariableNameEnd overwrite these
    /// with the last chosen variable type and name, and they start at the two constants above.
    /// </summary>
    public static string useVariableType = DEFAULT_VARIABLE_TYPE;
    public static string useVariableName = DEFAULT_VARIABLE_Name;
    public delegate void D_Callback(FunctionData fd);
    public delegate void D_Callback_Var(VarData vd);
    public delegate void D_Callback_VarFrame(UI_VarFrame vf);

    /// <summary>
    /// Static, so a Level picked in one editor stays readable by other code until that editor
    /// closes; Close nulls it only when isSetLevel shows this editor wrote it.
    /// </summary>
    public static Level lastSetLevel;

    private bool isSetLevel;

    public FunctionData CurrentFunctionData { get { return fd; } }
    public FunctionData InitFd { get { return initFd; } }
    //传入参数
    public UI_Dropdown functionSelectFrame;
    public Dropdown typeSelectFrame;
    public InputField searchInputField;
    public Transform grid;
    public LinkImageText valueText;
    public Text ExplainText;

    private FunctionData fd;

    private FunctionData initFd;

    //传出参数
    public D_Callback De_OnSelectFunctionEnd;//当选择函数后调用

    public D_Callback_VarFrame De_OnClickVarFrame;
    public D_Callback_Var De_OnSetVar;

    public D_Callback Callback;

    private List<MethodInfo> functionList = new List<MethodInfo>();
    private List<MethodInfo> currentFunctionList = new List<MethodInfo>();
    private List<UI_VarFrame> varFrameList = new List<UI_VarFrame>();
    /// <summary>
    /// Candidate members, filled on the first UpdateFunctionFrame and reused afterwards, so the
    /// return type and comparison flag in force at that first call fix the candidates for this
    /// editor's lifetime.
    /// </summary>
    private List<FunctionInfo> functionInfoList = new List<FunctionInfo>();
    /// <summary>
    /// The subset shown in functionSelectFrame, kept in the same order as its options, so a
    /// dropdown value indexes straight into it.
    /// </summary>
    private List<FunctionInfo> currentFunctionInfoList = new List<FunctionInfo>();


    /// <summary>
    /// Required result type; when set, only members returning it (or object) are offered. It must
    /// be set before Start, because Start triggers the first list build.
    /// </summary>
    private System.Type returnType;
    /// <summary>
    /// Set by the caller: isEvent switches the list to event functions, isCondition forces
    /// returnType to bool in Start, and all three decide fd.type.
    /// </summary>
    public bool isEvent;
    public bool isCondition;
    public bool isReturnFunction;

    /// <summary>
    /// Guards the category dropdown so its options are appended only once.
    /// </summary>
    private bool isFunctionTypeInitEnd;

    private void OnEnable()
    {
        if (useKey)
        {
            UIManager.AddUI(gameObject);
        }
    }

    private void OnDisable()
    {
        if (useKey)
        {
            UIManager.RemoveUI(gameObject);
        }
    }

    private void Update()
    {
        if (UIManager.CurrentUI != this.gameObject || !useKey)
        {
            return;
        }

        if (XInput.IsPressConfirmKey())
        {
            OnClickYesButton();
        }
        else if (XInput.IsPressReturnKey())
        {
            OnClickNoButton();
        }
    }


    /// <summary>
    /// The category filter of the previous UpdateFunctionFrame call, compared with the next one to
    /// detect a category change.
    /// </summary>
    private string currentFunctionType;




    public static Dictionary<string, string> functionTypeDic = new Dictionary<string, string>()
    {
        { "Unit", "单位" },
        { "Player", "玩家" },
        { "Game", "游戏" },
        { "Camera", "摄像机" },
    };

    public static Dictionary<string, string> eventFunctionTypeDic = new Dictionary<string, string>()
    {
        
    };
    public static Dictionary<string, string> conditionFunctionTypeDic = new Dictionary<string, string>()
    {

    };
    /// <summary>
    /// Callback and initFd are stored before Start runs, so the first list build can preselect
    /// initFd's function.
    /// </summary>
    public static UI_FunctionEditor Create(D_Callback Callback, FunctionData initFd = null)
    {
        UI_FunctionEditor fe = OBJ.CreateUI("UI/UI_FunctionEditor", UI_GameEditor.GetInstance().canHideTransfrom).GetComponent<UI_FunctionEditor>();
        UI_Panel.Create(fe.transform, UI_Panel.PanelMode.Common);

        fe.Callback = Callback;
        fe.SetInitFunctionData(initFd);
        return fe;
    }

    
    /// <summary>
    /// Selects the first option whose text contains str; an empty string selects option 0, because
    /// every string contains the empty string.
    /// </summary>
    public void OnSearchStart(string str)
    {
        for (int i = 0; i < functionSelectFrame.options.Count; i++)
        {
            if (functionSelectFrame.options[i].text.Contains(str))
            {
                functionSelectFrame.value = i;
                break;
            }
        }
    }

    public void OnSelectTypeEnd(int index)
    {
        // Index 0 lists every category; any other index filters by that option's text, which
        // UpdateFunctionFrame built from FunctionClassInfoAttribute names.
        if (index == 0)
        {
            UpdateFunctionFrame();
        }
        else
        {
            UpdateFunctionFrame(typeSelectFrame.options[index].text);
        }
    }
    public void SetInitFunctionData(FunctionData fd)
    {
        initFd = fd;
    }




    //设置输出类型
    public static UI_FunctionEditor Create(D_Callback Callback, System.Type type)
    {
        UI_FunctionEditor fe = Create(Callback);
        // The type is set right after Create returns, before Start builds the list, so the filter
        // applies to the first build.
        fe.SetReturnType(type);
        return fe;
    }
    public void SetReturnType(System.Type type)
    {
        returnType = type;
    }

    /// <summary>
    /// Static, so it is set by the editor that picked BooleanComparison and read by the nested
    /// editor opened for its parameters, keeping condition functions out of a comparison; Close
    /// clears it.
    /// </summary>
    private static bool isForbiddenExpressionCondition;

    private void Start()
    {
        // Each widget is optional; listeners are attached only to the ones assigned.
        if (functionSelectFrame != null)
        {
            functionSelectFrame.E_OnSelectEnd += OnSelectFunctionEnd;
        }

        if (valueText != null)
        {
            valueText.onHrefClick.AddListener(OnHrefClick);
        }

        if (searchInputField != null)
        {
            searchInputField.onValueChanged.AddListener(OnSearchStart);
        }

        if (typeSelectFrame != null)
        {
            typeSelectFrame.onValueChanged.AddListener(OnSelectTypeEnd);
        }

        // Conditions always produce bool, which overrides any type given through SetReturnType.
        if (isCondition)
        {
            returnType = typeof(bool);
        }

        Load();
    }

    private void OnHrefClick(string str)
    {
        //打开超链接中变量编辑器
        if (fd == null)
        {
            return;
        }

        // The href is the parameter index written by UpdateHyperlink; if parsing fails, the error
        // is logged and index stays 0.
        int index = 0;

        try
        {
            index = int.Parse(str);
        }
        catch
        {
            Debug.LogError("超链接点击失败" + str);
        }
        // An index outside the parameter array is ignored.
        if (index >= fd.varDataArray.Length || index < 0)
        {
            return;
        }

        // Starts editing the parameter, notifies listeners, then attaches follow-up callbacks
        // chosen by the parameter's type.
        fd.varDataArray[index].Set();

        if (De_OnSetVar != null)
        {
            De_OnSetVar(fd.varDataArray[index]);
        }

        // Variable name, variable type and Level parameters get callbacks that copy their value
        // into the shared static fields; every parameter also gets UpdateHyperlink so the
        // description shows the new value.
        if (fd.varDataArray[index].type == typeof(VariableName).ToString())
        {
            fd.varDataArray[index].SetCallback_VarData(SetVariableNameEnd);
        }
        else if (fd.varDataArray[index].type == typeof(VariableType).ToString())
        {
            fd.varDataArray[index].SetCallback_VarData(SetVariableTypeEnd);
        }
        else if (fd.varDataArray[index].type == typeof(Level).ToString())
        {
            fd.varDataArray[index].SetCallback_VarData(SetLevelEnd);
        }

        fd.varDataArray[index].SetCallback(UpdateHyperlink);
    }

    private void Load()
    {
        UpdateFunctionFrame();
    }

    //更新下拉框中所有可用函数
    private void UpdateFunctionFrame(string functionType = null)
    {
        // Filter key passed to FunctionManager: "E" for event editors, "R" when a return type is
        // required, otherwise "A".
        string filterStr = null;
        if (isEvent)
        {
            filterStr = "E";
        }
        else if (returnType != null)
        {
            filterStr = "R";
        }
        else
        {
            filterStr = "A";
        }

        functionSelectFrame.ClearOptions();
        // The candidate list is built only while it is empty, so category switches reuse it and
        // only re-filter below.
        if (functionInfoList.Count <= 0)
        {
            FunctionInfo[] fiArray = FunctionManager.GetFunctionInfos(filterStr);
            for (int i = 0; i < fiArray.Length; i++)
            {
                // While an outer editor is filling in a BooleanComparison, ConditionFunction
                // members are skipped.
                if (isForbiddenExpressionCondition && fiArray[i].DeclaringType == typeof(ConditionFunction))//条件表达式内不可以放置表达式
                {
                    continue;
                }
                if (fiArray[i].methodInfo != null)
                {
                    // A method passes when no return type is required, or when its return type
                    // equals it or is object. For example, with returnType int, methods returning
                    // int or object are kept and void ones are dropped.
                    if (returnType == null || (returnType != null && (fiArray[i].methodInfo.ReturnType == returnType || fiArray[i].methodInfo.ReturnType == typeof(object))))
                    {
                        functionInfoList.Add(fiArray[i]);//根据返回值类型过滤
                    }
                }
                else if (fiArray[i].eventInfo != null)
                {
                    // Events are offered only when no return type is required.
                    if (returnType == null)
                    {
                        functionInfoList.Add(fiArray[i]);
                    }
                }
                else if (fiArray[i].fieldInfo != null)
                {
                    // Fields are offered only when a return type is required: a field of the same
                    // type, or an object-typed field unless a bool is wanted.
                    if (returnType != null)
                    {
                        if (fiArray[i].fieldInfo.FieldType == returnType || (fiArray[i].fieldInfo.FieldType == typeof(object) && returnType != typeof(bool)))
                        {
                            functionInfoList.Add(fiArray[i]);
                        }
                    }
                }
            }
        }

        // Category names come from the first FunctionClassInfoAttribute of each declaring type.
        // They are deduplicated in first-seen order and appended after any options already in
        // typeSelectFrame.
        if (typeSelectFrame != null && !isFunctionTypeInitEnd)
        {
            List<string> typeNames = new List<string>();
            for (int i = 0; i < functionInfoList.Count; i++)
            {
                FunctionClassInfoAttribute[] fciaArray = (FunctionClassInfoAttribute[])functionInfoList[i].DeclaringType.GetCustomAttributes(typeof(FunctionClassInfoAttribute), false);
                if (fciaArray != null && fciaArray.Length > 0 && !typeNames.Contains(fciaArray[0].Name))
                {
                    typeNames.Add(fciaArray[0].Name);
                }
            }
            for (int i = 0; i < typeNames.Count; i++)
            {
                Dropdown.OptionData od = new Dropdown.OptionData();
                od.text = typeNames[i];
                typeSelectFrame.options.Add(od);
            }
            typeNames.Clear();
            typeNames = null;
            isFunctionTypeInitEnd = true;
        }

        // Rebuilt on every call; option i and currentFunctionInfoList[i] are added together so
        // they stay aligned.
        currentFunctionInfoList.Clear();
        for (int i = 0; i < functionInfoList.Count; i++)
        {
            string functionName = functionInfoList[i].Name;
            FunctionClassInfoAttribute[] typeAttributesArray = (FunctionClassInfoAttribute[])functionInfoList[i].DeclaringType.GetCustomAttributes(typeof(FunctionClassInfoAttribute), false);
            FunctionClassInfoAttribute typeAttributes = null;
            if (typeAttributesArray != null && typeAttributesArray.Length > 0)
            {
                typeAttributes = typeAttributesArray[0];
            }
            // With a category given, members whose declaring type has no category attribute, or
            // has another category name, are dropped.
            if (functionType != null)
            {
                if (typeAttributes == null)
                {
                    continue;
                }

                if (typeAttributes.Name != functionType)
                {
                    continue;
                }
            }

            currentFunctionInfoList.Add(functionInfoList[i]);
            // The display name is the FunctionInfoAttribute name if present, otherwise the member
            // name, and it is then prefixed with the category: a function Kill in category Unit
            // shows as "[Unit] - Kill".
            FunctionInfoAttribute[] atts = (FunctionInfoAttribute[])functionInfoList[i].memberInfo.GetCustomAttributes(typeof(FunctionInfoAttribute), true);
            if (atts != null && atts.Length > 0)
            {
                functionName = atts[0].Name;
            }

            if (typeAttributes != null)
            {
                functionName = "[" + typeAttributes.Name + "] - " + functionName;
            }

            Dropdown.OptionData od = new Dropdown.OptionData();
            od.text = functionName;
            functionSelectFrame.options.Add(od);

            // When an existing function is being edited, its entry is matched by member name and
            // declaring type name and then selected.
            if (initFd != null && initFd.name == functionInfoList[i].Name && initFd.declaringType == functionInfoList[i].DeclaringType.Name)
            {
                functionSelectFrame.value = currentFunctionInfoList.Count - 1;
            }
        }
        if (functionSelectFrame.options.Count > 0)
        {
            // Resets to the first option when nothing past option 0 was chosen or when the
            // category changed, since the old index would point into a different list.
            if (functionSelectFrame.value == 0 || currentFunctionType != functionType)
            {
                functionSelectFrame.value = 0;
            }
        }
        else
        {
            // An empty list disables the dropdown and writes a notice into its caption.
            functionSelectFrame.interactable = false;
            functionSelectFrame.captionText.text = "无可用函数！";
        }

        currentFunctionType = functionType;
    }

    //当选择方法时执行
    public void OnSelectFunctionEnd(int index)
    {
        // Reads the dropdown's value rather than the index argument, and refreshes the caption to
        // the chosen option's text.
        functionSelectFrame.captionText.text = functionSelectFrame.options[functionSelectFrame.value].text;

        // fd is created on the first selection and reused through Set afterwards, so the same
        // object persists across choices.
        if (fd == null)
        {
            fd = new FunctionData(currentFunctionInfoList[functionSelectFrame.value]);
        }
        else
        {
            fd.Set(currentFunctionInfoList[functionSelectFrame.value]);
        }

        // Picking BooleanComparison outside a return-function editor raises the static flag that
        // nested editors read when building their list; any other pick clears it.
        if (!isReturnFunction && fd.declaringType == typeof(ConditionFunction).Name && fd.name == "BooleanComparison")
        {
            isForbiddenExpressionCondition = true;
        }
        else
        {
            isForbiddenExpressionCondition = false;
        }

        // The kind code is chosen in this order: event, condition, return, then "A".
        if (isEvent)
        {
            fd.type = "E";
        }
        else if (isCondition)
        {
            fd.type = "C";
        }
        else if (isReturnFunction)
        {
            fd.type = "R";
        }
        else
        {
            fd.type = "A";
        }


        if (ExplainText != null)
        {
            if (fd.GetFunctionInfoAttribute() != null)
            {
                ExplainText.text = fd.GetFunctionInfoAttribute().Explain;
            }
            else
            {
                ExplainText.text = "无函数说明！";
            }
        }

        for (int i = 0; i < fd.varDataArray.Length; i++)
        {
            if (fd.varDataArray[i].GetType() == typeof(VariableType))
            {
                SetVariableTypeEnd(fd.varDataArray[i]);
            }
        }

        // When the chosen function has initFd's name, parameter values are copied from initFd by
        // matching parameter name, provided both declaring types agree; unmatched parameters keep
        // their new values.
        if (initFd != null)
        {
            if (fd.name == initFd.name)
            {
                for (int a = 0; a < fd.varDataArray.Length; a++)
                {
                    for (int b = 0; b < initFd.varDataArray.Length; b++)
                    {
                        if (fd.varDataArray[a].name == initFd.varDataArray[b].name && fd.declaringType == initFd.declaringType)//变量数组同名和同类赋值
                        {
                            //写入旧的数据
                            fd.varDataArray[a].Copy(initFd.varDataArray[b]);

                            // A copied Level parameter also updates lastSetLevel.
                            if (initFd.varDataArray[b].GetType() == typeof(Level))
                            {
                                SetLevelEnd(initFd.varDataArray[b]);
                            }

                            break;
                        }
                    }
                }
            }
        }
        //删除变量框
        for (int i = 0; i < varFrameList.Count; i++)
        {
            // Reparenting takes each frame out of grid at once; Destroy only removes it at the end
            // of the frame, and the grid height computed at the end of this method counts
            // grid.childCount.
            varFrameList[i].transform.SetParent(transform);
            Destroy(varFrameList[i].gameObject);
        }
        varFrameList.Clear();
        //函数数据集变量用变量框编辑
        for (int i = 0; i < fd.varDataArray.Length; i++)
        {
            // Only FunctionDataArray parameters, or types derived from it, get a row in grid; all
            // other parameters are edited through the description links.
            if (typeof(FunctionDataArray).IsAssignableFrom(fd.varDataArray[i].GetType()))
            {
                varFrameList.Add(UI_VarFrame.Create(fd.varDataArray[i], grid));
            }
        }

        // The linked description needs the attribute's Text; without it, any old text is cleared.
        if (fd.GetFunctionInfoAttribute() != null && fd.GetFunctionInfoAttribute().Text != null)
        {
            UpdateHyperlink();
        }
        else if (valueText.text != string.Empty)
        {
            valueText.text = string.Empty;
        }

        // Listeners receive fd after its values and kind are set; the grid is then resized to one
        // cell height per child.
        if (De_OnSelectFunctionEnd != null)
        {
            De_OnSelectFunctionEnd(fd);
        }

        ((RectTransform)grid).sizeDelta = new Vector2(((RectTransform)grid).sizeDelta.x, grid.GetComponent<GridLayoutGroup>().cellSize.y * grid.childCount);
    }

    private void SetLevelEnd(VarData vd)
    {
        // Stores the parameter's value as the static lastSetLevel and marks this editor as its
        // owner, so Close can clear it.
        lastSetLevel = (Level)vd.Get(false);
        isSetLevel = true;

    }

    private void SetVariableNameEnd(VarData vd)
    {
        useVariableName = vd.Value;
    }

    //设置当前变量类型
    private void SetVariableTypeEnd(VarData vd)
    {
        // Stores the chosen type and empties every parameter of type VarData, so variables picked
        // for the previous type do not remain.
        useVariableType = vd.Value;
        for (int i = 0; i < fd.varDataArray.Length; i++)
        {
            if (fd.varDataArray[i].type == typeof(VarData).ToString())
            {
                fd.varDataArray[i].SetToNull();//抹除之前的变量
            }
        }
    }

    //更新下面函数描述(超链接)
    private void UpdateHyperlink()
    {
        // The Text is split on '·' into segments, and segment i comes before parameter i's link.
        // With segments "Kill" and "after" and parameters whose texts are Hero and 3, the result
        // is " Kill <a href=0>Hero</a> after <a href=1>3</a> ".
        string[] strArray = Tool.SplitString(fd.GetFunctionInfoAttribute().Text, '·');
        string str = " ";
        // An empty split falls back to the whole text as one segment.
        if (strArray.Length <= 0)
        {
            strArray = new string[1];
            strArray[0] = fd.GetFunctionInfoAttribute().Text;
        }
        for (int i = 0; i < strArray.Length; i++)
        {
            // Segments beyond the parameter count are appended without links.
            if (i > fd.varDataArray.Length - 1)
            {
                str += strArray[i];
            }
            else
            {
                string varText = fd.varDataArray[i].GetText(false).Replace(" ", string.Empty);
                // Function-array parameters get no link; their rows in grid open them.
                if (fd.varDataArray[i].GetType() != typeof(FunctionDataArray) && fd.varDataArray[i].GetType().BaseType != typeof(FunctionDataArray))
                {
                    str += strArray[i] + " <a href=" + i + ">" + varText + "</a> ";
                }
                else
                {
                    str += strArray[i];
                }
            }
        }
        valueText.text = str;

    }

    //当点击变量框时执行
    public void OnClickVarFrame(UI_VarFrame vf)
    {
        // The callback redraws the frame from its data; editing then starts, and listeners are
        // told which frame was clicked.
        vf.vd.SetCallback(() => vf.Set(vf.vd));
        vf.vd.Set();
        if (De_OnClickVarFrame != null)
        {
            De_OnClickVarFrame(vf);
        }
    }

    public void OnClickYesButton()
    {
        if (fd != null)
        {
            if (fd.varDataArray != null)
            {
                for (int i = 0; i < fd.varDataArray.Length; i++)
                {
                    // Any parameter with a null value that is not a function blocks confirmation:
                    // a message is shown and the editor stays open.
                    if (fd.varDataArray[i].IsNullValue() && !fd.varDataArray[i].IsFunction())
                    {
                        UI_Belvanex.Instance.SetTextContent(new UI_Belvanex.TextContent("函数中不能带有Null的变量", 2));
                        return;
                    }
                }
            }
        }
        // Callback receives fd, which is still null if no function was ever selected.
        if (Callback != null)
        {
            Callback(fd);

        }
        Close();
    }

    public void OnClickNoButton()
    {
        Close();
    }

    private void Close()
    {
        // Clears the static comparison flag so later editors list condition functions again, and
        // releases lastSetLevel only if this editor set it.
        isForbiddenExpressionCondition = false;
        if (isSetLevel)
        {
            UI_FunctionEditor.lastSetLevel = null;
        }
        Destroy(this.gameObject);
    }

}
