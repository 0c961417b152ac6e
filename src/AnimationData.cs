/// <summary>
/// Holds a named set of animation states and answers two lookups over them: an icon taken from the
/// first frame of the first state, and a state found by exact name. Both return null when nothing
/// matches.
/// </summary>
public class AnimationData : ObjectData
{
    public AnimationInfoData[] aidArray = new AnimationInfoData[] { };
    public AnimationData()
    {
        name = "自定义动画";
    }
    public UnityEngine.Sprite GetSprite()
    {
        if (aidArray != null && aidArray.Length > 0)
        {
            if (aidArray[0].iconPath != null && aidArray[0].iconPath.Length > 0)
            {
                return SpriteManager.GetSprite(aidArray[0].iconPath[0], false);
            }
        }
        return null;
    }
    public AnimationInfoData GetAnimationInfoData(string name)
    {
        if (aidArray != null)
        {
            // Linear scan; with duplicate names the earliest entry wins.
            for (int i = 0; i < aidArray.Length; i++)
            {
                if (aidArray[i].name == name)
                {
                    return aidArray[i];
                }
            }
        }
        return null;
    }
}
