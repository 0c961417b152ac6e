// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 随机数，InitState 设定种子后结果可重现
  /// </summary>
  public static class Random
  {
    static System.Random rnd = new System.Random();

    public static void InitState(int seed) { rnd = new System.Random(seed); }

    /// <summary>
    /// min 到 max 之间，不含 max
    /// </summary>
    public static int Range(int min, int max) => rnd.Next(min, max);

    /// <summary>
    /// min 到 max 之间
    /// </summary>
    public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
  }
}
