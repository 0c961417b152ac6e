/*
 * Dark backing panel placed under focused UI. Enabled panels are kept in a static list in opening
 * order, and only the newest one stays visible. Enabling a panel makes all earlier ones
 * transparent, and disabling one restores the colour of whichever panel is now last. A panel
 * destroys itself when disabled, so each one is used once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 获得焦点的界面的底层
/// </summary>
public class UI_Panel : MonoBehaviour
{

	public enum PanelMode
	{
		Common,//宽度和高度为3000，普通用法
		Fill,//填充
	}

	public static int GetPanelCount()
	{
		int count = 0;
		for (int i = 0; i < panelList.Count; i++)
		{
			// Panels scaled to zero count as hidden and are skipped.
			if (panelList[i].transform.lossyScale != Vector3.zero) count++;
		}
		return count;
	}

	public static UI_Panel Create(Transform parent = null, PanelMode pm = PanelMode.Common)
	{
		UI_Panel up = OBJ.CreateUI("UI/UI_Panel", parent).GetComponent<UI_Panel>();
		// Common panels become the parent's first child, so they are drawn behind the UI they
		// back; Fill panels keep their place.
		if (pm == PanelMode.Common) up.SetSiblingIndex(0);
		up.SetPanelMode(pm);
		up.transform.localPosition = new Vector3(0, 0, 500);
		return up;
	}

	public void SetPanelMode(PanelMode pm)
	{
		if (pm == PanelMode.Common)
		{
			GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			GetComponent<RectTransform>().sizeDelta = new Vector2(3000, 3000);
		}
		else if (pm == PanelMode.Fill)
		{
			GetComponent<RectTransform>().anchorMin = Vector2.zero;
			GetComponent<RectTransform>().anchorMax = Vector2.one;
			GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		}

	}

	private static List<UI_Panel> panelList = new List<UI_Panel>();
	private Image image;
	private Color initColor;
	public delegate void D_OnClose();
	public D_OnClose De_OnClose;

	public void SetSiblingIndex(int index)
	{
		RectTransform rt = GetComponent<RectTransform>();
		if (rt)
		{
			rt.SetSiblingIndex(index);
		}
	}

	// Use this for initialization
	void Awake()
	{
		image = GetComponent<Image>();
		initColor = image.color;
	}

	void OnEnable()
	{
		for (int i = 0; i < panelList.Count; i++)
		{
			Color c = image.color;
			c.a = 0;
			panelList[i].image.color = c;
		}
		panelList.Add(this);
	}

	// Update is called once per frame
	public void Update()
	{

	}

	void OnDisable()
	{
		panelList.Remove(this);
		for (int i = 0; i < panelList.Count; i++)
		{
			// The new top panel gets initColor, the starting colour of the panel being closed; the
			// others get alpha 0.
			if (i == panelList.Count - 1) panelList[i].image.color = initColor;
			else
			{
				Color c = image.color;
				c.a = 0;
				panelList[i].image.color = c;
			}
		}
		Destroy(gameObject);
	}
}
