/*
 * Collects game-wide settings: file naming, key bindings, grid sizes, sentinel values meaning
 * "empty", type-name constants and shared delegate types. The path properties choose a base folder
 * by platform and create the folder on any read where it is absent. The window resolution is
 * loaded lazily from InternalData and falls back to 1280 x 720 windowed. Setting the resolution
 * updates the cached copy and then saves it.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.Networking;

/// <summary>
/// 游戏数据
/// </summary>
public class Data
{
    #region 基础
    public static string GameFilePrefix = "AG_";//游戏文件前缀
    public static string GameFileSuffix = ".AG";//游戏文件后缀
    public static string GameFileSuffixName = "AG";//游戏文件后缀名

    public static string UnitPath = "Unit";//单位预制物位置 - 相对于Resource目录

    public static string QG = "100000001";//公告群
    public static Vector2 GridSize = new Vector2( 0.64f, 0.64f );//网格大小 - 100像素大小的图片
    public static float GridScale = 0.64f;//修改网格大小的缩放倍数
    public static float MiniGridScale = 0.64f;
    public static KeyCode MoveUp = KeyCode.UpArrow;
    public static KeyCode MoveDown = KeyCode.DownArrow;
    public static KeyCode MoveLeft = KeyCode.LeftArrow;
    public static KeyCode MoveRight = KeyCode.RightArrow;
    public static KeyCode Jump = KeyCode.W;
    #endregion



    #region 假空
    /// <summary>
    /// These sentinels are ordinary numbers, so a real value equal to 159753 cannot be told apart
    /// from empty.
    /// </summary>
    public const double NullDouble = 159753;//表示double为空

    public const float NullFloat = 159753;//表示float为空

    public const int NullInteger = 159753;//表示int为空

    /// <summary>
    /// The vector sentinels use 10000 per component rather than 159753.
    /// </summary>
    public static Vector2 NullVector2 = new Vector2( 10000, 10000 );

    public static Vector3 NullVector3 = new Vector3( 10000, 10000, 10000 );
    #endregion

    public static string GameFilePath
    {
        get
        {
            string path;
            // Android uses persistentDataPath and every other platform uses dataPath. The folder
            // is created when missing, so each read checks the file system.
            if ( Application.platform == RuntimePlatform.Android )
            {
                path = Application.persistentDataPath + "/GameFile";
            }
            else
            {
                path = Application.dataPath + "/GameFile";
            }
            DirectoryInfo directoryInfo = new DirectoryInfo( path );
            if ( !directoryInfo.Exists )
            {
                directoryInfo.Create();
            }
            return path;
        }
    }

    public static string GameFileBackupsPath
    {
        get
        {
            string path;
            // The backup folder follows the same platform rule and the same create-on-read
            // behaviour as GameFilePath.
            if ( Application.platform == RuntimePlatform.Android )
            {
                path = Application.persistentDataPath + "/GameFileBackups";
            }
            else
            {
                path = Application.dataPath + "/GameFileBackups";
            }
            DirectoryInfo directoryInfo = new DirectoryInfo( path );
            if ( !directoryInfo.Exists )
            {
                directoryInfo.Create();
            }
            return path;
        }
    }
    /// <summary>
    /// 备份游戏 -保存路径
    /// </summary>
    public static string GameFileSavePath
    {
        get
        {
            string path;
            // This nests under GameFilePath, so reading it creates the parent folder first.
            path = GameFilePath + "/我的游戏";
            DirectoryInfo directoryInfo = new DirectoryInfo( path );
            if ( !directoryInfo.Exists )
            {
                directoryInfo.Create();
            }
            return path;
        }
    }

    public static string GameWorldLevelSavePath
    {
        get
        {
            string path;
            // Nested under GameFilePath in the same way as the save path.
            path = GameFilePath + "/编辑器教程相关";
            DirectoryInfo directoryInfo = new DirectoryInfo( path );
            if ( !directoryInfo.Exists )
            {
                directoryInfo.Create();
            }
            return path;
        }
    }

    public static GamePlatform GamePlatform
    {
        get
        {
            // Android and iPhone count as Phone; every other platform, the editor included, counts
            // as PC.
            if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
            {
                return global::GamePlatform.Phone;
            }
            else
            {
                return global::GamePlatform.PC;
            }
        }
    }


    /// <summary>
    /// 存储设置的分辨率
    /// </summary>
    public class ResolutionData
    {
        /// <summary>
        /// Width and height are in pixels.
        /// </summary>
        public int width;
        public int height;
        public bool isFull;
    }

    /// <summary>
    /// Cached after the first load, so later reads skip InternalData.
    /// </summary>
    private static ResolutionData resolutionData;
    public static ResolutionData GetResolutionData()
    {
        if( resolutionData == null )
        {
            // When the load returns null, the 1280 x 720 windowed default is used and kept only in
            // memory until SetResolutionData saves a value.
            resolutionData = InternalData.Load<ResolutionData>( "[ResolutionData]" );
            if ( resolutionData == null )
            {
                resolutionData = new ResolutionData();
                resolutionData.width = 1280;
                resolutionData.height = 720;
                resolutionData.isFull = false;
            }
        }
        return resolutionData;
    }

    public static void SetResolutionData(int width,int height,bool isFull)
    {
        // This works whether or not GetResolutionData ran first: the cache is created if absent,
        // overwritten field by field and then saved under the same key.
        if( resolutionData == null)
        {
            resolutionData = new ResolutionData();
        }
        resolutionData.width = width;
        resolutionData.height = height;
        resolutionData.isFull = isFull;
        InternalData.Save( "[ResolutionData]", resolutionData );

    }

    /// <summary>
    /// Shared callback shapes: a boolean test, a plain action, and one that takes a TriggerData.
    /// </summary>
    public delegate bool D_Boolean();
    public delegate void D_Void();
    public delegate void D_Trigger( TriggerData td );

    #region 名称常量
    //碰撞器类型
    public const string C_BOX = "Box";
    public const string C_CIRCLE = "Circle";
    public const string C_POLYGON = "Polygon";
    public const string C_CAPSULE = "Capsule";

    //单位类型


    public const string TT_OBSTACLE = "Obstacle";//背景物体单位类型 (UnitAssistant组件)
    public const string TT_PLAYER = "Player";//背景物体单位类型 (UnitAssistant组件)
    public const string TT_HOSTPLAYER = "HostPlayer";//背景物体单位类型 (UnitAssistant组件)

    public const string TT_INITUNIT = "InitUnit";//预设物体


    public const string TT_SPECIAL = "Special";//特殊物体 目前有 文字 图标  散落的物体等
    public const string TT_CU = "CU";//文本单位 配置文件改为TU
    public const string TT_PU = "PU";//程序单位

    public const string TT_DESTRUCTABLE = "Destructable";//可破坏单位

    public const string TT_WALL = "Wall";//墙体
    #endregion


}
