/*
 * Keeps one persistent host object whose AudioSource components play clips, sorted into music and
 * sound lists whose volumes are set together from two global levels read back from PlayerPrefs.
 * GetInstance creates the host from a prefab on first use, and every static helper goes through
 * it. Create adds a new AudioSource to the host and records it as the last created. Background
 * music is a stack in bgMusicList whose last entry is the one playing. Update destroys finished
 * non-looping sources each frame, and loading the scene named "Load" destroys all music and sound
 * sources and empties the lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// 音乐管理类 + 音效
/// </summary>
[FunctionClassInfo(Name = "声音")]
public class MusicManager : MonoBehaviour
{
  private static MusicManager instance = null;

  /// <summary>
  /// Set once the host is destroyed. From then on GetInstance returns null, and nothing in this
  /// class sets it back to false.
  /// </summary>
  public static bool isDestroy;

  //创建的声音
  public List<AudioSource> musicList = new List<AudioSource>();
  public List<AudioSource> soundList = new List<AudioSource>();
  /// <summary>
  /// Sources owned by other objects and registered through AddAudioSource. They follow the music
  /// volume but are never destroyed here, only dropped from the list.
  /// </summary>
  public List<AudioSource> exList = new List<AudioSource>();

  public List<AudioClip> audioClipList = new List<AudioClip>();
  /// <summary>
  /// Returned as new arrays by GetMusicAudioClip and GetSoundAudioClip, so callers can't change
  /// these lists through the returned values.
  /// </summary>
  public List<AudioClip> musicAudioClipList = new List<AudioClip>();
  public List<AudioClip> soundAudioClipList = new List<AudioClip>();

  private float musicVolume = 1;
  private float soundVolume = 1;

  /// <summary>
  /// Background stack whose last element is the current track. Every entry was made by Create with
  /// isMusic true, so it is also in musicList.
  /// </summary>
  private List<AudioSource> bgMusicList = new List<AudioSource>();

  /// <summary>
  /// Written only by Create, and left unchanged when Create rejects a null clip. AddBGMusic reads
  /// it right after calling Create.
  /// </summary>
  private static AudioSource lastCreatedAudioSource;

  public float MusicVolume
  {
    get { return musicVolume; }
  }
  public float SoundVolume
  {
    get { return soundVolume; }
  }

  void OnDestroy()
  {
    isDestroy = true;
  }

  void OnEnable()
  {
    SceneManager.sceneLoaded += OnLoadScene;
  }

  void OnDisable()
  {
    SceneManager.sceneLoaded -= OnLoadScene;
  }

  void OnLoadScene(UnityEngine.SceneManagement.Scene scene, LoadSceneMode lsm)
  {
    // Only the scene named "Load" triggers cleanup. Any other scene load keeps every source,
    // because the host survives scene loads.
    if (scene.name != "Load")
    {
      return;
    }
    for (int i = 0; i < musicList.Count; i++)
    {
      Destroy(musicList[i]);
    }
    for (int i = 0; i < soundList.Count; i++)
    {
      Destroy(soundList[i]);
    }
    // exList and bgMusicList are only cleared. exList entries belong to other objects, and
    // bgMusicList entries were already destroyed through musicList.
    exList.Clear();
    bgMusicList.Clear();
    musicList.Clear();
    soundList.Clear();
  }

  public static MusicManager GetInstance()
  {
    if (isDestroy)
    {
      return null;
    }
    if (!instance)
    {
      // instance must be assigned before the volume setters run, because they call GetInstance
      // again. Without it, that call would find no instance and create another host, recursing
      // without end.
      instance = OBJ.Create("Tool/MusicManager").GetComponent<MusicManager>();
      if (PlayerPrefs.HasKey("[音乐大小]"))
      {
        SetMusicVolume(PlayerPrefs.GetFloat("[音乐大小]"));
      }
      if (PlayerPrefs.HasKey("[音效大小]"))
      {
        SetSoundVolume(PlayerPrefs.GetFloat("[音效大小]"));
      }
      // Keeps the host across scene loads, which is why OnLoadScene has to clean up its sources
      // itself.
      DontDestroyOnLoad(instance);
    }
    return instance;
  }

  public static AudioClip[] GetMusicAudioClip()
  {
    return GetInstance().musicAudioClipList.ToArray();
  }

  public static AudioClip[] GetSoundAudioClip()
  {
    return GetInstance().soundAudioClipList.ToArray();
  }

  /// <summary>
  /// 通过ID获取声音(ID去声音管理器获取)
  /// </summary>
  public static AudioClip Get(string id)
  {
    return GameData.GetInstance().auda.GetAudioClip(id);
  }

  #region 属性

  /// <summary>
  /// 设置音乐大小
  /// </summary>
  /// <param name="value">大小</param>
  public static void SetMusicVolume(float value)
  {
    // Writes the level straight onto every music source, replacing any per-source scaling done by
    // SetPlayVolume. For example, a source set to 0.5 × 0.8 = 0.4 becomes 0.6 after
    // SetMusicVolume(0.6). The value is not written to PlayerPrefs here.
    GetInstance().musicVolume = value;
    for (int i = 0; i < GetInstance().musicList.Count; i++)
    {
      GetInstance().musicList[i].volume = value;
    }
    for (int i = 0; i < GetInstance().exList.Count; i++)
    {
      // Unity's == reports destroyed sources as null. Those entries are removed, and i-- keeps the
      // next entry from being skipped.
      if (GetInstance().exList[i] != null)
      {
        GetInstance().exList[i].volume = value;
      }
      else
      {
        GetInstance().exList.RemoveAt(i);
        i--;
      }
    }
  }

  /// <summary>
  /// 设置音效大小
  /// </summary>
  /// <param name="value">大小</param>
  public static void SetSoundVolume(float value)
  {
    // Same absolute overwrite as SetMusicVolume, but only for soundList. External sources in
    // exList are left out.
    GetInstance().soundVolume = value;
    for (int i = 0; i < GetInstance().soundList.Count; i++)
    {
      GetInstance().soundList[i].volume = value;
    }
  }
  #endregion

  [FunctionInfoAttribute(Name = "最后创建的声音", Type = "R")]
  public static AudioSource LastCreatedAudioSource()
  {
    return lastCreatedAudioSource;
  }

  #region CreatAudio
  [FunctionInfoAttribute(Name = "播放音乐", Text = "播放·音乐，是否循环·")]
  public static void CreateMusic(AudioClip ac, bool loop = true)
  {
    Create(ac, true, loop);
  }
  [FunctionInfoAttribute(Name = "播放音效", Text = "播放·音效，是否循环·")]
  public static void CreateSound(AudioClip ac, bool loop = false)
  {
    Create(ac, false, loop);
  }

  /// <summary>
  /// Pauses each entry up to and including the first whose clip matches, then stops scanning. For
  /// example, with [A, B, C] and B's clip, A and B are paused, B is returned and C keeps playing.
  /// Returns null when nothing matches, and resumes nothing.
  /// </summary>
  public static AudioSource GetBGMusic(AudioClip ac)
  {
    AudioSource audioSource = null;
    for (int i = 0; i < GetInstance().bgMusicList.Count; i++)
    {
      GetInstance().bgMusicList[i].Pause();
      if (GetInstance().bgMusicList[i].clip == ac)
      {
        audioSource = GetInstance().bgMusicList[i];
        break;
      }
    }
    return audioSource;
  }

  /// <summary>
  /// 背景音乐是否播放中
  /// </summary>
  /// <returns></returns>
  public static bool IsPlayBGMusic()
  {
    // True whenever the stack is non-empty, even if its top source is currently paused.
    return GetInstance().bgMusicList.Count >= 1;
  }

  public static event Data.D_Void E_OnAddBGMusic;

  /// <summary>
  /// 添加背景音乐
  /// </summary>
  [FunctionInfoAttribute(Name = "添加背景音乐", Text = "添加背景音乐·")]
  public static void AddBGMusic(AudioClip ac, bool loop = true)
  {
    // Every background source is paused so that only the requested clip plays; an existing source
    // for the same clip is reused rather than duplicated, and moved to the top of the stack.
    AudioSource audioSource = null;
    for (int i = 0; i < GetInstance().bgMusicList.Count; i++)
    {
      GetInstance().bgMusicList[i].Pause();
      if (GetInstance().bgMusicList[i].clip == ac)
      {
        audioSource = GetInstance().bgMusicList[i];
      }
    }
    // No source for this clip yet, so a new music source is made. Create has already started it
    // playing.
    if (audioSource == null)
    {
      Create(ac, true, loop);
      audioSource = lastCreatedAudioSource;
    }
    // Remove followed by Add moves a reused source to the top. For a new source, Remove does
    // nothing.
    GetInstance().bgMusicList.Remove(audioSource);
    GetInstance().bgMusicList.Add(audioSource);
    audioSource.Play();
    if (E_OnAddBGMusic != null)
    {
      E_OnAddBGMusic();
    }
  }

  [FunctionInfoAttribute(Name = "添加背景音乐(使用关卡)", Text = "通过关卡·添加背景音乐")]
  public static void AddBGMusic_Level(Level level, bool loop = true)
  {
    if (level == null || level.ld == null)
    {      
      return;
    }    
    // Falls back to the default BGM id when the level's own clip can't be found, and does nothing
    // when neither lookup finds a clip.
    AudioClip ac = GameData.GetInstance().auda.GetAudioClip(level.ld.adID);
    if (ac == null)
    {
      ac = GameData.GetInstance().auda.GetAudioClip(GameData.GetInstance().Gatd.defBGM);
    }
    if(ac != null)
    {
      AddBGMusic(ac, loop);
    }
  }

  /// <summary>
  /// 删除背景音乐
  /// </summary>  
  [FunctionInfoAttribute(Name = "删除背景音乐", Text = "删除背景音乐·")]
  public static void RemoveBGMusic(AudioClip ac)
  {
    // Pauses every entry and keeps the last match, so with duplicate clips the topmost one is
    // removed.
    AudioSource audioSource = null;
    for (int i = 0; i < GetInstance().bgMusicList.Count; i++)
    {
      GetInstance().bgMusicList[i].Pause();
      if (GetInstance().bgMusicList[i].clip == ac)
      {
        audioSource = GetInstance().bgMusicList[i];
      }
    }
    if (audioSource != null)
    {
      GetInstance().bgMusicList.Remove(audioSource);
    }

    // The new top resumes. If the clip was not in the stack at all, this simply restarts the same
    // top after the pause.
    if (GetInstance().bgMusicList.Count >= 1)
    {
      GetInstance().bgMusicList[GetInstance().bgMusicList.Count - 1].Play();
      // When the new top plays the same clip as the removed source, it takes over that playback
      // position. For example, stack [X(m), Y(m)]: removing m drops Y, and X continues from Y's
      // time.
      if (audioSource != null && audioSource.clip == GetInstance().bgMusicList[GetInstance().bgMusicList.Count - 1].clip)
      {
        GetInstance().bgMusicList[GetInstance().bgMusicList.Count - 1].time = audioSource.time;
      }
    }

    if (audioSource != null)
    {
      // Delete runs last, after the removed source's time has been read.
      Delete(audioSource, true);
    }
  }  

  /// <summary>
  /// 删除全部背景音乐
  /// </summary>  
  [FunctionInfoAttribute(Name = "删除全部背景音乐", Text = "删除全部背景音乐")]
  public static void RemoveBGMusic_All()
  {
    // Delete removes entries from musicList, not bgMusicList, so this index loop sees a list that
    // doesn't shift. The list is cleared once afterwards.
    for (int i = 0; i < GetInstance().bgMusicList.Count; i++)
    {
      Delete(GetInstance().bgMusicList[i], true);
    }
    GetInstance().bgMusicList.Clear();
  }

  /// <summary>
  /// 当前的背景音乐
  /// </summary>
  [FunctionInfoAttribute(Name = "当前背景音乐", Text = "当前的背景音乐", Type = "R")]
  public static AudioSource GetCurrentBGMusic()
  {
    if (GetInstance().bgMusicList.Count > 0)
    {
      return GetInstance().bgMusicList[GetInstance().bgMusicList.Count - 1];
    }
    return null;
  }

  public static void AddAudioSource(AudioSource audioSource)
  {
    if (audioSource == null)
    {
      return;
    }
    // Takes the current music volume now, and later levels through SetMusicVolume. The source is
    // not in musicList, so Update never deletes it.
    audioSource.volume = GetInstance().musicVolume;
    GetInstance().exList.Add(audioSource);
  }

  /// <summary>
  /// 添加声音
  /// </summary>
  public static void Create(AudioClip ac, bool isMusic = false, bool loop = false)
  {
    if (ac == null)
    {
      Debug.LogError("AudioClip is Null");
      return;
    }
    // Each call adds another component to the same host GameObject, so all sources share the
    // host's position.
    AudioSource audioSource = GetInstance().gameObject.AddComponent<AudioSource>();
    audioSource.clip = ac;
    audioSource.loop = loop;
    audioSource.Play();
    if (isMusic)
    {
      audioSource.volume = GetInstance().musicVolume;
      GetInstance().musicList.Add(audioSource);
    }
    else
    {
      audioSource.volume = GetInstance().soundVolume;
      GetInstance().soundList.Add(audioSource);
    }
    lastCreatedAudioSource = audioSource;
  }
  #endregion

  #region 声音控制
  /// <summary>
  /// 删除声音
  /// </summary>
  /// <param name="audioSource"></param>
  [FunctionInfoAttribute(Name = "删除声音", Text = "删除·")]
  public static void TDelete(AudioSource audioSource)
  {
    // Anything not in musicList is handled as a sound. Delete destroys the source either way.
    if (GetInstance().musicList.Contains(audioSource))
    {
      Delete(audioSource, true);
    }
    else
    {
      Delete(audioSource, false);
    }
  }

  /// <summary>
  /// 停止播放
  /// </summary>
  [FunctionInfoAttribute(Name = "停止播放", Text = "停止播放·")]
  public static void StopPlaying(AudioSource audioSource)
  {
    // Update skips disabled sources, so a source stopped here is kept until StartPlaying enables
    // it again.
    audioSource.enabled = false;
  }

  /// <summary>
  /// 恢复播放
  /// </summary>
  [FunctionInfoAttribute(Name = "恢复播放", Text = "恢复播放·")]
  public static void StartPlaying(AudioSource audioSource)
  {
    audioSource.enabled = true;
  }
  
  /// <summary>
  /// 播放是否停止
  /// </summary>
  [FunctionInfoAttribute(Name = "播放是停止的", Text = "·的播放是停止的", Type = "R")]
  public static bool PlayingIsStop(AudioSource audioSource)
  {
    // Reports the enabled flag, not isPlaying. A source that finished but is still enabled counts
    // as not stopped.
    return !audioSource.enabled;
  }

  /// <summary>
  /// 设置循环状态
  /// </summary>
  [FunctionInfoAttribute(Name = "设置循环状态", Text = "设置·的循环状态为·")]
  public static void SetLoopState(AudioSource audioSource, bool isLoop = true)
  {
    if (audioSource == null)
    {
      return;
    }
    audioSource.loop = isLoop;
  }

  /// <summary>
  /// 循环状态
  /// </summary>
  [FunctionInfoAttribute(Name = "循环状态", Text = "·的循环状态")]
  public static bool GetLoopState(AudioSource audioSource)
  {
    if (audioSource == null)
    {
      return false;
    }
    return audioSource.loop;
  }

  /// <summary>
  /// 设置播放速度
  /// </summary>
  [FunctionInfoAttribute(Name = "设置播放速度", Text = "设置·的播放速度为·")]
  public static void SetPlaySpeed(AudioSource audioSource, float playSpeed = 1f)
  {
    if (audioSource == null)
    {
      return;
    }
    audioSource.pitch = playSpeed;
  }

  /// <summary>
  /// 播放速度
  /// </summary>
  [FunctionInfoAttribute(Name = "播放速度", Text = "·的播放速度")]
  public static float GetPlaySpeed(AudioSource audioSource)
  {
    if (audioSource == null)
    {
      return 1f;
    }
    return audioSource.pitch;
  }

  /// <summary>
  /// 设置播放音量
  /// </summary>
  [FunctionInfoAttribute(Name = "设置播放音量", Text = "设置·的播放音量为·")]
  public static void SetPlayVolume(AudioSource audioSource, float volume = 1f)
  {
    if (audioSource == null)
    {
      return;
    }
    // The given volume is scaled by the source's category level. For example, 0.5 on a music
    // source with MusicVolume 0.8 gives 0.4. Registered external sources and unknown sources get
    // the raw value.
    if (GetInstance().musicList.Contains(audioSource))
    {
      audioSource.volume = volume * GetInstance().MusicVolume;
    }
    else if (GetInstance().soundList.Contains(audioSource))
    {
      audioSource.volume = volume * GetInstance().SoundVolume;
    }
    else
    {
      audioSource.volume = volume;
    }
  }

  /// <summary>
  /// 播放音量
  /// </summary>
  [FunctionInfoAttribute(Name = "播放音量", Text = "·的播放音量", Type = "R")]
  public static float GetPlayVolume(AudioSource audioSource)
  {
    if (audioSource == null)
    {
      return 1f;
    }
    // Returns the actual scaled volume, such as 0.4 in the example above, not the value that was
    // passed to SetPlayVolume.
    return audioSource.volume;
  }

  /// <summary>
  /// 设置声音的状态
  /// </summary>
  [FunctionInfoAttribute(Name = "设置状态", Text = "设置声音的状态为·", Explain = "true为开启声音，false为关闭声音")]
  public static void SetActive(bool be)
  {
    // Deactivating the host silences all of its sources at once. It also runs OnDisable, which
    // unsubscribes from sceneLoaded until the host is activated again.
    GetInstance().gameObject.SetActive(be);
  }

  /// <summary>
  /// 删除声音
  /// </summary>
  public static bool Delete(AudioSource audioSource, bool isMusic = false)
  {
    // isMusic chooses the list to remove from, and the result is true only when the source was
    // found there. Update relies on that result to step back its index. The component is destroyed
    // in every case, and bgMusicList is not touched here.
    bool result = false;
    if (isMusic)
    {
      if (GetInstance().musicList.Contains(audioSource))
      {
        GetInstance().musicList.Remove(audioSource);
        result = true;
      }
    }
    else
    {
      if (GetInstance().soundList.Contains(audioSource))
      {
        GetInstance().soundList.Remove(audioSource);
        result = true;
      }
    }
    Destroy(audioSource);
    return result;
  }
  #endregion

  /// <summary>
  /// Removes non-looping sources that have finished playing; background music stays for its stack to
  /// resume or remove, and a source stopped by StopPlaying for StartPlaying. i-- only when an entry
  /// was actually removed, so the next entry is not skipped.
  /// </summary>
  private void Update()
  {
    do
    {
      for (int i = 0; i < musicList.Count; i++)
      {
        if (musicList[i].isPlaying || !musicList[i].enabled)
        {
          continue;
        }
        if (musicList[i].loop || bgMusicList.Contains(musicList[i]))
        {
          continue;
        }
        if (Delete(musicList[i], true))
        {
          i--;
        }
      }
      for (int i = 0; i < soundList.Count; i++)
      {
        if (soundList[i].isPlaying || !soundList[i].enabled)
        {
          continue;
        }
        if (soundList[i].loop)
        {
          continue;
        }
        if (Delete(soundList[i], false))
        {          
          i--;
        }
      }
      return;
    } while (false);
  }
}
