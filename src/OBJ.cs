/*
 * Loads prefabs from Resources by path and instantiates them, optionally under a parent.
 */
using UnityEngine;

/// <summary>
/// 物体创建
/// 从Resources中按路径读取预制物体并复制
/// </summary>
public static class OBJ
{
  /// <summary>
  /// 创建预制物体,有parent时保持本地坐标挂到其下
  /// </summary>
  public static GameObject Create(string path, Transform parent = null)
  {
    GameObject prefab = Resources.Load<GameObject>(path);
    return Object.Instantiate(prefab, parent);
  }

  /// <summary>
  /// 创建界面,parent为空时挂到场景的界面根画布下
  /// </summary>
  public static GameObject CreateUI(string path, Transform parent = null)
  {
    if (parent == null)
    {
      // The parent becomes the root transform of the first Canvas found in the scene.
      parent = Object.FindObjectOfType<Canvas>().transform.root;
    }
    return Create(path, parent);
  }
}
