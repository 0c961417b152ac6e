/*
 * Plays one AudioClip on a looping AudioSource that lives on its own GameObject. It offers a
 * play/pause button, time texts and a slider holding playback as a 0–1 fraction of clip length.
 * While playing, Update moves the text and slider. Pressing the slider pauses that sync, and
 * releasing it seeks to the slider's value. Enabling the player silences MusicManager, and
 * disabling it restores the music and clears the clip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UI_AudioPlayer : MonoBehaviour {

    public Text playTimeText;
    public Text playMaxTimeText;
    public Button playButton;
    public Slider playSlider;

    /// <summary>
    /// Marks a stop made by Pause, so Update does not rewind it the way it rewinds other stops.
    /// </summary>
    private Boolean isPause = false;
    /// <summary>
    /// True while the slider is held, so Update does not overwrite the user's drag.
    /// </summary>
    private Boolean isControlPlaySlider = false;
    private AudioClip ac;
    private AudioSource audioSource;
    private UI_EventCallback ec;

    private void Awake() {
        // 音效播放器
        audioSource = new GameObject("AudioPlayer").AddComponent<AudioSource>();
        audioSource.loop = true;
        // 播放暂停按钮
        playButton.onClick.AddListener(PlayOrPause);
        // 播放进度滑动条
        ec = playSlider.gameObject.AddComponent<UI_EventCallback>();
        ec.E_OnPointerDown += OnPointerDown;
        ec.E_OnPointerUp += OnPointerUp;
    }

    private void OnDestroy() {
        // 音效播放器不是本物体的子物体，一同销毁
        if(audioSource) {
            Destroy(audioSource.gameObject);
        }
    }

    private void OnEnable() {
        MusicManager.SetActive(false);
    }

    private void OnDisable() {
        MusicManager.SetActive(true);
        // Clearing here empties the texts and slider and disables the button whenever the panel is
        // hidden.
        Set(null);
    }

    private void OnPointerDown(PointerEventData data) {
        isControlPlaySlider = true;
    }

    private void OnPointerUp(PointerEventData data) {
        isControlPlaySlider = false;
        // The seek happens once, on release, using the fraction the user dragged to.
        SetPlaybackProgress(playSlider.value);
    }

    private void Update() {
        if(ac) {
            if(audioSource.isPlaying) {
                playTimeText.text = audioSource.time.ToString("f2");
                if(isControlPlaySlider == false) {
                    // Example: at 3 seconds into a 12-second clip the slider shows 0.25.
                    playSlider.value = audioSource.time / ac.length;
                }
            } else {
                // A stop that was not a pause, such as a stopped source, rewinds to the start.
                if(isPause == false) {
                    SetPlaybackProgress(0);
                }
            }
        }
    }

    public void SetPlaybackProgress(Single value) {
        if(ac) {
            // A full slider seeks 0.01 seconds before the end instead of exactly to the length, so
            // a 12-second clip goes to 11.99.
            if(value == 1) {
                audioSource.time = ac.length - 0.01f;
            } else {
                audioSource.time = ac.length * value;
            }
            playTimeText.text = audioSource.time.ToString("f2");
            playSlider.value = value;
        }
    }

    public void PlayOrPause() {
        if(ac) {
            if(audioSource.isPlaying) {
                Pause();
            } else {
                Play();
            }
        }
    }

    public void Play() {
        if(ac) {
            isPause = false;
            audioSource.Play();
        }
    }

    public void Pause() {
        if(ac) {
            isPause = true;
            audioSource.Pause();
        }
    }

    public void Set(AudioClip ac, Boolean autoPlay = false) {
        this.ac = ac;
        if(ac == null) {
            playTimeText.text = String.Empty;
            playMaxTimeText.text = String.Empty;
            playSlider.value = 0;
            audioSource.Pause();
            audioSource.clip = null;
            playButton.interactable = false;
        } else {
            playButton.interactable = true;
            Boolean isSame = false;
            // Handing in the clip already loaded keeps the current position and play state unless
            // autoPlay is set.
            if(audioSource.clip == ac) {
                isSame = true;
            }
            audioSource.clip = ac;
            if(isSame == false) {
                SetPlaybackProgress(0);
            }
            playMaxTimeText.text = ac.length.ToString("f2");
            if(autoPlay) {
                audioSource.Play();
            } else if(isSame == false) {
                // A new clip without autoPlay waits at 0. Pause sets isPause, so Update leaves it
                // there.
                Pause();
            } 
        }
    }

}
