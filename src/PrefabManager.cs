/*
 * Creates effect prefabs loaded through OBJ from the Effect folder, either attached under a parent
 * or placed at a position and removed by a Timer after a given number of seconds.
 */
using UnityEngine;

/// <summary>
/// 预制特效管理
/// 特效(如"SE_Item"、"SE_Death")在Resources的Effect目录下
/// </summary>
public static class PrefabManager
{
  private const string EffectPath = "Effect/";

  /// <summary>
  /// 创建特效,挂在parent下跟随它
  /// </summary>
  public static GameObject CreatePrefab(string name, Transform parent)
  {
    return OBJ.Create(EffectPath + name, parent);
  }

  /// <summary>
  /// 在pos处创建特效,lifeTime秒后删除
  /// </summary>
  public static GameObject CreatePrefab(string name, Vector3 pos, float lifeTime)
  {
    GameObject go = OBJ.Create(EffectPath + name);
    go.transform.position = pos;
    // The lambda captures go and destroys it when the timer fires after lifeTime seconds.
    Timer.Create(delegate { Object.Destroy(go); }, lifeTime);
    return go;
  }
}
