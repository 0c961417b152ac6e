/*
 * Loads image and sound files in coroutines on its own GameObject, which survives scene loads, and
 * counts the files in flight. A caller queues files with LoadSprite or LoadAudioClip and then
 * calls LoadEndDetection. The end callback fires only after that call, once the count is back to
 * zero, and then the object destroys itself. Each loaded resource is cached in ResourceDataManager
 * under its file before the caller's callback runs. A file that fails is logged and its callback
 * is never called.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 文件加载器
/// 通过 WWW 异步加载文件中的图片和声音,加载的资源存入 ResourceDataManager。
/// 所有文件加入后调用 LoadEndDetection,全部加载完毕时调用一次 De_OnAllLoadEnd(没有文件时立即调用),然后销毁自己。
/// </summary>
public class FileLoader : MonoBehaviour
{
  public delegate void D_OnLoadSprite(Sprite sp);
  public delegate void D_OnLoadAudioClip(AudioClip ac);

  /// <summary>
  /// 全部加载完毕
  /// </summary>
  public Data.D_Void De_OnAllLoadEnd;

  /// <summary>
  /// 正在加载的文件数量
  /// </summary>
  int loadCount = 0;

  /// <summary>
  /// 已加入所有文件
  /// </summary>
  bool isLoadEndDetection = false;

  public static FileLoader Create()
  {
    GameObject go = new GameObject("FileLoader");
    DontDestroyOnLoad(go);
    return go.AddComponent<FileLoader>();
  }

  public void LoadSprite(FileInfo fi, D_OnLoadSprite callback)
  {
    loadCount++;
    StartCoroutine(Load(fi, www =>
    {
      Texture2D t2d = www.texture;
      // The sprite covers the whole texture with its pivot at the centre.
      Sprite sp = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
      sp.name = System.IO.Path.GetFileNameWithoutExtension(fi.Name);
      ResourceDataManager.GetInstance().Add(fi, sp);
      callback(sp);
    }));
  }

  public void LoadAudioClip(FileInfo fi, D_OnLoadAudioClip callback)
  {
    loadCount++;
    StartCoroutine(Load(fi, www =>
    {
      AudioClip ac = www.GetAudioClip();
      ac.name = System.IO.Path.GetFileNameWithoutExtension(fi.Name);
      ResourceDataManager.GetInstance().Add(fi, ac);
      callback(ac);
    }));
  }

  /// <summary>
  /// 所有文件已加入,开始检测加载结束
  /// </summary>
  public void LoadEndDetection()
  {
    isLoadEndDetection = true;
    CheckLoadEnd();
  }

  IEnumerator Load(FileInfo fi, System.Action<WWW> onLoad)
  {
    WWW www = new WWW("file://" + fi.FullName);
    yield return www;
    if (www.error == null)
      onLoad(www);
    else
      Debug.LogError("加载文件失败 - " + fi.FullName + " : " + www.error);
    // The count drops after success or failure alike, so one bad file never holds back the end
    // callback.
    loadCount--;
    CheckLoadEnd();
  }

  void CheckLoadEnd()
  {
    if (!isLoadEndDetection || loadCount > 0)
      return;
    // 只调用一次
    isLoadEndDetection = false;
    if (De_OnAllLoadEnd != null)
      De_OnAllLoadEnd();
    Destroy(gameObject);
  }
}
