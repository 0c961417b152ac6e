using UnityEngine;

public class PlaceUnitDataArray
{
    public PlaceUnitData[] pudArray;

    /// <summary>
    /// Copies each unit's current transform and renderer state into its data before collecting it.
    /// The rotate and size setters then null out values that equal the defaults.
    /// </summary>
    public static PlaceUnitDataArray Create(Level level)
    {
        PlaceUnit[] pu = level.puList.ToArray();
        Debug.Log(pu.Length);

        PlaceUnitDataArray pdArray = new PlaceUnitDataArray();
        pdArray.pudArray = new PlaceUnitData[pu.Length];
     
        for (int i = 0; i < pdArray.pudArray.Length; i++)
        {
            pu[i].pud.pos = VectorData.Create(pu[i].transform.localPosition);
            pu[i].pud.rotate = VectorData.Create(pu[i].transform.eulerAngles);
            pu[i].pud.size = VectorData.Create(pu[i].pus.spriteSize);
            pu[i].pud.flipX = pu[i].pus.sr.flipX;
            pu[i].pud.flipY = pu[i].pus.sr.flipY;
            // An empty attribute array is dropped, so only non-empty arrays are saved.
            if (pu[i].pud.oada != null && pu[i].pud.oada.oadArray.Length <= 0)
            {
                pu[i].pud.oada = null;
            }
            pu[i].SetLevel(level);
            pdArray.pudArray[i] = pu[i].pud;
        }


        return pdArray;
    }
}
