using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System.IO;

public class UI_AddResourcePanel : MonoBehaviour
{
    public Text info;
    public InputField URLInputField;
    public Button URLButton;
    public Image image;

    private static UI_AddResourcePanel instance;

	private string loadType;//加载类型

    public delegate void D_AddSpriteEnd(Sprite sp);
    public event D_AddSpriteEnd De_AddSpriteEnd;

    public delegate void D_AddAudioEnd(AudioClip ac,byte[] data,string suffix);
    public event D_AddAudioEnd De_AddAudioEnd;

    Sprite sprite;
    AudioClip ac;

    /// <summary>
    /// The mode comes from the callbacks. The typed Create overloads set only one of the two
    /// events, so at most one of these is true after them.
    /// </summary>
    bool isSprite { get { return De_AddSpriteEnd != null; } }
    bool isAudio { get { return De_AddAudioEnd != null; } }

    /// <summary>
    /// 在线加载
    /// </summary>
    public void URLLoad()
	{
		// URLs shorter than three characters are rejected before any suffix check.
		if (URLInputField.text.Length < 3) 
		{
			info.text = "链接长度不科学！";
			info.color = Color.red;
			return;
		}
		// The suffix is everything after the last dot, so a path ending in "pic.png" gives "png".
		// With no dot it stays null and fails whichever format check applies. The comparisons are
		// case-sensitive, so "PNG" is rejected.
		int dotIndex = URLInputField.text.LastIndexOf ('.');
		string suffix = null;
		if(dotIndex >= 0)
		{
			suffix = URLInputField.text.Substring(dotIndex + 1, URLInputField.text.Length - dotIndex - 1);
		}
		if (isAudio && (suffix != "wav" && suffix != "mp3" && suffix != "ogg"))
		{
			info.text = "链接后缀必须是 mp3、wav、ogg 中的一个！";
			info.color = Color.red;
			return;
		}
		if(isSprite)
		{
            Debug.Log(suffix + "===" + (suffix == "jpeg"));
			if (suffix != "jpg" && suffix != "png" && suffix != "jpeg")
			{
				info.text = "链接后缀必须是 jpg、jpeg、png 中的一个！";
				info.color = Color.red;
				return;
			}
		}
		// Load is started with no path, so it reads the URL from the input field itself.
		loadType = "URL";
		StartCoroutine(Load());
	}

    void Start()
    {
        URLInputField.onValueChanged.AddListener(OnURLInput);
    }

    /// <summary>
    /// The URL button is enabled only while the input field holds some text.
    /// </summary>
    void OnURLInput(string value)
    {
        if(value != string.Empty)
        {
            URLButton.interactable = true;
        }
        else
        {
            URLButton.interactable = false;
        }
    }

    /// <summary>
    /// 本地加载
    /// </summary>
    public void LocalLoad ()
	{
		loadType = "Local";

		// structSize must hold the marshalled size of the structure before the call. The buffer
		// lengths passed in come from the strings allocated below: 256 characters for the full
		// path and 64 for the file title.
		OpenFileName ofn = new OpenFileName ();
		ofn.structSize = Marshal.SizeOf (ofn);
        // Title and filter follow the current mode; with neither callback set, neither is
        // assigned.
        if(De_AddSpriteEnd != null)
        {
            ofn.title = "选择图片";
            ofn.filter = "Sprite Files(*.jpg,*.png)\0*.jpg;*.png";
        }
        else if(De_AddAudioEnd != null)
        {
            ofn.title = "选择音乐";
            ofn.filter = "Audio Files(*.mp3,*.ogg,*.wav)\0*.mp3;*.ogg;*.wav";
        }
		
		ofn.file = new string (new char[256]);
		ofn.maxFile = ofn.file.Length;
		ofn.fileTitle = new string (new char[64]);
		ofn.maxFileTitle = ofn.fileTitle.Length;
		ofn.initialDir = Application.dataPath;
		ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;
		if (DllTest.GetOpenFileName (ofn)) 
		{
			StartCoroutine (Load ("file://" + ofn.file));
		}
	}

	/// <summary>
	/// A null path means the URL case, so the input field's text is used.
	/// </summary>
	IEnumerator Load (string path = null)
	{
		if (path == null) 
		{
			path = URLInputField.text;
        }
        WWW www = new WWW(path);

        // Polls once per frame and shows progress until WWW reports an error or finishes. An error
        // ends the loop without calling LoadEnd.
        while(true)
        {
            if(www.error != null)
            {
                info.text = "加载时发生错误:" + www.error;
                info.color = Color.red;
                break;
            }
            info.text = "加载进度:" + www.progress;
            info.color = Color.blue;

            if (www.progress >= 1 && www.isDone)
            {
                info.text = "加载完成！";
                LoadEnd(www);
                break;
            }
            yield return null;
        }
	}

	void LoadEnd(WWW www)
	{
		// An empty body counts as a failure. Sprite mode builds a sprite over the whole texture
		// with a centre pivot. Audio mode passes the clip, the raw bytes and the URL's extension,
		// which keeps its dot (for example ".ogg"). Any exception while decoding is shown in the
		// info text.
		if (www.bytes.Length > 0) 
		{
            try
            {
                if (isSprite && www.texture)
                {
                    sprite = Sprite.Create(www.texture, new Rect(new Vector2(0f, 0f), new Vector2(www.texture.width, www.texture.height)), new Vector2(0.5f, 0.5f));
                    OnClickAddButton();
                }
                else if (isAudio && www.GetAudioClip())
                {
                    ac = www.GetAudioClip();
                    if (De_AddAudioEnd != null)
                    {
                        De_AddAudioEnd(ac, www.bytes, System.IO.Path.GetExtension(www.url));
                    }
                    OnClickAddButton();
                }
                else
                {
                    info.text = "无法读取该文件！";
                    info.color = Color.red;
                }
            }
            catch(System.Exception e)
            {
                info.text = "无法读取该文件！" + e;
                info.color = Color.red;
            }
        }
		else 
		{
			info.text = "加载失败！";
			info.color = Color.red;
		}
	}

    /// <summary>
    /// Fires the sprite callback with the last built sprite and then hides the panel. The audio
    /// callback has already run in LoadEnd by this point.
    /// </summary>
    public void OnClickAddButton()
    {
        if(De_AddSpriteEnd != null)
        {
            De_AddSpriteEnd(sprite);
        }
        Close();
    }

	/// <summary>
	/// The first call instantiates the prefab and later calls reactivate the same object. The info
	/// text and both callbacks are reset each time, so a previous caller's handler is not carried
	/// over.
	/// </summary>
	private static UI_AddResourcePanel Create(Transform parent)
    {
		if (!instance) 
		{
			instance = OBJ.CreateUI ("UI/GameEditor/UI_AddResourcePanel", parent).GetComponent<UI_AddResourcePanel> ();
		}
		else
		{
			instance.gameObject.SetActive (true);
		}
        instance.info.text = string.Empty;
        instance.De_AddAudioEnd = null;
        instance.De_AddSpriteEnd = null;
        return instance;
    }

    public static UI_AddResourcePanel Create(Transform parent, D_AddSpriteEnd callback)
    {
        UI_AddResourcePanel ui_arp = Create(parent);
        ui_arp.De_AddSpriteEnd = callback;
        return ui_arp;
    }

    public static UI_AddResourcePanel Create(Transform parent,D_AddAudioEnd callback)
    {
        UI_AddResourcePanel ui_arp = Create(parent);
        ui_arp.De_AddAudioEnd = callback;
        return ui_arp;
    }

    public void Close()
    {
        Debug.Log(1234);
        gameObject.SetActive(false);
    }
}
