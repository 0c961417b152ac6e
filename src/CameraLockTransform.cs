/*
 * Follows one or more tracked transforms on each FixedUpdate. With one target the camera centres
 * on it at the initial size. With several, it centres on the bounding box of the targets that
 * still count and sizes the view to cover that box; the view grows at once but shrinks only after
 * a delay, and then in small steps. A target keeps counting until it has been inactive for one
 * second. A drop in that count slows the follow speed for a few seconds. Adding or removing a
 * target snaps the camera into place without smoothing.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 摄像机锁定物体
/// </summary>
public class CameraLockTransform : MonoBehaviour
{
    public Vector3 posOffset = Vector3.zero;//位置偏移量
    /// <summary>
    /// 锁定物体
    /// </summary>
    public class Target
    {
        public Transform transform;
        public GameObject gameObject;
        /// <summary>
        /// Seconds of fixed time the object has been inactive, reset to zero while it is active;
        /// this is only updated when more than one target is tracked.
        /// </summary>
        public float activeSelfTime = 0;//此物体非激活时间
        public Vector2 position
        {
            get { return transform.position; }
        }
        public bool ActiveSelf
        {
            get { return gameObject.activeSelf; }
        }
        /// <summary>
        /// A target keeps counting toward the framing until it has been inactive for a full second,
        /// so a short deactivation does not move the view.
        /// </summary>
        public bool IsLock
        {
            get
            {
                if ( activeSelfTime < 1 )
                {
                    return true;
                }
                return false;
            }
        }
    }
    /// <summary>
    /// Used in single-target mode and as the non-null gate at the start of Set; it points at the
    /// newest added entry, or at the last remaining entry after removals.
    /// </summary>
    public Target target;
    private List<Target> list = new List<Target>();

    private Vector3 targetPos;

    private float z = -100;
    private Camera camera;
    /// <summary>
    /// initCameraSize is both the floor and the single-target size. lastCameraSize is the largest
    /// recent size, held while reduceTime_ counts toward the shrink delay.
    /// </summary>
    private float initCameraSize, cameraSize, lastCameraSize, reduceTime_ = 0;
    public float lerpSpeed = 0.1f;//摄像机的平滑移动的速度
    public bool lockX = false;//锁定X
    public float lockXPos = 0; //X坐标
    public bool lockY = false;//锁定Y
    public float lockYPos = 0; //Y坐标

    /// <summary>
    /// Added to the size computed from the bounding box.
    /// </summary>
    private float extraCameraSize = 2;//额外的摄像机SIZE，当为0时，镜头就会总锁定角色
    private float reduceTime = 2;//延迟多少秒缩小摄像机

    private bool isAllGameObjectActiveSelf = false;//检查是否有单位非激活，判断是否跳出判断
    /// <summary>
    /// Multiplier on the position smoothing only. It drops to 0.1 when a target stops counting and
    /// eases back to 1 over lerpSpeedScaleTime seconds.
    /// </summary>
    private float lerpSpeedScale = 1;//速度倍数
    private float lerpSpeedScaleTime = 5;
    private float lerpSpeedScaleTime_ = 0;
    private int currentLockTargetCount = 0;
    private void Awake()
    {
        camera = GetComponent<Camera>();
        if ( camera )
        {
            initCameraSize = camera.orthographicSize;
        }
    }
    private void OnEnable()
    {
        if ( camera )
        {
            // Each enable restores the stored initial size, discarding any zoom left over from
            // earlier multi-target framing.
            camera.orthographicSize = initCameraSize;
        }
    }

    public void SetInitCameraSize( float size )
    {
        // Only the stored floor changes here; the camera itself follows on the next Set or enable.
        initCameraSize = size;
    }

    /// <summary>
    /// Linear search by reference; it returns null when the transform is not tracked.
    /// </summary>
    public Target GetTarget( Transform target )
    {
        for ( int i = 0; i < list.Count; i++ )
        {
            if ( list[i].transform == target )
            {
                return list[i];
            }
        }
        return null;
    }
    public void AddTarget(Transform target)
    {
        Target t = GetTarget(target);
        // A transform that is already tracked is ignored, so the current target and the camera
        // stay as they are.
        if( t == null)
        {
            t = new Target();
            t.transform = target;
            t.gameObject = target.gameObject;
            list.Add(t);
            this.target = t;
            // Snaps without smoothing, so the new set of targets is framed at once.
            Set( false );
        }
    }

    public void RemoveTarget( Transform target )
    {
        Target t = GetTarget(target);
        if( t != null)
        {
            list.Remove(t);
            if( list.Count>0)
            {
                // If no entries remain, target still refers to the removed entry, but Set moves
                // nothing while the list is empty.
                this.target = list[list.Count - 1];
            }
            Set( false );
        }
    }
  

    /// <summary>
    /// 设置摄像机
    /// </summary>
    public void Set( bool useLerp = true )
    {
        if ( target == null )
        {
            return;
        }
        for ( int i = 0; i < list.Count; i++ )
        {
            // Entries whose object was destroyed are dropped. i-- rechecks the slot that the next
            // entry shifted into, and target moves to the last remaining entry.
            if ( list[i].gameObject == null || list[i].transform == null )
            {
                list.RemoveAt( i );
                i--;
                if ( list.Count > 0 )
                {
                    target = list[list.Count - 1];
                }
            }
        }


        if ( lerpSpeedScaleTime_ > 0 )
        {
            // The timer counts down in fixed steps. The Lerp runs from 0.1 back to 1 as it
            // empties: with 2.5 of 5 seconds left the scale is 0.55.
            lerpSpeedScaleTime_ -= Time.fixedDeltaTime;
            if ( lerpSpeedScaleTime_ <= 0 )
            {
                lerpSpeedScale = 1;
            }
            else
            {
                lerpSpeedScale = Mathf.Lerp( 1, 0.1f, lerpSpeedScaleTime_ / lerpSpeedScaleTime );
            }
        }


        if ( list.Count > 0 )
        {
            if ( list.Count > 1 )
            {

                isAllGameObjectActiveSelf = true;
                int lockedCount = 0;
                // Inactive times are updated for every target before counting, so IsLock reflects
                // this step.
                for ( int i = 0; i < list.Count; i++ )
                {
                    if ( !list[i].ActiveSelf )
                    {
                        list[i].activeSelfTime += Time.fixedDeltaTime;
                    }
                    else
                    {
                        list[i].activeSelfTime = 0;
                    }

                }
                for ( int i = 0; i < list.Count; i++ )
                {
                    if ( list[i].IsLock )
                    {
                        isAllGameObjectActiveSelf = false;
                        lockedCount++;
                    }
                }
                if ( lockedCount != currentLockTargetCount )
                {
                    // A falling count slows the following to 0.1x, which then eases back. A rising
                    // count restores full speed at once.
                    if ( currentLockTargetCount > lockedCount )//人物非激活时 平滑的速度变慢
                    {
                        lerpSpeedScale = 0.1f;
                        lerpSpeedScaleTime_ = lerpSpeedScaleTime;
                    }
                    else
                    {
                        lerpSpeedScale = 1;
                        lerpSpeedScaleTime_ = 0;
                    }
                    currentLockTargetCount = lockedCount;
                }



                if ( isAllGameObjectActiveSelf )
                {
                    // isAllGameObjectActiveSelf stays true only when no target counts. In that
                    // case the camera is neither moved nor resized.
                    return;
                }

                Vector2 max = list[0].position;
                Vector2 min = list[0].position;
                // The box starts from the first target that counts, not from list[0], so targets
                // that have stopped counting do not widen it.
                bool isFirst = true;
                for ( int i = 0; i < list.Count; i++ )
                {
                    if ( !list[i].IsLock )
                    {
                        continue;
                    }
                    if ( isFirst )
                    {
                        max = list[i].position;
                        min = list[i].position;
                        isFirst = false;
                    }
                    else
                    {
                        max.x = list[i].position.x > max.x ? list[i].position.x : max.x;
                        max.y = list[i].position.y > max.y ? list[i].position.y : max.y;

                        min.x = list[i].position.x < min.x ? list[i].position.x : min.x;
                        min.y = list[i].position.y < min.y ? list[i].position.y : min.y;
                    }
                }
                targetPos.x = ( max.x + min.x ) * 0.5f;
                targetPos.y = ( max.y + min.y ) * 0.5f;
                targetPos.z = z;

                targetPos += posOffset;//加上偏移量

                // The area is the box padded by initCameraSize on each axis. Example: targets
                // spanning 4 x 2 with an initial size of 5 give a 9 x 7 area before conversion.
                Vector2 worldSize = new Vector2( max.x - min.x, max.y - min.y ) + new Vector2( initCameraSize, initCameraSize ); //在所有目标的包围盒上停住
                cameraSize = Tool.WorldSizeToCameraOrthographicSize( camera, worldSize ) + extraCameraSize;
                // A larger size is taken at once. A smaller one is held at lastCameraSize until
                // reduceTime seconds of smaller sizes have passed, then moves 0.02 per step;
                // shrinking from 8 to 6 therefore takes the 2 second wait plus 100 steps.
                if ( cameraSize > lastCameraSize )//限制-将摄像机变大时更平缓
                {
                    lastCameraSize = cameraSize;
                    reduceTime_ = 0;
                }
                else
                {
                    reduceTime_ += Time.fixedDeltaTime;
                    if ( reduceTime_ >= reduceTime )
                    {
                        cameraSize = Mathf.MoveTowards( lastCameraSize, cameraSize, 0.02f );
                        lastCameraSize = cameraSize;
                    }
                    else
                    {
                        cameraSize = lastCameraSize;
                    }

                }

                if ( cameraSize < initCameraSize )
                {
                    // initCameraSize is the floor for the multi-target size.
                    cameraSize = initCameraSize;
                }
                if ( useLerp )
                {
                    // lerpSpeed is the fraction of the remaining gap closed each step. Mathf.Lerp
                    // clamps it, so a value of 1 or more jumps straight to the target.
                    camera.orthographicSize = Mathf.Lerp( camera.orthographicSize, cameraSize, lerpSpeed );
                }
                else
                {
                    camera.orthographicSize = cameraSize;
                }
            }
            else
            {
                // In single-target mode the camera follows that target plus the offset and forces
                // the initial size, with no shrink delay.
                targetPos = new Vector3( target.position.x, target.position.y, z ) + posOffset;
                camera.orthographicSize = initCameraSize;
            }
            // The axis locks override the computed position in both modes, after the offset has
            // been added.
            if ( lockX )
            {
                targetPos.x = lockXPos;
            }
            if ( lockY )
            {
                targetPos.y = lockYPos;
            }
            if ( useLerp )
            {
                // Position smoothing is scaled by lerpSpeedScale; the size smoothing above is not.
                transform.position = Vector3.Lerp( transform.position, targetPos, lerpSpeed * lerpSpeedScale );
            }
            else
            {
                transform.position = targetPos;
            }
        }
    }

    private void FixedUpdate()
    {
        Set();
    }
}
