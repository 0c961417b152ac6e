// Stand-in for the Windows open-file dialog (comdlg32 GetOpenFileName), written for this project:
// nobody can click in a dialog here, so the host or a test names the file the next dialog returns.
namespace Dialogs
{
  /// <summary>
  /// 打开文件对话框的替身:返回宿主指定的文件
  /// </summary>
  public static class FileDialog
  {
    /// <summary>
    /// 下一次打开对话框时选中的文件(完整路径);为空表示取消
    /// </summary>
    public static string nextFile { get; set; }

    /// <summary>
    /// 打开对话框:有指定的文件时返回 true 和该文件(用过即清空),否则返回 false
    /// </summary>
    public static bool Open(out string file)
    {
      file = nextFile;
      nextFile = null;
      return file != null;
    }
  }
}
