/*
 * Centres the camera on the given level when enabled and on each level-selection event, then sizes
 * the view so the level fits. On a square aspect the size is half the larger grid side times the
 * larger grid count. On any other aspect a shared helper converts the level's size plus one unit
 * to a camera size.
 */
using UnityEngine;

/// <summary>
/// 摄像机锁定关卡
/// </summary>
public class CameraLockLevel : MonoBehaviour
{
    private Camera camera;
    private void Awake()
    {
        camera = GetComponent<Camera>();
    }

    private void OnDisable()
    {
        EventManager.E_SelectLevel -= SelectLevel;
    }

    private void OnEnable()
    {
        // The current level is applied at once, so enabling frames it without waiting for an
        // event.
        SelectLevel( LevelManager.CurrentLevel );
        EventManager.E_SelectLevel += SelectLevel;
    }

    private void SelectLevel( Level level )
    {
        if ( !level )
        {
            return;
        }
        //大致确定 摄像机的orthographicSize 和 position

        transform.position = ( Vector3 ) level.GetCenter() + new Vector3( 0, 0, -100 );
        Debug.Log( level.GetCenter() );

        //改变摄像机大小 让所有地图都显示的出来 -如果是1:1 则关卡是正方形
        Vector2 s = level.ld.GetSize();
        if ( camera.aspect == 1 )
        {
            float gridCount = 0;
            if ( s.x > s.y )
            {
                gridCount = s.x;
            }
            else
            {
                gridCount = s.y;
            }
            float maxGridSide = GridData.InitGridSize.x>GridData.InitGridSize.y?GridData.InitGridSize.x : GridData.InitGridSize.y;
            
            // Example: a 10 x 6 grid with 0.64 cells gives 0.64 * 0.5 * 10 = 3.2, so a view 6.4
            // tall covers the ten cells.
            camera.orthographicSize = maxGridSide*0.5f* gridCount;
        }
        else
        {
            Vector2 worldSize = level.GetSize()+new Vector2(1,1);
            camera.orthographicSize = Tool.WorldSizeToCameraOrthographicSize( camera,worldSize );
        }
    }
}
