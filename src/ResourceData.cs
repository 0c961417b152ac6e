/*
 * Save fills sdArray with every sprite record that SpriteManager returns.
 */
using UnityEngine;

public class ResourceData
{
    public SpriteData[] sdArray;

    public void Save()
    {
        sdArray = SpriteManager.GetAllSpriteData();
    }

    
}
