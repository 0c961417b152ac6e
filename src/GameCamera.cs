/*
 * A singleton front for the main camera that switches between level lock, rect lock and transform
 * follow. It enables the component that matches the mode and disables the others. Static
 * attributed methods read and write the follow settings and the view size. Setting a lock rect
 * from a unit switches to rect mode first. Display areas are kept as a stack: on each Update the
 * newest one frames its unit in rect mode while it contains every player, and follow mode is used
 * otherwise and once the stack empties.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏摄像机 - 功能函数热加载
/// </summary>
[RequireComponent( typeof( CameraLockTransform ) )]
[RequireComponent( typeof( CameraLockLevel ) )]
[RequireComponent( typeof( CameraLockRect ) )]
[FunctionClassInfo( Name = "摄像机" )]
public class GameCamera : MonoBehaviour
{
    private static GameCamera instance;
    public static GameCamera GetInstance()
    {
        if ( !instance )
        {
            // Found lazily on the main camera; it stays null if the main camera has no GameCamera.
            instance = Camera.main.GetComponent<GameCamera>();
        }
        return instance;
    }

    //{{相机模式
    public enum CameraMode
    {
        [Info( Name = "锁定关卡" )]
        LockLevel,//锁定摄像机

        [Info( Name = "锁定区域" )]
        LockRect,//锁定区域

        [Info( Name = "跟随单位" )]
        LockTransform//锁定角色
    };//摄像机模式
    public CameraMode cm;//摄像机模式

    public CameraLockLevel cll;
    public CameraLockRect clr;
    public CameraLockTransform clt;

    private SK_DisplayArea currentDisplayAreaSK;//当前正在使用的玩家显示区域
    private List<SK_DisplayArea> displayAreaSKList = new List<SK_DisplayArea>();//玩家显示区域集合 - 模式：锁定区域

    public void Awake()
    {
        // Gets or adds all three behaviours before SetCameraMode runs, since that method uses
        // every one of them.
        cll = GetComponent<CameraLockLevel>();
        if ( !cll )
        {
            cll = gameObject.AddComponent<CameraLockLevel>();
        }
        clr = GetComponent<CameraLockRect>();
        if ( !clr )
        {
            clr = gameObject.AddComponent<CameraLockRect>();
        }
        clt = GetComponent<CameraLockTransform>();
        if ( !clt )
        {
            clt = gameObject.AddComponent<CameraLockTransform>();
        }
        // Applies the mode set on the component, so only its matching behaviour stays enabled.
        SetCameraMode( cm );
    }

    #region 相机显示范围
    [FunctionInfo( Name = "设置摄像机显示范围", Text = "设置摄像机显示范围为·" )]
    public static void SetCameraOrthographicSize( float size = 5.0f )
    {
        // A size of zero is ignored and leaves the camera unchanged.
        if ( size == 0 )
        {
            return;
        }
        GameCamera.GetInstance().GetComponent<Camera>().orthographicSize = size;
        if ( GameCamera.GetInstance().clt )
        {
            // The follow component's floor is updated too, since it restores or clamps to that
            // value on its next enable or step.
            GameCamera.GetInstance().clt.SetInitCameraSize( size );
        }
    }

    [FunctionInfo( Name = "摄像机显示范围", Type = FunctionType.Return )]
    public static float GetCameraOrthographicSize()
    {
        return GameCamera.GetInstance().GetComponent<Camera>().orthographicSize;
    }
    #endregion


    #region X
    [FunctionInfo( Name = "锁定X坐标", Text = "锁定摄像机的X坐标为·" )]
    public static void SetLockX( bool be )
    {
        // The lock setters and getters forward to the follow component, so they only matter in
        // follow mode. The getters return false or 0 when that component is absent.
        if ( GameCamera.GetInstance().clt )
        {
            GameCamera.GetInstance().clt.lockX = be;
        }
    }

    [FunctionInfo( Name = "锁定X坐标", Type = FunctionType.Return )]
    public static bool GetLockX()
    {
        if ( GameCamera.GetInstance().clt )
        {
            return GameCamera.GetInstance().clt.lockX;
        }
        return false;
    }

    [FunctionInfo( Name = "设置锁定X坐标", Text = "设置摄像机X坐标锁定为·" )]
    public static void SetLockXPos( float x )
    {
        if ( GameCamera.GetInstance().clt )
        {
            GameCamera.GetInstance().clt.lockXPos = x;
        }
    }

    [FunctionInfo( Name = "锁定X坐标", Type = FunctionType.Return )]
    public static float GetLockXPos()
    {
        if ( GameCamera.GetInstance().clt )
        {
            return GameCamera.GetInstance().clt.lockXPos;
        }
        return 0;
    }
    #endregion

    #region Y
    [FunctionInfo( Name = "锁定Y坐标", Text = "锁定摄像机的Y坐标为·" )]
    public static void SetLockY( bool be )
    {
        if ( GameCamera.GetInstance().clt )
        {
            GameCamera.GetInstance().clt.lockY = be;
        }
    }

    [FunctionInfo( Name = "锁定Y坐标", Type = FunctionType.Return )]
    public static bool GetLockY()
    {
        if ( GameCamera.GetInstance().clt )
        {
            return GameCamera.GetInstance().clt.lockY;
        }
        return false;
    }
    [FunctionInfo( Name = "设置锁定Y坐标", Text = "设置摄像机Y坐标锁定为·" )]
    public static void SetLockYPos( float y )
    {
        if ( GameCamera.GetInstance().clt )
        {
            GameCamera.GetInstance().clt.lockYPos = y;
        }
    }

    [FunctionInfo( Name = "锁定Y坐标", Type = FunctionType.Return )]
    public static float GetLockYPos()
    {
        if ( GameCamera.GetInstance().clt )
        {
            return GameCamera.GetInstance().clt.lockYPos;
        }
        return 0;
    }
    #endregion





    #region 摄像机模式
    [FunctionInfo( Name = "设置摄像机模式", Text = "设置摄像机模式为·" )]
    public static void TSetCameraMode( GameCamera.CameraMode cm )
    {
        GetInstance().SetCameraMode( cm );
    }

    [FunctionInfo( Name = "摄像机模式", Text = "摄像机模式" )]
    public static CameraMode TGetCameraMode()
    {
        return GameCamera.GetInstance().cm;
    }


    public void SetCameraMode( CameraMode cm )
    {
        // All three are disabled first, so leaving a mode runs that component's OnDisable before
        // the new one is enabled. For example, leaving rect mode restores the saved window
        // resolution.
        clt.enabled = false;
        cll.enabled = false;
        clr.enabled = false;
        this.cm = cm;
        if ( cm == CameraMode.LockLevel )//设置关卡
        {
            cll.enabled = true;
        }
        else if ( cm == CameraMode.LockRect )
        {
            clr.enabled = true;
        }
        else if ( cm == CameraMode.LockTransform )//设置角色
        {
            clt.enabled = true;
        }
    }
    #endregion

    #region 设置锁定范围
    [FunctionInfo( Name = "设置锁定范围", Text = "设置锁定范围为·" )]
    public static void SetLockRect_Unit( Unit unit )
    {
        if ( unit == null )
        {
            return;
        }
        // The mode is switched before framing, so the rect component is enabled when SetRect
        // applies the resolution.
        TSetCameraMode( CameraMode.LockRect );
        SetLockRect( unit.GetRect() );
    }

    [FunctionInfo( Name = "设置锁定范围(指定中心点)", Text = "设置锁定范围为·,中心点为·" )]
    public static void SetLockRect_UnitCenter( Unit unit,Vector2 center )
    {
        if ( unit == null )
        {
            return;
        }
        TSetCameraMode( CameraMode.LockRect );
        SetLockRect( unit.GetRect(),center );
    }

    public static void SetLockRect( Rect rect )
    {
        // This does not switch the mode; the unit overloads above set it first.
        GameCamera.GetInstance().clr.SetRect( rect );
    }
    public static void SetLockRect( Rect rect,Vector2 center )
    {
        GameCamera.GetInstance().clr.SetRect( rect,center );
    }
    #endregion

    #region 设置摄像机平滑过渡速度
    [FunctionInfo( Name = "设置平滑过渡速度", Text = "设置平滑过渡速度为·", Explain = "只对[锁定单位]模式有效，速度越小摄像机跟随的越慢。若速度大于1则摄像机不再平滑移动" )]
    public static void SetSmoothTransitionSpeed( float time = 0.1f )
    {
        // The value is the fraction of the gap closed per fixed step, not a duration.
        GameCamera.GetInstance().clt.lerpSpeed = time;
    }

    [FunctionInfo( Name = "平滑过渡速度", Type = FunctionType.Return )]
    public static float GetSmoothTransitionSpeed()
    {
        return GameCamera.GetInstance().clt.lerpSpeed;
    }
    #endregion

    public void AddDisplayAreaSK( SK_DisplayArea da )
    {
        if ( !displayAreaSKList.Contains( da ) )
        {
            displayAreaSKList.Add( da );
            // Outside rect mode the current area is cleared, and Update then reassigns it to the
            // newest area.
            if ( TGetCameraMode() != CameraMode.LockRect )
            {
                currentDisplayAreaSK = null;
            }
        }
    }

    public void RemoveDisplayAreaSK( SK_DisplayArea da )
    {
        if ( displayAreaSKList.Contains( da ) )
        {
            displayAreaSKList.Remove( da );
            // When the last area is removed, the camera returns to follow mode with an immediate
            // snap.
            if ( displayAreaSKList.Count <= 0 )
            {
                if ( TGetCameraMode() != CameraMode.LockTransform )
                {
                    TSetCameraMode( CameraMode.LockTransform );
                    GetInstance().clt.Set( false );
                }
                currentDisplayAreaSK = null;
            }
        }
    }

    void Update()
    {
        if ( displayAreaSKList.Count > 0 )
        {
            // The most recently added area wins, and removing it falls back to the area added
            // before it.
            if ( currentDisplayAreaSK != displayAreaSKList[displayAreaSKList.Count - 1] )
            {
                currentDisplayAreaSK = displayAreaSKList[displayAreaSKList.Count - 1];
            }

            if ( currentDisplayAreaSK != null )
            {
                if ( currentDisplayAreaSK.IsContainAllPlayer() )
                {
                    if ( TGetCameraMode() != GameCamera.CameraMode.LockRect )
                    {
                        TSetCameraMode( GameCamera.CameraMode.LockRect );
                    }
                    // Reapplied every frame while all players are inside, so the framing tracks
                    // the unit's rect; each call also goes through TSetCameraMode again.
                    SetLockRect_Unit( currentDisplayAreaSK.unit );
                }
                else
                {
                    if ( TGetCameraMode() != GameCamera.CameraMode.LockTransform )
                    {
                        // The immediate snap happens only when switching into follow mode, so the
                        // frames after it smooth normally.
                        TSetCameraMode( GameCamera.CameraMode.LockTransform );
                        GetInstance().clt.Set( false );
                    }
                }
            }
        }
    }

}
