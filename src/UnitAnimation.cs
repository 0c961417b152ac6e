/*
 * Plays frame-by-frame sprite animations on a parent Unit and/or a UI Image on this object.
 * Animation definitions are registered by name from an AnimationData set. Requests are kept in a
 * queue, and the highest-priority queued entry becomes currentAnimation. Update pushes the current
 * frame to the Unit and the Image, then advances a fractional counter scaled so one pass over the
 * frames takes the animation's playTime. EndPlay and its variants drop queue entries and fall back
 * to the next highest priority through Play(). SetAnimationData (or Create) must run first,
 * because AddPlay and EndPlay by name only resolve registered names.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitAnimationInfo
{
    public string name;
    public Sprite[] sprite;
    public bool loop;
}

//单位动画管理
public class UnitAnimation : MonoBehaviour
{
    /// <summary>
    /// Size of the Image's RectTransform, captured in Start; it is passed with each new sprite to
    /// Tool.GetSpriteSize to recompute the displayed size.
    /// </summary>
    private Vector2 imageInitSize;
    private Image image;
    private UnitSprite us;
    private Unit unit;

    private Dictionary<string, Sprite[]> animationDic_ = new Dictionary<string, Sprite[]>();
    /// <summary>
    /// Registered definitions keyed by name; a later SetAnimation with the same name replaces the
    /// earlier one.
    /// </summary>
    private Dictionary<string, AnimationInfoData> animationDic = new Dictionary<string, AnimationInfoData>();
    /// <summary>
    /// Queue of requested animations that Play() selects from and the EndPlay variants remove from;
    /// an entry appears at most once because AddPlay checks Contains first.
    /// </summary>
    private List<AnimationInfoData> animationList = new List<AnimationInfoData>();

    /// <summary>
    /// Priority of the animation last chosen; AddPlay compares new requests against it, and Play()
    /// rewrites it while scanning the queue.
    /// </summary>
    private float maxPriority = 0;

    /// <summary>
    /// Fractional progress toward the next frame; it reaches 1 after roughly playTime / frameCount
    /// seconds.
    /// </summary>
    [SerializeField]
    private float speed_;
    public AnimationInfoData currentAnimation;
    private int currentFrame = 0;

    private AnimationData ad;

    /// <summary>
    /// When true, a non-looping animation removes itself from the queue on reaching its end.
    /// AddPlay starts animations with false, so those hold their last frame until EndPlay is
    /// called.
    /// </summary>
    private bool autoEnd = true;

    //正在播放动画时间
    private float currentAnimationPlayTime
    {
        // Falls back to 1 second when nothing plays. A playTime of 0 makes the divisor in Update
        // zero, which gives an infinite step, so frames then advance on every Update.
        get
        {
            if (currentAnimation != null){
                return (float)currentAnimation.playTime;
            }
            return 1f;
        }
    }

    //当前播放的动画名
    private string currentAnimationName
    {
        get
        {
            if (currentAnimation != null){
                return currentAnimation.name;
            }
            return null;
        }
    }

    //当前播放的动画素材序列
    private Sprite[] currentAnimationSprites
    {
        get
        {
            if (currentAnimation != null){
                return currentAnimation.GetSpriteArray();
            }
            return null;
        }
    }

    //循环标志
    private bool loop
    {
        get
        {
            if (currentAnimation != null){
                return currentAnimation.loop;
            }
            return false;
        }
    }
        

    void Start()
    {
        us = GetComponent<UnitSprite>();
        unit = GetComponentInParent<Unit>();
        image = GetComponent<Image>();
        if (image)
        {
            imageInitSize = ((RectTransform)image.transform).sizeDelta;
        }
    }

    void Update()
    {
        // Nothing to draw into when neither a UnitSprite nor an Image is on this object.
        if (!us && !image)
        {
            return;
        }
        if (currentAnimationSprites != null && currentAnimationSprites.Length > 0)
        {
            // currentFrame equal to Length means the last frame has already been shown for a full
            // step.
            if (currentFrame >= currentAnimationSprites.Length)//结束状态
            {
                // EndPlay may pick another queued animation and call Play, which resets
                // currentFrame to 0 and draws it; the loop checks below then read that new
                // animation's loop flag.
                if(autoEnd && loop == false)
                {
                    EndPlay(currentAnimationName);
                }
                if (loop)
                {
                    currentFrame = 0;
                }
                else
                {
                    // Non-looping end with nothing replacing it: whatever frame was last drawn
                    // stays on screen.
                    return;
                }
            }
            if (unit)
            {
                // When the frame size differs from the sprite now on the Unit, the second
                // SetSprite argument is true only in Tiled draw mode; same-size frames always pass
                // true.
                if (unit.GetSprite().rect.size != currentAnimationSprites[currentFrame].rect.size)
                {
                    if (unit.GetSpriteDrawMode() == SpriteDrawMode.Tiled)
                    {
                        unit.SetSprite(currentAnimationSprites[currentFrame], true);
                    }
                    else
                    {
                        unit.SetSprite(currentAnimationSprites[currentFrame], false);
                    }

                }
                else
                {
                    unit.SetSprite(currentAnimationSprites[currentFrame], true);
                }
            }
            if (image)
            {
                Vector2 oldvs = Vector2.zero;
                // oldvs stays zero when the Image had no sprite, so the first assigned sprite
                // triggers a resize unless its bounds are zero.
                if (image.sprite)
                {
                    oldvs = image.sprite.bounds.size;
                }
                image.sprite = currentAnimationSprites[currentFrame];
                if(((Vector2)(image.sprite.bounds.size)) != oldvs)
                {
                    ((RectTransform)image.transform).sizeDelta = Tool.GetSpriteSize(image.sprite, imageInitSize);
                }
            }
            
            // Each Update adds deltaTime × frameCount / playTime. With 10 frames, playTime 2 and
            // deltaTime 0.02, that is 0.1 per Update, so a frame lasts 10 Updates (0.2 s) and a
            // full pass about 2 s. Resetting to 0 instead of subtracting 1 drops any overshoot.
            speed_ += Time.deltaTime * currentAnimationSprites.Length / currentAnimationPlayTime;
            if (speed_ >= 1)
            {
                speed_ = 0;
                currentFrame++;
            }
        }
    }

    public void SetAnimation(AnimationInfoData aid)
    {
        // A null name is stored under the empty string so it can serve as a dictionary key.
        if (aid.name == null)
        {
            aid.name = string.Empty;
        }
        animationDic[aid.name] = aid;
    }

    /// <summary>
    /// Drops every queued entry not named "Idle". It iterates forward and steps i back after each
    /// RemoveAt so the shifted element is not skipped; Play() then selects among what remains.
    /// </summary>
    public void EndPlayAll()
    {
        for (int i = 0; i < animationList.Count; i++)
        {
            if (animationList[i].name != "Idle")
            {
                animationList.RemoveAt(i);
                i--;
            }
        }
        // The animation on screen ends too when it was dropped, as in EndPlay.
        if (!animationList.Contains(currentAnimation))
        {
            currentAnimation = null;
        }
        Play();
    }

    /// <summary>
    /// Removes all queued entries with the given tag. Play() runs only when at least one was
    /// removed, and it leaves currentAnimation unchanged if the queue ends up empty.
    /// </summary>
    public void EndPlayTag(string tag)
    {
        int tempCount = animationList.Count;
        for (int i = 0; i < animationList.Count; i++)
        {
            if (animationList[i].tag == tag)
            {
                animationList.RemoveAt(i);
                i--;
            }
        }
        tempCount -= animationList.Count;
        if (tempCount > 0)
        {
            Play();
        }
    }

    public void EndPlay()//结束正在执行的动画
    {
        EndPlay(currentAnimation);
    }
    /// <summary>
    /// Unknown names resolve to null, which EndPlay(AnimationInfoData) ignores.
    /// </summary>
    public void EndPlay(string name)
    {
        AnimationInfoData aid = null;
        if (animationDic.ContainsKey(name))
        {
            aid = animationDic[name];
        }
        EndPlay(aid);
    }
    public void EndPlay(AnimationInfoData aid)
    {
        if (aid == null)
        {
            return;
        }
        if (animationList.Contains(aid))
        {
            animationList.Remove(aid);
        }
        // Only ending the animation on screen triggers reselection; ending a queued, non-current
        // entry just removes it.
        if (currentAnimation == aid)
        {
            currentAnimation = null;
            Play();
        }
    }

    public bool ContainsAnimation(string name)
    {
        if (animationDic.ContainsKey(name))
        {
            return true;
        }
        return false;
    }

    public void AddPlay(string name)
    {
        AnimationInfoData aid = null;
        if (animationDic.ContainsKey(name))
        {
            aid = animationDic[name];
        }
        AddPlay(aid);
    }
    public void AddPlay(AnimationInfoData aid)
    {
        
            if (aid == null)
            {
                return;
            }
            if (!animationList.Contains(aid))
            {
                animationList.Add(aid);
            }
            if (aid != currentAnimation)
            {
                // Plays the request when its priority is at least the last chosen one (ties favour
                // the newer request) or when it is the only entry. Example: with Idle at 0
                // playing, AddPlay of Hit at 5 switches to Hit; a later Walk at 1 is queued but
                // waits until Hit ends.
                if (maxPriority <= aid.priority  || animationList.Count <= 1)
                {
                    maxPriority = aid.priority;
                    Play(aid,false);
                }
            }
        
    }

    /// <summary>
    /// Picks the first entry with the highest priority. Because the comparison is strict, ties keep
    /// the earlier-queued entry, so priorities [0, 5, 5] select index 1. An empty queue leaves
    /// currentAnimation as it is.
    /// </summary>
    void Play()//动画播放
    {
        AnimationInfoData currentAid = null;
        for (int i = 0; i < animationList.Count; i++)
        {
            if (i == 0)
            {
                maxPriority = animationList[i].priority;
                currentAid = animationList[i];
            }
            else
            {
                if (animationList[i].priority > maxPriority)
                {
                    maxPriority = animationList[i].priority;
                    currentAid = animationList[i];
                }
            }
        }
        if(currentAid != null && currentAid != currentAnimation)
        {
            Play(currentAid, false);
        }
    }

    /// <summary>
    /// Resets to frame 0 and calls Update at once, so the first frame is drawn without waiting for
    /// the next engine update.
    /// </summary>
    public void Play(AnimationInfoData aid, bool autoEnd = true)
    {
        currentAnimation = aid;
        currentFrame = 0;
        this.autoEnd = autoEnd;
        Update();
    }
    private void Play(string name, bool autoEnd = true)
    {
        if (animationDic.ContainsKey(name))
        {
            Play(animationDic[name], autoEnd);
        }
    }

    public void Clear()
    {
        ad = null;
        currentAnimation = null;
        animationDic.Clear();
        animationList.Clear();

    }

    public AnimationData GetAnimationData()
    {
        return ad;
    }
    public void SetAnimationData(AnimationData ad)
    {
        // Clears first so definitions from earlier data do not remain, then registers all of them.
        // Idle is queued only if it is defined; a missing Idle resolves to null and is ignored.
        // The Count <= 1 test in AddPlay lets Idle play even if maxPriority still holds a higher
        // value from before.
        Clear();

        for (int i = 0; i < ad.aidArray.Length; i++)
        {
            SetAnimation(ad.aidArray[i]);
        }

        AddPlay("Idle");

        this.ad = ad;
    }

    /// <summary>
    /// 向UnitSprite添加动画功能
    /// </summary>
    /// <param name="us">UnitSprite</param>
    /// <param name="ad">AnimationData</param>
    /// <returns>动画实例</returns>
    public static UnitAnimation Create(UnitSprite us, AnimationData ad)
    {
        // No component is added when ad is null.
        if (ad == null)
        {
            return null;
        }
        UnitAnimation ua = us.gameObject.AddComponent<UnitAnimation>();
        ua.SetAnimationData(ad);

        return ua;
    }
}
