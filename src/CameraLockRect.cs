/*
 * Frames a rectangle with the camera. SetRect resizes the window to the rectangle's aspect, capped
 * by the saved resolution, and then centres and sizes the orthographic view on it. SetBoundary
 * lays four large grey tiled bars around the rect to cover what lies outside it. The saved
 * resolution is read once in Awake and restored when the component is disabled, which also hides
 * the bars. The two-argument SetRect also shifts the camera toward an anchor when running
 * fullscreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 锁定一个矩形区域
/// </summary>
public class CameraLockRect : MonoBehaviour
{
    private Camera camera;
    private Transform[] boundarys;//边界
    private Data.ResolutionData rd;
    private void Awake()
    {
        camera = GetComponent<Camera>();
        // The four bars are built once here and reused; they stay hidden until SetBoundary shows
        // them.
        boundarys = new Transform[4];
        rd = Data.GetResolutionData();
        for ( int i = 0; i < boundarys.Length; i++ )
        {
            boundarys[i] = ( new GameObject( "Boundary" ) ).transform;
            SpriteRenderer sr = boundarys[i].gameObject.AddComponent<SpriteRenderer>();
            sr.sprite = SpriteManager.GetSprite( "White" );
            sr.drawMode = SpriteDrawMode.Tiled;
            sr.sortingOrder = 1;
            sr.transform.position = new Vector3( 0, 0, 1 );
            sr.color = new Color( 0.2f, 0.2f, 0.2f );
        }
        SetBoundaryActive( false );
    }

    private void OnDisable()
    {
        SetBoundaryActive( false );

        // Disabling puts back the saved window size, undoing the resolution that SetRect applied.
        Screen.SetResolution( rd.width, rd.height, rd.isFull );
    }
    /// <summary>
    /// 设置边界是否可见
    /// </summary>
    /// <param name="be"></param>
    public void SetBoundaryActive( bool be )
    {
        // This guards calls made before Awake has built the bars.
        if ( boundarys == null )
        {
            return;
        }
        for ( int i = 0; i < boundarys.Length; i++ )
        {
            if ( boundarys[i] != null )
            {
                boundarys[i].gameObject.SetActive( be );
            }
        }
    }

    /// <summary>
    /// 设置边界 -的显示
    /// </summary>
    public void SetBoundary( Rect rect )
    {
        SetBoundaryActive( true );
        // Every bar is scaled to the larger of the rect's far x or far y edge plus 100. Example: a
        // rect at (0,0) that is 10 x 6 gives a scale of 110.
        float size = ( rect.x + rect.width ) > ( rect.y + rect.height ) ? ( rect.x + rect.width ) : ( rect.y + rect.height );
        size += 100;
        for ( int i = 0; i < 4; i++ )
        {
            boundarys[i].localScale = new Vector3( size, size, boundarys[i].localScale.z );
            // x and y hold half of the bar's world extent. Placing a bar's centre that far beyond
            // a rect edge makes its inner edge touch that edge: for bar 0 with centre x 5 and
            // width 10, the inner edge lands at 10.
            float x = boundarys[i].localScale.x * boundarys[i].GetComponent<SpriteRenderer>().size.x * 0.5f;
            float y = boundarys[i].localScale.y * boundarys[i].GetComponent<SpriteRenderer>().size.y * 0.5f;
            // Bars 0 and 1 sit right and left, bars 2 and 3 above and below the rect centre.
            if ( i == 0 )
            {
                y = 0;
                x += rect.center.x;
                x += rect.width * 0.5f;
            }
            else if ( i == 1 )
            {
                x *= -1;
                y = 0;
                x += rect.center.x;
                x -= rect.width * 0.5f;
            }
            else if ( i == 2 )
            {
                x = 0;
                y += rect.center.y;
                y += rect.height * 0.5f;
            }
            else if ( i == 3 )
            {
                x = 0;
                y *= -1;
                y += rect.center.y;
                y -= rect.height * 0.5f;
            }
            boundarys[i].position = new Vector3( x, y, boundarys[i].position.z );
        }
    }

    public void SetRect( Rect rect, Vector2 center )
    {
        SetRect( rect );
        if (Screen.fullScreen)
        {
            // v is how far the visible area exceeds the rect. A center.x of 1 moves the camera
            // left by half the spare width, so the view's right edge lines up with the rect's
            // right edge; -1 lines up the left edges and 0 keeps the rect centred.
            Vector2 v = Tool.CameraOrthographicSizeToWorldSize( camera ) - rect.size;
            transform.position -= new Vector3( v.x * center.x, v.y * center.y ) * 0.5f;
        }
    }
    /// <summary>
    /// 设置矩形 - 是以矩形的高度还是宽度，按比例放大到设置的分辨率(全屏时最大16:9)
    /// </summary>
    /// <param name="rect"></param>
    public void SetRect( Rect rect )
    {

        Vector2 p = rect.center;
        Vector2 s = rect.size;
        // 100 pixels per world unit, so 1280x720 gives 12.8 x 7.2.
        Vector2 full = new Vector2( rd.width * 0.01f, rd.height * 0.01f );
        // A saved fullscreen resolution wider than 1600 pixels is replaced by 16 x 9.
        if ( rd.isFull && full.x > 16 )//全屏-使用16：9
        {
            full.x = 16;
            full.y = 9;
        }


        // A rect wider than the saved ratio is stretched to the saved width, any other (a square
        // too) to the saved height, and the other side keeps the rect's ratio.
        if ( s.x / s.y > full.x / full.y )
        {
            // Example: a 20 x 10 rect against 12.8 x 7.2 has a ratio of 2, which is above 1.78, so
            // it becomes 12.8 x 6.4 and the window is 1280 x 640.
            float r = s.y / s.x;
            s.x = full.x;
            s.y = s.x * r;
        }
        else
        {
            float r = s.x / s.y;
            s.y = full.y;
            s.x = s.y * r;
        }
        Screen.SetResolution( ( int ) ( s.x * 100 ), ( int ) ( s.y * 100 ), false ); //设置分辨率
        // The window size only sets the aspect. s is reset to the rect's own size so that the view
        // spans the rect in world units.
        s = rect.size;
        transform.position = ( Vector3 ) p + new Vector3( 0, 0, -100 );
        float aspect = s.x / s.y;
        // The rect's own aspect is passed, which matches the window aspect just requested.
        camera.orthographicSize = Tool.WorldSizeToCameraOrthographicSize( aspect, s );
    }
}
