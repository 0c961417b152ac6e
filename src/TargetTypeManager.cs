/// <summary>
/// 目标类型管理
/// </summary>
public class TargetTypeManager
{
  /// <summary>
  /// A null type matches anything and a null targetType matches nothing. Both strings are comma
  /// lists. A "!name" entry in type that equals any target entry returns false at once; otherwise
  /// the result is true if any plain entry matches. E.g. type "!a,b" with target "b,c" gives true,
  /// and with target "a" gives false.
  /// </summary>
  public static bool Detection(string targetType, string type)
  {
    if (type == null)
    {
      return true;
    }

    if (targetType == null)
    {
      return false;
    }
    string[] targetTypeArray = null;
    string[] typeArray = null;

    // IndexOf must be above 0, so a string starting with a comma, such as ",a", is kept as one
    // entry.
    if (type.IndexOf(',') > 0)
    {
      typeArray = type.Split(',');
    }
    else
    {
      typeArray = new string[] { type };
    }

    if (targetType.IndexOf(',') > 0)
    {
      targetTypeArray = targetType.Split(',');
    }
    else
    {
      targetTypeArray = new string[] { targetType };
    }
    bool isMatch = false;

    for (int i = 0; i < typeArray.Length; i++)
    {
      for (int j = 0; j < targetTypeArray.Length; j++)
      {
        if (typeArray[i].IndexOf('!') == 0 && typeArray[i].Substring(1, typeArray[i].Length - 1).Equals(targetTypeArray[j]))
        {
          return false;
        }
        else if (typeArray[i].Equals(targetTypeArray[j]))
        {
          isMatch = true;
        }
      }
    }
    return isMatch;
  }
}
