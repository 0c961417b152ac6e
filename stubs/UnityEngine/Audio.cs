// Stand-in for the Unity engine, written for this project: own code from the game's callers, not Unity's source.

namespace UnityEngine
{
  /// <summary>
  /// 音频片段：只有名字与长度，不含采样数据
  /// </summary>
  public class AudioClip : Object
  {
    /// <summary>
    /// 秒
    /// </summary>
    public float length { get; private set; }

    /// <summary>
    /// 长度 = 采样数 / 频率
    /// </summary>
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
    {
      return new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }
  }

  /// <summary>
  /// 音源：不出声，只按 Time.unscaledTime 计播放位置。
  /// 不循环时片段长度走完即停止（isPlaying 变为 false，位置回到 0）；组件禁用时停止，启用时若 playOnAwake 则重新播放。
  /// </summary>
  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public float volume = 1;
    public float pitch = 1;
    public bool loop;
    public bool playOnAwake = true;

    bool playing;
    /// <summary>
    /// 位置 pos 所对应的 Time.unscaledTime
    /// </summary>
    float mark;
    float pos;

    public bool isPlaying
    {
      get
      {
        Advance();
        return playing;
      }
    }

    /// <summary>
    /// 播放位置（秒）
    /// </summary>
    public float time
    {
      get
      {
        Advance();
        return pos;
      }
      set
      {
        pos = value;
        mark = Time.unscaledTime;
      }
    }

    /// <summary>
    /// 从当前位置开始播放（停止后位置为 0，暂停后为暂停处）
    /// </summary>
    public void Play()
    {
      Advance();
      playing = true;
      mark = Time.unscaledTime;
    }

    public void Pause()
    {
      Advance();
      playing = false;
    }

    public void Stop()
    {
      playing = false;
      pos = 0;
    }

    /// <summary>
    /// 把播放位置推进到现在
    /// </summary>
    void Advance()
    {
      float now = Time.unscaledTime;
      if (playing && clip != null)
      {
        pos += now - mark;
        if (pos >= clip.length)
        {
          if (loop && clip.length > 0) pos %= clip.length;
          else Stop();
        }
      }
      mark = now;
    }

    void OnEnable()
    {
      if (playOnAwake && clip != null) Play();
    }

    void OnDisable()
    {
      Stop();
    }
  }
}
