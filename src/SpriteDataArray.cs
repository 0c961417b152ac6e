/*
 * Collection of SpriteData built on DataArray. Internal data combines the base entries with every
 * sprite from SpriteManager, keyed by sprite name. External data scans the game's sprite folder
 * and each of its subdirectories for PNG and JPG files, using the subdirectory name as classify.
 * Files already cached by ResourceDataManager get their sprite at once, and the rest are queued on
 * a FileLoader that fills them in as they load.
 */
using System.IO;
using UnityEngine;

public class SpriteDataArray : DataArray
{

    public SpriteDataArray()
    {
        SetType<SpriteData>();
        da = new SpriteData[0];
    }

    public override void LoadInternalData()
    {
        base.LoadInternalData();
        //将内部的Sprite加入数据
        Sprite[] spArray = SpriteManager.GetAllSprite();

        for (int i = 0; i < spArray.Length; i++)
        {
            SpriteData sd = new SpriteData();
            sd.classify = "内部图片";
            sd.SetSprite(spArray[i]);
            sd.name = spArray[i].name;
            sd.id = spArray[i].name;
            AddInternalData(sd, isDefault: false, isRepeat: false);
        }
    }

    public override void LoadExternalData()
    {
        GameData gameData = GameData.GetInstance();

        // Without game info or a file path, the base loader runs instead of the folder scan.
        if(gameData.gid != null && gameData.gid.GetFilePath() != null)
        {
            FileLoader fl = FileLoader.Create();
            // OnLoadEnd is attached before any file is queued, and LoadEndDetection runs only
            // after every folder has been queued.
            fl.De_OnAllLoadEnd = OnLoadEnd;
            string spritePath = gameData.gid.GetSpriteFilePath(true);
            //先加载该目录的
            //加载外部对象
            LoadExternalData(
                fl,
                 spritePath);

            DirectoryInfo[] dirArray = GameFile.GetAllDirectory(spritePath);

            for (int i = 0; i < dirArray.Length; i++)
            {
                //加载外部对象
                LoadExternalData(
                    fl,
                    dirArray[i].FullName, dirArray[i].Name);
            }

            fl.LoadEndDetection();
        }
        else
        {
            base.LoadExternalData();
        }
    }

    private void LoadExternalData(FileLoader fl, string path, string classify = null)
    {
        if (path == null || path == string.Empty)
        {
            return;
        }

        FileInfo[] fia = GameFile.GetAllFile(path
      , new string[] { "png", "jpg" });//加载JPG和PNG的图片

        for (int i = 0; i < fia.Length; i++)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(fia[i].Name);
            SpriteData sd = new SpriteData();

            if (classify != null)
            {
                sd.classify = classify;
            }

            sd.name = name;
            // External ids carry an ES_ prefix, so tree.png becomes "ES_tree" and differs from an
            // internal sprite named tree.
            sd.id = "ES_" + name;

            Sprite sp = ResourceDataManager.GetInstance().Get<Sprite>(fia[i]);
            if (sp)
            {
                sd.SetSprite(sp);
            }
            else
            {
                // Queued entries are added before their sprite arrives. A GetSprite call in
                // between caches the "Null" sprite, which SetSprite replaces when the load
                // finishes.
                fl.LoadSprite(
                    fia[i],
                    sd.SetSprite
                    );
            }
            AddInternalData(sd, isDefault: false, isRepeat: true);
        }
    }

    public SpriteData GetSpriteData(string id)
    {
        // Searches all entries in order, so the first match wins and an unknown id returns null.
        SpriteData[] sdArray = GetAllDataArray<SpriteData>();
        for (int i = 0; i < sdArray.Length; i++)
        {
            if (sdArray[i].id == id)
            {
                return sdArray[i];
            }
        }
        return null;
    }

    public SpriteData[] GetAllSpriteData()
    {
        return GetAllDataArray<SpriteData>();
    }
    /// <summary>
    /// 获得Sprite
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Sprite GetSprite(string id)
    {
        SpriteData sd = GetSpriteData(id);
        if (sd != null)
        {
            return sd.GetSprite();
        }
        return null;
    }
}
