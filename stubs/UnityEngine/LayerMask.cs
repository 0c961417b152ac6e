// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// 层掩码。层名表固定：Default 0、TransparentFX 1、Ignore Raycast 2、Water 4、UI 5、Player 8、
  /// PlaceUnitSprite 9；其它层名（由数据给出）第一次用到时依次分配到空闲的层 10..31。
  /// </summary>
  public struct LayerMask
  {
    static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
      "Player", "PlaceUnitSprite", null, null, null, null, null, null,
      null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };
    static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

    static LayerMask()
    {
      for (int i = 0; i < names.Length; i++)
        if (names[i] != null) layers[names[i]] = i;
    }

    public int value;

    public static implicit operator int(LayerMask m) => m.value;
    public static implicit operator LayerMask(int v) => new LayerMask { value = v };

    /// <summary>
    /// 层名转层号；空名返回 -1，32 层用完后新名字也返回 -1
    /// </summary>
    public static int NameToLayer(string layerName)
    {
      if (string.IsNullOrEmpty(layerName)) return -1;
      if (layers.TryGetValue(layerName, out int layer)) return layer;
      for (int i = 8; i < names.Length; i++)
      {
        if (names[i] != null) continue;
        names[i] = layerName;
        layers[layerName] = i;
        return i;
      }
      return -1;
    }
  }
}
