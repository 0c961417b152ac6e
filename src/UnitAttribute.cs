/*
 * Holds a unit's hit points as a double, with no other logic.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;

public class UnitAttribute
{
    public double hp;
}
