/*
 * Maps attribute names to runtime types; the table holds only the "unitID" entry, and the lookup
 * returns null for any name not in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  数据类型
/// </summary>
public class AttributeData
{
    public static Dictionary<string,Type> attributeTypeDic = new Dictionary<string,Type> {
        { "unitID",typeof(PlaceUnit) },
    };

    public static Type GetAttributeType( string attributeName )
    {
        if( attributeTypeDic.ContainsKey( attributeName))
        {
            return attributeTypeDic[attributeName];
        }
        return null;
    }
}
