// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.
using System;

namespace UnityEngine
{
  /// <summary>
  /// 私有字段也随物体复制，视图中也可设置
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class HideInInspector : Attribute
  {
  }

  /// <summary>
  /// AddComponent 时先补上 type 组件（RectTransform 则把 Transform 换成 RectTransform）
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public sealed class RequireComponent : Attribute
  {
    internal readonly Type type;

    public RequireComponent(Type requiredComponent)
    {
      type = requiredComponent;
    }
  }
}

namespace UnityEngine.Networking
{
  /// <summary>
  /// 游戏导入了这个命名空间但没有用到其中的东西
  /// </summary>
  internal static class Unused
  {
  }
}

namespace UnityEngine.Profiling
{
  /// <summary>
  /// 游戏导入了这个命名空间但没有用到其中的东西
  /// </summary>
  internal static class Unused
  {
  }
}
