/*
 * Shows one AudioData in the attached UI_AudioPlayer and lets the user replace its clip. Set
 * reveals the panel and hides the set button for internal data. The button opens
 * UI_AddResourcePanel, whose callback stores and saves the new clip, then calls Set again to
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_AudioEditor : MonoBehaviour {

    public UI_AudioPlayer ap;
    public Button setButton;

    private AudioData ad;

    private void Start() {
        setButton.onClick.AddListener(OnClickSetButton);
    }

    private void OnClickSetButton() {
        // ad stays null until Set receives non-null data, so clicks before that do nothing.
        if(ad != null) {
            UI_AddResourcePanel.Create(null, OnSetAudioClipEnd);
        }
    }

    private void OnSetAudioClipEnd(AudioClip ac, Byte[] data, String suffix) {
        ad.SetAudioClip(ac);
        ad.Save(data, suffix);
        Set(ad);
    }

    public void Set(AudioData ad, Boolean autoPlay = false) {
        if(ad == null) {
            return;
        }
        this.ad = ad;
        gameObject.SetActive(true);
        ap.Set(ad.GetAudioClip(), autoPlay);
        if(ad.IsInternalData) {
            setButton.gameObject.SetActive(false);
        } else {
            setButton.gameObject.SetActive(true);
        }
    }
}
