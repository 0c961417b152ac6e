/*
 * Holds references to the editor's toolbar buttons and caches the UI_GameEditor singleton in
 * Awake; its Update body is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EditorKeyboardShortcuts : MonoBehaviour
{
    public Button createButton;
    public Button saveButton;
    public Button loadButton;
    public Button testButton;
    public Button moveUnitButton;
    public Button editUnitButton;
    public Button editUnitTypeButton;
    public Button deleteUnitButton;
    UI_GameEditor ge;

    bool pressCtrl = false;
    bool selectIF = false;

    void Awake()
    {
        // Fetched in Awake, so the reference is set before this component's Start or Update runs.
        ge = UI_GameEditor.GetInstance();
    }

    void Update ()
    {
        
    }
}
