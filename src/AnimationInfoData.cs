/*
 * Describes one animation state and turns its frames into sprites, caching them in a private
 * array. Either SetSpriteArray fills frame ids and sprites together, or GetSpriteArray resolves
 * the iconPath ids on first use.
 */
using UnityEngine;

//用于Animation的动画信息数据
public class AnimationInfoData
{
    //动画名
    public string name;
    //关联外部动画所用的标签，用于在动画切换时进行一些额外判定
    public string tag;
    //图片集路径
    public string[] iconPath;
    //动画的优先级，用于在切换动画时进行优先级覆盖（高层级的动画覆盖低层级的动画）
    public float priority = 0;
    //播放时间
    public double playTime = 1;
    //是否循环
    public bool loop = true;
    Sprite[] sprites;
    public void SetSpriteArray(SpriteData[] sps)
    {
        iconPath = new string[sps.Length];
        sprites = new Sprite[sps.Length];
        for (int i = 0; i < sps.Length; i++)
        {
            iconPath[i] = sps[i].id;
            sprites[i] = sps[i].GetSprite();
        }
    }
    public Sprite[] GetSpriteArray()
    {
        // Once filled, the cache is returned as is, so later edits to iconPath are not seen unless
        // SetSpriteArray replaces it.
        if (sprites != null)
        {
            return sprites;
        }
        sprites = new Sprite[iconPath.Length];
        for (int i = 0; i < iconPath.Length; i++)
        {
            sprites[i] = SpriteManager.GetSprite(iconPath[i], false);
        }
        return sprites;
    }
}
