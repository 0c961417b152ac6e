/*
 * Level info widget holding an array of star icon images. SetClearanceData iterates once per star
 * recorded in the given ClearanceData.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡信息
/// </summary>
public class UI_LevelInfo : MonoBehaviour
{
    public Image[] star;//星星图标

    public static UI_LevelInfo Create(GameArchiveData.ClearanceData cd,Vector2 pos)
    {
        return null;
    }

    private void SetClearanceData(GameArchiveData.ClearanceData cd)
    {
        for (int i = 0; i < cd.star; i++)
        {

        }
    }
}
