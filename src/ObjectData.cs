/*
 * Base fields shared by data records, with index starting at -1. The internal-data and edit flags
 * sit in private fields behind JsonIgnore properties, so JSON leaves them out.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ObjectData
{
    public string name;
    public string classify;
    public string id;
    private bool isInternalData;
    public int index = -1;
    private bool canEdit = true;


    [JsonIgnore]
    public bool IsInternalData
    {
        set { isInternalData = value; }
        get {return isInternalData ;}
    
    }
    [JsonIgnore]
    public bool CanEdit
    {
        set { canEdit = value;}
        get { return canEdit; }
    }

}
