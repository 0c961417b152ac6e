/*
 * Builds the saved list of placed units from level.puList. It first copies each unit's local
 * position, rotation, sprite size and flip flags into that unit's own PlaceUnitData, then stores
 * those same objects in the array.
 */
using UnityEngine;

public class PlaceUnitDataArray
{
    public PlaceUnitData[] pudArray;

    public static PlaceUnitDataArray Create(Level level)
    {
        PlaceUnit[] puArray = level.puList.ToArray();
        Debug.Log(puArray.Length);

        PlaceUnitDataArray puda = new PlaceUnitDataArray();
        puda.pudArray = new PlaceUnitData[puArray.Length];
     
        for (int i = 0; i < puda.pudArray.Length; i++)
        {
            puArray[i].pud.pos = VectorData.Create(puArray[i].transform.localPosition);
            // Going through the rotate and size setters stores default values as null.
            puArray[i].pud.rotate = VectorData.Create(puArray[i].transform.eulerAngles);
            puArray[i].pud.size = VectorData.Create(puArray[i].pus.spriteSize);
            puArray[i].pud.flipX = puArray[i].pus.sr.flipX;
            puArray[i].pud.flipY = puArray[i].pus.sr.flipY;
            // An attribute group with no entries is replaced by null.
            if (puArray[i].pud.oada != null && puArray[i].pud.oada.oadArray.Length <= 0)
            {
                puArray[i].pud.oada = null;
            }
            puArray[i].SetLevel(level);
            puda.pudArray[i] = puArray[i].pud;
        }


        return puda;
    }
}
