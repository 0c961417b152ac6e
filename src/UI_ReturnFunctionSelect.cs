/*
 * Hooks the Dropdown on its own GameObject so each selection calls SelectReturnFunction with the
 * chosen index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_ReturnFunctionSelect : MonoBehaviour
{
    Dropdown dd;

    // Use this for initialization
    void Awake()
    {
        dd = GetComponent<Dropdown>();
        dd.onValueChanged.AddListener(SelectReturnFunction);
    }

    public void SetReturnType(Type type)
    {
    }

    void SelectReturnFunction(int index)
    {
    }
}
