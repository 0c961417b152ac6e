/*
 * Wraps a unit's 2D collider. It relays Unity trigger and collision callbacks as C# events,
 * records which GameObjects are touching along with the Unit found on each, and keeps one
 * CollisionInfo per colliding GameObject with a coarse contact direction. Before each unit event,
 * the static Unit.targetUnit is set to the other unit so event handlers can read it. The
 * IsCollision* properties compute touching sides lazily from the collider's current contacts and
 * cache them until the next FixedUpdate. Set applies size, offset, radius, points and trigger mode
 * from ColliderData to whichever collider type is attached.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class UnitCollider : MonoBehaviour
{
    /// <summary>
    /// Snapshot of one collision, refreshed whenever C2d is assigned; transform must be set before
    /// C2d for tcdv to be computed.
    /// </summary>
    public class CollisionInfo
    {
        public enum CollisionDirection
        {
            None,
            Up,
            Down,
            Left,
            Right
        }

        public Transform transform; //相关连的Transform，可以为空(从物理世界来说，为相关连的刚体的坐标)
        public Unit unit;           //相关连的Unit，可以为空

        public CollisionDirection cd;   //碰撞方向
        public Vector2 cdv;             //碰撞反方向
        public Vector2 tcdv;            //碰撞反方向(transform转化后)

        public ContactPoint2D contacts;
        public Vector2 normal;

        private Collision2D c2d;
        public Collision2D C2d
        {
            get
            {
                return c2d;
            }
            set
            {
                c2d = value;
                if (c2d.contacts.Length > 0)
                {
                    // Only the last contact is used. The axis with the larger absolute normal
                    // component decides, so normal (0, 1) gives Down and (-0.9, 0.2) gives Right.
                    // When |x| equals |y|, as for a 45° normal, cd keeps its previous value, which
                    // is None for a new object.
                    int i = c2d.contacts.Length - 1;
                    contacts = c2d.contacts[i];
                    // normal holds the negation of the contact point's normal.
                    normal = -contacts.normal;
                    if (Mathf.Abs(c2d.contacts[i].normal.y) > Mathf.Abs(c2d.contacts[i].normal.x))
                    {
                        if (c2d.contacts[i].normal.y > 0)
                        {
                            cd = CollisionDirection.Down;
                        }
                        else if (c2d.contacts[i].normal.y < 0)
                        {
                            cd = CollisionDirection.Up;
                        }
                    }
                    else if (Mathf.Abs(c2d.contacts[i].normal.x) > Mathf.Abs(c2d.contacts[i].normal.y))
                    {
                        if (c2d.contacts[i].normal.x > 0)
                        {
                            cd = CollisionDirection.Left;
                        }
                        else if (c2d.contacts[i].normal.x < 0)
                        {
                            cd = CollisionDirection.Right;
                        }
                    }
                }
                else
                {
                    // With no contact points the direction resets to None, and cdv below becomes
                    // zero.
                    cd = CollisionDirection.None;
                }
                // Along the dominant axis, cdv takes the opposite sign of the contact normal, so
                // normal (0.2, 0.9) yields Down and cdv (0, -1).
                switch (cd)//单个碰撞体碰撞时反方向
                {
                    case CollisionDirection.Left:
                        cdv = new Vector2(-1, 0);
                        break;
                    case CollisionDirection.Right:
                        cdv = new Vector2(1, 0);
                        break;
                    case CollisionDirection.Up:
                        cdv = new Vector2(0, 1);
                        break;
                    case CollisionDirection.Down:
                        cdv = new Vector2(0, -1);
                        break;
                    default:
                        cdv = Vector2.zero;
                        break;
                }
                // tcdv is cdv expressed in the local space of transform; when transform is null,
                // tcdv keeps its previous value. Example: with the transform rotated 90° about z,
                // cdv (0, -1) becomes (-1, 0).
                if (transform)//根据碰撞体transform对相关连的Unit转化反方向
                {
                    tcdv = transform.InverseTransformDirection(cdv);
                }
            }
        }
    }

    /// <summary>
    /// Raw relays of Unity collision callbacks carrying the Collision2D; each is raised before any
    /// bookkeeping in the matching handler.
    /// </summary>
    public event UnitCollider.D_OnCollision E_OnEnter_Collision;
    public event UnitCollider.D_OnCollision E_OnStay_Collision;
    public event UnitCollider.D_OnCollision E_OnExit_Collision;

    public event UnitCollider.D_OnTrigger E_OnEnter_Trigger;
    public event UnitCollider.D_OnTrigger E_OnStay_Trigger;
    public event UnitCollider.D_OnTrigger E_OnExit_Trigger;

    /// <summary>
    /// Raised with the tracked CollisionInfo. Enter fires on every OnCollisionEnter2D; Stay and
    /// Exit fire only when an entry is tracked for that GameObject.
    /// </summary>
    public event UnitCollider.D_Callback_CollisionInfo E_OnEnter_CollisionInfo;
    public event UnitCollider.D_Callback_CollisionInfo E_OnStay_CollisionInfo;
    public event UnitCollider.D_Callback_CollisionInfo E_OnExit_CollisionInfo;

    public event UnitCollider.D_Callback_Unit E_OnEnter_CUnit;
    public event UnitCollider.D_Callback_Unit E_OnStay_CUnit;
    public event UnitCollider.D_Callback_Unit E_OnExit_CUnit;

    public event UnitCollider.D_Callback_Unit E_OnEnter_TUnit;
    public event UnitCollider.D_Callback_Unit E_OnStay_TUnit;
    public event UnitCollider.D_Callback_Unit E_OnExit_TUnit;

    /// <summary>
    /// Raised with the other Unit from both trigger and collision callbacks, and only when that
    /// Unit exists.
    /// </summary>
    public event UnitCollider.D_Callback_Unit E_OnEnter_Unit;
    public event UnitCollider.D_Callback_Unit E_OnStay_Unit;
    public event UnitCollider.D_Callback_Unit E_OnExit_Unit;


    public delegate void D_OnCollision(Collision2D c2d);
    public delegate void D_OnTrigger(Collider2D c2d);
    public delegate void D_Callback_CollisionInfo(CollisionInfo ci);
    public delegate void D_Callback_Unit(Unit unit);

    /// <summary>
    /// Each IsCollision* getter refreshes the cached side flags at most once per FixedUpdate cycle
    /// before returning.
    /// </summary>
    public bool IsCollisionUp
    {
        get
        {
            UpdateCollisionDirection();
            return isCollisionUp;
        }
    }
    public bool IsCollisionDown
    {
        get
        {
            UpdateCollisionDirection();
            return isCollisionDown;
        }
    }
    public bool IsCollisionLeft
    {
        get
        {
            UpdateCollisionDirection();
            return isCollisionLeft;
        }
    }
    public bool IsCollisionRight
    {
        get
        {
            UpdateCollisionDirection();
            return isCollisionRight;
        }
    }

    public Unit unit;
    public Collider2D c2d;
	/// <summary>
	/// One CollisionInfo per colliding GameObject. The list keeps insertion order for
	/// GetCollisionInfo and GetAllCollisionInfo, and both collections are updated together.
	/// </summary>
	private Dictionary<GameObject, CollisionInfo> collisionInfoDic = new Dictionary<GameObject, CollisionInfo>();
	private List<CollisionInfo> collisionInfoList = new List<CollisionInfo>();
    
    /// <summary>
    /// Maps the other GameObject to the Unit found by Unit.Get at enter time, filled by both
    /// trigger and collision enters. A missing Unit is cached as well, so Stay and Exit skip the
    /// lookup.
    /// </summary>
    private Dictionary<GameObject, Unit> unitDic = new Dictionary<GameObject, Unit>();
    /// <summary>
    /// Contact buffer reused by UpdateCollisionDirection; GetContacts fills at most its 20 slots,
    /// so further contacts are not examined.
    /// </summary>
    private ContactPoint2D[] cp2d = new ContactPoint2D[20];
    private int cp2dCount = 0;

    /// <summary>
    /// Set after a recompute and cleared in FixedUpdate, so repeated queries within one physics
    /// step reuse the flags.
    /// </summary>
    private bool isUpdateCollisionDirectionEnd = false;

    private bool isCollisionUp = false;
    private bool isCollisionDown = false;
    private bool isCollisionLeft = false;
    private bool isCollisionRight = false;

    public BoxCollider2D Box
    {
        get
        {
            if (c2d is BoxCollider2D)
            {
                return (BoxCollider2D)c2d;
            }
            return null;
        }
    }
    public PolygonCollider2D Polygon
    {
        get
        {
            if (c2d is PolygonCollider2D)
            {
                return (PolygonCollider2D)c2d;
            }
            return null;
        }
    }
    public CircleCollider2D Circle
    {
        get
        {
            if (c2d is CircleCollider2D)
            {
                return (CircleCollider2D)c2d;
            }
            return null;
        }
    }
    public CapsuleCollider2D Capsule
    {
        get
        {
            if (c2d is CapsuleCollider2D)
            {
                return (CapsuleCollider2D)c2d;
            }
            return null;
        }
    }

    /// <summary>
    /// 根据碰撞方向更新碰撞方向状态
    /// </summary>
    void UpdateCollisionDirection()
    {
        if (isUpdateCollisionDirectionEnd)//本帧计算完成
        {
            return;
        }

        isCollisionUp = false;
        isCollisionDown = false;
        isCollisionLeft = false;
        isCollisionRight = false;

        // Reads the collider's live contacts at call time instead of relying on the tracked
        // CollisionInfo list.
        cp2dCount = c2d.GetContacts(cp2d);
        for (int i = 0; i < cp2dCount; i++)
        {
            if (cp2d[i].collider.isTrigger || cp2d[i].collider.usedByEffector) //该碰撞体isTrigger为真，或者属性被有效触发者使用
            {
                continue;
            }
            // Each axis is tested separately against 0.5, so one contact can set two flags: normal
            // (0.7, -0.7) sets Up and Left, while (0.3, 0.95) sets only Down. A component within
            // ±0.5 sets nothing on that axis.
            if (cp2d[i].normal.y < -0.5f)
            {
                isCollisionUp = true;
            }
            else if (cp2d[i].normal.y > 0.5f)
            {
                isCollisionDown = true;
            }

            if (cp2d[i].normal.x > 0.5f)
            {
                isCollisionLeft = true;
            }
            else if (cp2d[i].normal.x < -0.5f)
            {
                isCollisionRight = true;
            }
        }

        isUpdateCollisionDirectionEnd = true;
    }

    void FixedUpdate()
    {
        // Clearing the flag here makes the first query or collision callback after each
        // FixedUpdate recompute from the current contacts.
        if (isUpdateCollisionDirectionEnd)
        {
            isUpdateCollisionDirectionEnd = false;  //更新状态
        }
    }

    void Awake()
    {
        // Binds whatever Collider2D is on this GameObject. If there is none, c2d is null and all
        // four type accessors return null.
        SetCollider(gameObject.GetComponent<Collider2D>());
    }

    public void SetColliderEnabled(bool be)
    {
        if (c2d)
        {
            c2d.enabled = be;
        }
    }

    //获得碰撞单位数量
    public int GetCollisionUnitCount()
    {
        // The u => u predicate uses Unity's implicit bool on Unit, so null or destroyed entries in
        // unitDic are not counted.
        return Array.FindAll(GetAllCollisionUnit(), u => u).Length;
    }

    //获得碰撞单位
    public Unit GetCollisionUnit()
    {
        if(unitDic.Count <= 0)
        {
            return null;
        }
        // Returns the first live Unit in dictionary enumeration order, or null if every entry is
        // missing.
        return Array.Find(GetAllCollisionUnit(), u => u);
    }

    //获得所有碰撞单位
    public Unit[] GetAllCollisionUnit()
    {
        // Copies every cached value, missing Units included, in dictionary enumeration order.
        Unit[] unitArray = new Unit[unitDic.Values.Count];
        int i = 0;
        foreach (Unit u in unitDic.Values)
        {
            unitArray[i] = u;
            i++;
        }
        return unitArray;
    }
	
	//获得所有碰撞信息
    public CollisionInfo[] GetAllCollisionInfo()
    {
        return collisionInfoList.ToArray();
    }

    //获得指定方向的碰撞信息
	public CollisionInfo GetCollisionInfo(Vector2 dir = default(Vector2))
	{
		if(collisionInfoList.Count <= 0)
        {
            return null;
        }
		for(int i = 0; i < collisionInfoList.Count; i++)
		{
            // A dir left at default (zero) returns the first tracked collision. Otherwise the
            // result is the first entry whose tcdv equals dir under Unity's approximate Vector2
            // ==. Because tcdv is in local space, dir must use this transform's local axes; for
            // example, (0, -1) matches a Down collision on an unrotated transform.
            if(dir == default(Vector2))
            {
                return collisionInfoList[i];
            }
            else if(collisionInfoList[i].tcdv == dir)
            {
				return collisionInfoList[i];
			}
		}
		return null;
	}

    //设置碰撞体偏移量
    public void SetOffset(Vector2 offset)
    {
        c2d.offset = offset;
    }

    public void Set(ColliderData cd)
    {
        if(cd == null)
        {
            return;
        }

        // Zero vectors and a zero radius mean "not given" and leave the collider as it is. Size is
        // applied before the size offset, so the offset adds to the new size: size (2, 1) with
        // size offset (0.2, 0) on a box gives (2.2, 1) when the sprite is neither Tiled nor
        // Sliced.
        Vector2 size = new Vector2((float)cd.sizeX, (float)cd.sizeY);
        if (size != Vector2.zero)
        {
            SetSize(size);
        }

        size = new Vector2((float)cd.sizeOffsetX, (float)cd.sizeOffsetY);
        if (size != Vector2.zero)
        {
            SetSizeOffset(size);
        }

        size = new Vector2((float)cd.offsetX, (float)cd.offsetY);
        if (size != Vector2.zero)
        {
            SetOffset(size);
        }

        if (cd.radius != 0)
        {
            SetRadius((float)cd.radius);
        }

        if (cd.p != null && cd.p.Length > 0)
        {
            SetPoints(cd.p);
        }

        if (c2d)
        {
            // Entity makes a solid collider and Trigger a trigger, while None disables the
            // collider and also marks it as a trigger. Any other value leaves both flags
            // unchanged.
            if (cd.collisionMode == ColliderData.CollisionMode.Entity)
            {
                c2d.isTrigger = false;
            }
            else if (cd.collisionMode == ColliderData.CollisionMode.Trigger)
            {
                c2d.isTrigger = true;
            }
            else if(cd.collisionMode == ColliderData.CollisionMode.None)
            {
                c2d.enabled = false;
                c2d.isTrigger = true;
            }
        }
    }

    //设置碰撞体大小偏移量
    public void SetSizeOffset(Vector2 size)
    {
        // Adds to the current size. A circle grows by the larger of the two components, so (0.1,
        // 0.3) adds 0.3 to the radius; polygons are left unchanged.
        if (Box)
        {
            Box.size += size;
        }
        else if (Capsule)
        {
            Capsule.size += size;
        }
        else if (Circle)
        {
            Circle.radius += size.x > size.y ? size.x : size.y;
        }
    }

    //设置碰撞体大小
    public void SetSize(Vector2 size)
    {
        if (Box)
        {
            // A zero component keeps the collider's current value on that axis, so (2, 0) changes
            // only the width.
            if (size.x == 0)
            {
                size.x = Box.size.x;
            }
            if (size.y == 0)
            {
                size.y = Box.size.y;
            }
            if (unit && unit.us)
            {
                // For Tiled or Sliced sprites, the given size is multiplied per axis by
                // UnitSprite's sprite scale before assignment.
                if (unit.us.sr.drawMode == SpriteDrawMode.Tiled || unit.us.sr.drawMode == SpriteDrawMode.Sliced)
                {
                    size = new Vector2(size.x * unit.us.GetSpriteScaleSize().x,
                       size.y * unit.us.GetSpriteScaleSize().y);
                }
            }
            Box.size = size;
        }
        else if (Capsule)
        {
            if (size.x == 0)
            {
                size.x = Capsule.size.x;
            }
            if (size.y == 0)
            {
                size.y = Capsule.size.y;
            }
            if (unit && unit.us)
            {
                if (unit.us.sr.drawMode == SpriteDrawMode.Tiled || unit.us.sr.drawMode == SpriteDrawMode.Sliced)
                {
                    size = new Vector2(size.x * unit.us.GetSpriteScaleSize().x,
                       size.y * unit.us.GetSpriteScaleSize().y);
                }
            }
            Capsule.size = size;
        }
        else if (Circle)
        {
            // Circles take the larger component as the radius, with no zero fallback, so (0.5, 0)
            // sets the radius to 0.5.
            Circle.radius = size.x > size.y ? size.x : size.y;
        }
    }

    //获得碰撞体大小
    public Vector2 GetSize()
    {
        if (Box)
        {
            return Box.size;
        }
        else if (Capsule)
        {
            return Capsule.size;
        }
        else if (Circle)
        {
            // A circle reports its radius on both axes, so passing the result back to SetSize
            // keeps the same radius.
            return new Vector2(Circle.radius, Circle.radius);
        }
        else
        {
            return Vector2.zero;
        }
    }

    //设置碰撞体半径
    public void SetRadius(float radius)
    {
        if (Circle)
        {
            Circle.radius = radius;
        }
    }

    //设置碰撞体多边形顶点
    public void SetPoints(VectorData[] vds)
    {
        // Converts each VectorData with ToVector2 and forwards the array; only a PolygonCollider2D
        // takes the points.
        Vector2[] vs = new Vector2[vds.Length];
        for(int i = 0; i < vs.Length; i++)
        {
            vs[i] = vds[i].ToVector2();
        }
        SetPoints(vs);
    }

    //设置碰撞体多边形顶点
    public void SetPoints(Vector2[] points)
    {
        if (Polygon)
        {
            Polygon.points = points;
        }
    }

    public void SetCollider(Collider2D c2d)
    {
        this.c2d = c2d;

        // Capsule direction follows the longer side, and equal sides choose Vertical. This runs
        // only here, so later SetSize calls do not change the direction.
        if (c2d is CapsuleCollider2D)
        {
            CapsuleCollider2D cc2d = (CapsuleCollider2D)c2d;
            if (cc2d.size.x > cc2d.size.y)
            {
                cc2d.direction = CapsuleDirection2D.Horizontal;
            }
            else
            {
                cc2d.direction = CapsuleDirection2D.Vertical;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D c2d)
    {
        if (E_OnEnter_Trigger != null)
        {
            E_OnEnter_Trigger(c2d);
        }

        // The other GameObject's Unit is looked up once and cached even when none is found, so
        // Stay and Exit use the cached value.
        if (!unitDic.ContainsKey(c2d.gameObject))
        {
            unitDic.Add(c2d.gameObject, Unit.Get(c2d.gameObject));
        }
        Unit u = unitDic[c2d.gameObject];
        if (u)
        {
            // targetUnit is static and is set before RunUnitEvnet so unit event handlers can read
            // the other unit. The owning unit receives CollisionStart only if this component has
            // one assigned.
            Unit.targetUnit = u;
            if (unit) { unit.RunUnitEvnet(UnitEvent.CollisionStart); }

            if (E_OnEnter_Unit != null)
            {
                E_OnEnter_Unit(u);
            }
        }
    }
    void OnTriggerStay2D(Collider2D c2d)
    {
        if (E_OnStay_Trigger != null)
        {
            E_OnStay_Trigger(c2d);
        }

        // Stay events fire only for objects recorded by an earlier enter.
        if (unitDic.ContainsKey(c2d.gameObject))
        {
            Unit u = unitDic[c2d.gameObject];
            if (u)
            {
                Unit.targetUnit = u;
                if (unit) { unit.RunUnitEvnet(UnitEvent.CollisionStay); }

                if (E_OnStay_Unit != null)
                {
                    E_OnStay_Unit(u);
                }
            }
        }
    }
    void OnTriggerExit2D(Collider2D c2d)
    {
        if (E_OnExit_Trigger != null)
        {
            E_OnExit_Trigger(c2d);
        }

        if (unitDic.ContainsKey(c2d.gameObject))
        {
            Unit u = unitDic[c2d.gameObject];
            // The entry is removed before the events run, so handlers no longer find the object in
            // GetAllCollisionUnit.
            unitDic.Remove(c2d.gameObject);
            if (u)
            {
                Unit.targetUnit = u;
                if (unit) { unit.RunUnitEvnet(UnitEvent.CollisionEnd); }

                if (E_OnExit_Unit != null)
                {
                    E_OnExit_Unit(u);
                }
            }
        }
    }
    void OnCollisionEnter2D(Collision2D c2d)
    {
        if (E_OnEnter_Collision != null)
        {
            E_OnEnter_Collision(c2d);
        }

        // Triggers and collisions share unitDic, so an object already recorded by a trigger enter
        // is not looked up again.
        if (!unitDic.ContainsKey(c2d.gameObject))
        {
            unitDic.Add(c2d.gameObject, Unit.Get(c2d.gameObject));
        }
        Unit u = unitDic[c2d.gameObject];

		if (!collisionInfoDic.ContainsKey(c2d.gameObject))
        {
            // transform must be assigned before C2d, because the C2d setter converts cdv into tcdv
            // only when transform is set; here it is this collider's own transform.
            CollisionInfo ci = new CollisionInfo();
            ci.transform = transform;
            ci.unit = u;
            ci.C2d = c2d;

            collisionInfoList.Add(ci);
            collisionInfoDic.Add(c2d.gameObject, ci);
			
            // Refreshes the side flags unless they were already computed since the last
            // FixedUpdate.
            UpdateCollisionDirection();
        }
        if (E_OnEnter_CollisionInfo != null)
        {
            CollisionInfo ci = collisionInfoDic[c2d.gameObject];
            E_OnEnter_CollisionInfo(ci);
        }

        if (u)
        {
            Unit.targetUnit = u;
            if (unit) { unit.RunUnitEvnet(UnitEvent.CollisionStart); }

            if (E_OnEnter_Unit != null)
            {
                E_OnEnter_Unit(u);
            }
        }
    }
    void OnCollisionStay2D(Collision2D c2d)
    {
        if (E_OnStay_Collision != null)
        {
            E_OnStay_Collision(c2d);
        }

        Unit u = null;
        if (unitDic.ContainsKey(c2d.gameObject))
        {
            u = unitDic[c2d.gameObject];
            if (u)
            {
                Unit.targetUnit = u;
                if (unit) { unit.RunUnitEvnet(UnitEvent.CollisionStay); }

                if (E_OnStay_Unit != null)
                {
                    E_OnStay_Unit(u);
                }
            }
        }

        if (collisionInfoDic.ContainsKey(c2d.gameObject))
        {
            CollisionInfo ci = collisionInfoDic[c2d.gameObject];
            // Reassigning C2d recomputes the direction from this step's last contact, so cd and
            // tcdv follow the contact as it moves.
            ci.C2d = c2d;
            UpdateCollisionDirection();
        }
        if (E_OnStay_CollisionInfo != null && collisionInfoDic.ContainsKey(c2d.gameObject))
        {
            CollisionInfo ci = collisionInfoDic[c2d.gameObject];
            E_OnStay_CollisionInfo(ci);
        }
    }
    void OnCollisionExit2D(Collision2D c2d)
    {
        if (E_OnExit_Collision != null)
        {
            E_OnExit_Collision(c2d);
        }

        Unit u = null;
        if (unitDic.ContainsKey(c2d.gameObject))
        {
            u = unitDic[c2d.gameObject];
            unitDic.Remove(c2d.gameObject);
            if (u)
            {
                Unit.targetUnit = u;
                if (unit) { unit.RunUnitEvnet(UnitEvent.CollisionEnd); }

                if (E_OnExit_Unit != null)
                {
                    E_OnExit_Unit(u);
                }
            }
        }

        if (collisionInfoDic.ContainsKey(c2d.gameObject))
        {
            // The entry is removed from both collections so they stay in step; the exit event
            // still receives the removed CollisionInfo.
            CollisionInfo ci = collisionInfoDic[c2d.gameObject];
            collisionInfoDic.Remove(c2d.gameObject);
            collisionInfoList.Remove(ci);
            UpdateCollisionDirection();

            if (E_OnExit_CollisionInfo != null)
            {
                E_OnExit_CollisionInfo(ci);
            }
        }
    }
}
