/*
 * Routes an open-file request to the host's dialog and copies the chosen path into the caller's
 * OpenFileName; a cancelled dialog leaves ofn unchanged.
 */
using System.Runtime.InteropServices;

/// <summary>
/// 系统对话框
/// 打开文件对话框由宿主提供(Dialogs.FileDialog)
/// </summary>
public static class DllTest
{
  /// <summary>
  /// 打开文件对话框,选中文件时写入ofn.file(完整路径)和ofn.fileTitle(文件名)并返回true,取消时返回false
  /// </summary>
  public static bool GetOpenFileName([In, Out] OpenFileName ofn)
  {
    string file;
    if (!Dialogs.FileDialog.Open(out file))
    {
      return false;
    }
    ofn.file = file;
    ofn.fileTitle = System.IO.Path.GetFileName(file);
    return true;
  }
}
