/*
 * A modal text box built from a UI prefab and shown in a common UI_Panel. For integer and decimal
 * modes it filters the text as it is typed and normalizes it on confirm. Confirm and cancel store
 * the result in static fields, then raise an EventManager event, so trigger scripts can read the
 * text after OnInputEnd has subscribed them. An optional callback gets the text on confirm. The
 * InputEnd delegate gets the normalized text whenever editing ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_TextInputBox : MonoBehaviour
{
    /// <summary>
    /// Results of the latest confirm or cancel, shared by all boxes.
    /// </summary>
    public static string lastInputText;
    public static bool lastInputIsCancel;
    public Text labelText;
    public InputField inputField;

    public string labelPrefix = string.Empty;
    public D_Callback Callback;
    public D_Callback InputEnd;

    /// <summary>
    /// Drives the filtering in OnInput and InputCheck; the InputField's own content type is not
    /// set.
    /// </summary>
    InputField.ContentType contentType;
    static List<char> numberTextList = new List<char>()
    {
        '0','1','2','3','4','5','6','7','8','9'
    };

    void Start()
    {
        // onEndEdit resolves to the string overload of OnInputEnd, not the static trigger
        // registration.
        inputField.onEndEdit.AddListener(OnInputEnd);
        inputField.onValueChanged.AddListener(OnInput);
    }

    [FunctionInfo(Name = "输入结束", Type = "E")]
    public static void OnInputEnd(TriggerData td)
    {
        // Subscribes td.Run to the event that both OnConfirm and OnCancel raise.
        EventManager.GetInstance().E_OnTextInputBoxInputEnd += td.Run;
    }

    [FunctionInfo(Name = "最后输入的文本", Type = "R")]
    public static string LastInputText() { return lastInputText; }

    [FunctionInfo(Name = "最后输入被取消", Type = "R")]
    public static bool LastInputIsCancel() { return lastInputIsCancel; }

    [FunctionInfo(Name = "创建", Text = "创建一个文本输入框，标题为·内容为·输入方式为·")]
    public static UI_TextInputBox Create_T(string label = "文本输入框", string text = "请输入一段文本", InputField.ContentType ct = InputField.ContentType.Standard)
    {
        return Create(null, label, text, ct);
    }

    public static UI_TextInputBox Create(D_Callback callback, string labelPrefix = "", string text = "", InputField.ContentType ct = InputField.ContentType.Standard)
    {
        if (text == null) { text = string.Empty; }

        UI_TextInputBox ui_tib = OBJ.CreateUI("UI/UI_TextInputBox").GetComponent<UI_TextInputBox>();
        // labelPrefix must be set before SetInputType, which builds the label from it.
        ui_tib.labelPrefix = labelPrefix;
        ui_tib.SetInputType(ct);
        ui_tib.inputField.text = text;
        ui_tib.Callback = callback;

        // Selects the field so typing goes to it at once.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(ui_tib.inputField.gameObject);
        UI_Panel.Create(ui_tib.transform, UI_Panel.PanelMode.Common);
        return ui_tib;
    }

    public void SetInputType(InputField.ContentType ct)
    {
        // Only Standard enables multi-line entry. Other content types outside these three leave
        // the label text as it was.
        if (ct == InputField.ContentType.Standard)
        {
            labelText.text = labelPrefix + " - [文本输入]";
            inputField.lineType = InputField.LineType.MultiLineNewline;
        }
        else if (ct == InputField.ContentType.IntegerNumber)
        {
            labelText.text = labelPrefix + " - [整数输入]";
        }
        else if (ct == InputField.ContentType.DecimalNumber)
        {
            labelText.text = labelPrefix + " - [小数输入]";
        }

        contentType = ct;
    }

    public void OnConfirm()
    {
        // The statics are set before the event fires, so listeners can read them. The callback
        // then gets the same normalized text.
        lastInputIsCancel = false;
        lastInputText = InputCheck(inputField.text);
        EventManager.GetInstance().OnTextInputBoxInputEnd();
        if (Callback != null) { Callback(lastInputText); }
        Close();
    }

    void OnInput(string str)
    {
        if (contentType == InputField.ContentType.IntegerNumber || contentType == InputField.ContentType.DecimalNumber)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
            char[] charArray = str.ToCharArray();
            bool hasDot = false;
            int caretPosition = inputField.caretPosition;

            // Keeps digits, a '-' only at index 0 and, in decimal mode, one '.' whose preceding
            // typed character is a digit. Example in decimal mode: -1a2.3.4 becomes -12.34.
            for (int i = 0; i < charArray.Length; i++)
            {
                if (((charArray[i] == '-' && i == 0) ||
                    numberTextList.Contains(charArray[i])) ||
                    ((contentType == InputField.ContentType.DecimalNumber && hasDot == false) &&
                    charArray[i] == '.' && i > 0 && numberTextList.Contains(charArray[i - 1])))
                {
                    sb.Append(charArray[i]);
                    if (charArray[i] == '.') { hasDot = true; }
                }
            }

            if (sb.Length <= 0)
            {
                inputField.text = string.Empty;
            }
            else
            {
                // Assigning the text raises onValueChanged again, but filtering an already
                // filtered string leaves it unchanged.
                inputField.text = sb.ToString();
            }

            // Moves the caret back by the number of removed characters: caret 8 in an 8-character
            // string that filters to 6 characters ends at 6.
            inputField.caretPosition = caretPosition - (charArray.Length - inputField.text.Length);
        }
    }

    public string InputCheck(string str)
    {
        string reStr = str;

        // Any parse failure, including empty text or a lone '-', gives "0". A successful parse
        // drops leading zeros: "007" gives "7" and "1.50" gives "1.5".
        if (contentType == InputField.ContentType.IntegerNumber)
        {
            try
            {
                reStr = int.Parse(str).ToString();
            }
            catch
            {
                reStr = "0";
            }
        }
        else
        if (contentType == InputField.ContentType.DecimalNumber)
        {
            try
            {
                reStr = float.Parse(str).ToString();
            }
            catch
            {
                reStr = "0";
            }
        }

        return reStr;
    }

    public void OnInputEnd(string str)
    {
        string reStr = InputCheck(str);

        // InputEnd gets the normalized text, but the field keeps what was typed.
        if (InputEnd != null) { InputEnd(reStr); }
    }

    public void OnCancel()
    {
        lastInputIsCancel = true;
        // A cancel stores the raw field text without InputCheck.
        lastInputText = inputField.text;
        EventManager.GetInstance().OnTextInputBoxInputEnd();
        Close();
    }

    public void Close() { Destroy(gameObject); }

    public delegate void D_Callback(string str);
}
