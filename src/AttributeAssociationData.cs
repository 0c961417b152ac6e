/*
 * Pairs an object id with its attribute array. Compare matches only ObjectData instances whose id
 * equals this id, and anything else returns false.
 */
using UnityEngine;
using Newtonsoft.Json;

public class AttributeAssociationData
{
    public string id;
    public ObjectAttributesDataArray oada = new ObjectAttributesDataArray();
    public bool Compare(object obj)
    {
        if(obj is ObjectData)
        {
            ObjectData od = (ObjectData)obj;
            if(id == od.id)
            {
                return true;
            }
        }
        return false;
    }
}
