/*
 * Static helpers that read the game's save folders on disk. Both listing methods fall back to
 * Data.GameFilePath when no path is given, and they create a missing folder, so a first run
 * returns an empty array instead of throwing. JudgeDuplicateName only checks for a folder under
 * Data.GameFileSavePath.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class IO  {

    public static DirectoryInfo[] GetAllGameDirectory(string path = null)
    {
        if (path == null)
        {
            path = Data.GameFilePath;
        }
        DirectoryInfo di = new DirectoryInfo(path);
        if (!di.Exists)
        {
            di.Create();
        }
        return di.GetDirectories();

    }
    public static FileInfo[] GetAllGameFile(string path = null)
    {
        List<FileInfo> list = new List<FileInfo>();
        if (path == null)
        {
            path = Data.GameFilePath;
        }
        DirectoryInfo di = new DirectoryInfo(path);
        if (!di.Exists)
        {
            di.Create();
        }
        FileInfo[] fileinfo = di.GetFiles();
        for (int i = 0; i < fileinfo.Length; i++)
        {
            string name = fileinfo[i].Name;
            // LastIndexOf takes the final dot, so a file named a.b.ext gives the suffix ext. Files
            // with no dot are skipped.
            int lastPointIndex = name.LastIndexOf(".");
            if (lastPointIndex < 0)
            {
                continue;
            }
            string suffixName = name.Substring(lastPointIndex + 1);      //文件后辍
            // The suffix is taken without its dot and compared ordinally and case-sensitively, so
            // it matches only if Data.GameFileSuffixName has no leading dot and the same case.
            if (suffixName.Equals(Data.GameFileSuffixName))              //如果是游戏文件后辍
            {
                name = name.Substring(0, lastPointIndex);                //文件名去掉后辍
                list.Add(fileinfo[i]);
            }
        }
        return list.ToArray();
    }

    //判断名字是否重复
    public static bool JudgeDuplicateName(string fileName)
    {
        // The folder name is the given name with an AG_ prefix. A plain file with that name does
        // not count as a duplicate.
        if (Directory.Exists(Data.GameFileSavePath + "/AG_" + fileName))            //文件夹是否存在
        {
            return true;
        }
        return false;
    }
}
