/*
 * Keeps attribute arrays keyed by object id in two places: the public aads array, and a private
 * list of internal entries that never enters aads. Lookups search aads first, then the internal
 * list. On request, a lookup can create a missing entry in aads.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class AttributeAssociationDataArray
{
    public AttributeAssociationData[] aads = new AttributeAssociationData[] { };
    List<AttributeAssociationData> list = new List<AttributeAssociationData>();
    List<AttributeAssociationData> internalList = new List<AttributeAssociationData>();
    public ObjectAttributesDataArray AddInternalObjectAttributeDataArray(object obj)
    {
        AttributeAssociationData aad = new AttributeAssociationData();
        if (obj is ObjectData)
        {
            aad.id = ((ObjectData)obj).id;
        }
        internalList.Add(aad);
        return aad.oada; 
    }
    public ObjectAttributesDataArray AddObjectAttributeDataArray(object obj)
    {
        AttributeAssociationData aad = new AttributeAssociationData();
        // list is a scratch buffer: aads is copied into it, the new entry appended, and the array
        // rebuilt. No check for an existing entry is made, so adding twice for one object leaves
        // two entries and lookups return the first.
        list.Clear();
        for (int i = 0; i < aads.Length; i++)
        {
            list.Add(aads[i]);
        }
        list.Add(aad);
        // Objects that are not ObjectData get an entry with a null id.
        if (obj is ObjectData)
        {
            aad.id = ((ObjectData)obj).id;
        }
        aads = list.ToArray();
        return aad.oada;
    }
    public ObjectAttributesDataArray GetObjectAttributeDataArray(object obj, bool autoCreate = false)
    {
        for (int i = 0; i < aads.Length; i++)
        {
            if (aads[i].Compare(obj))
            {
                return aads[i].oada;
            }
        }
        for(int i = 0; i < internalList.Count; i++)
        {
            if (internalList[i].Compare(obj))
            {
                return internalList[i].oada;
            }
        }
        if (autoCreate)
        {
            return AddObjectAttributeDataArray(obj);
        }
        return null;
    }
}
