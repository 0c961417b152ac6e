/*
 * Holds the parameters and results of a native open-file dialog call.
 */
using System.Runtime.InteropServices;

/// <summary>
/// 打开文件对话框的参数与结果(Windows OPENFILENAME)
/// file、fileTitle为对话框写入的完整路径和文件名
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{
  /// <summary>
  /// With sequential layout, fields are marshalled in declaration order, so reordering them changes
  /// the native structure.
  /// </summary>
  public int structSize;
  public string filter;
  public string file;
  public int maxFile;
  public string fileTitle;
  public int maxFileTitle;
  public string initialDir;
  public string title;
  public int flags;
}
