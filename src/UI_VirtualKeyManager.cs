/*
 * Collects the virtual keys below it at Start and sets their alpha together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI虚拟键管理器
/// </summary>
public class UI_VirtualKeyManager : MonoBehaviour
{
    public List<UI_VirtualKey> vkList = new List<UI_VirtualKey>();

    private void Start()
    {
        // Keys on GameObjects that are inactive at Start are not included.
        UI_VirtualKey[] vkA = GetComponentsInChildren<UI_VirtualKey>();
        for (int i = 0; i < vkA.Length; i++)
        {
            vkList.Add(vkA[i]);
        }
    }
    /// <summary>
    /// 设置透明度
    /// </summary>
    /// <param name="value">值</param>
    public void SetAlpha(float value)
    {
        for(int i = 0; i < vkList.Count;i++)
        {
            vkList[i].SetAlpha(value);
        }
    }
}
