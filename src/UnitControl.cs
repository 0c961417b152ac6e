/*
 * Keeps the selected units and forwards input to each; OnInput and OnInputAxis match PlayerInput's
 * D_Input and D_InputAxis, and SelectUnit replaces the selection with one unit.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitControl{
    public List<Unit> list = new List<Unit>();

    public void SelectUnit(Unit unit)
    {
        list.Clear();
        list.Add(unit);
    }

    public void AddUnit(Unit unit)
    {
        list.Add(unit);
    }

    public Unit GetUnit(int index)
    {
        // An index at or past the count returns null.
        if (list.Count > index)
            return list[index];
        return null;
    }
    
    public void OnInputAxis(Vector2 axis)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].OnPlayerInputAxis(axis);
        }
    }
    public void OnInput(ControlKey ck, int type)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].OnPlayerInput(ck, type);
        }
    }
}
