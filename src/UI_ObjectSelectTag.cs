/*
 * Groups object selection frames under one collapsible header and keeps them in a list parented to
 * the grid. The header shows the tag followed by the frame count. The grid's height is recomputed
 * after every add, remove or header click, and frame clicks are re-raised through E_OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_ObjectSelectTag : MonoBehaviour {
	public bool isFold;
	public Text text;
	public GridLayoutGroup grid;

	public string tag;

	public delegate void D_OnClickTag (UI_ObjectSelectTag ost);

	public event D_OnClickTag E_OnClickTag;

	public delegate void D_OnClick (UI_ObjectSelectFrame osf);

	public event D_OnClick E_OnClick;

	List <UI_ObjectSelectFrame> list = new List <UI_ObjectSelectFrame> ();

	/// <summary>
	/// The grid's designed size becomes the size of one cell, then its height drops to 0 until
	/// frames are added.
	/// </summary>
	void Awake () {
		Vector2 size = grid.GetComponent <RectTransform> ().sizeDelta;
		grid.cellSize = size;
		grid.GetComponent <RectTransform> ().sizeDelta = new Vector2 (size.x, 0);
	}

	public Vector2 GetSize () {
		return grid.GetComponent <RectTransform> ().sizeDelta + GetComponent <RectTransform> ().sizeDelta;
	}

	public Vector2 GetGridSize () {
		return grid.GetComponent <RectTransform> ().sizeDelta;
	}

	public Vector2 GetGridFrameSize () {
		return grid.cellSize;
	}

	/// <summary>
	/// Matches by reference on each frame's obj; when nothing matches, index is set to list.Count,
	/// the position a new frame would take.
	/// </summary>
	public UI_ObjectSelectFrame GetObjectSelectFrame (object obj, out int index) {
		for (int i = 0; i < list.Count; i++) {
			if (list[i].obj == obj) {
				index = i;
				return list[i];
			}
		}
		index = list.Count;
		return null;
	}

	public UI_ObjectSelectFrame Add (object obj) {
		UI_ObjectSelectFrame osf = UI_ObjectSelectFrame.Create (obj, grid.transform);
		osf.E_OnClick += OnClick;
		AddOSF (osf);
		return osf;
	}

	void SetText (string str) {
		text.text = str + "[" + list.Count + "]";
	}

	/// <summary>
	/// A frame already listed is not added twice, but it is still reparented and relabeled, so a
	/// frame can move here from another tag.
	/// </summary>
	public void AddOSF (UI_ObjectSelectFrame osf) {
		if (!list.Contains (osf)) {
			list.Add (osf);
		}
		osf.ost = this;
		osf.transform.SetParent (grid.transform);
		SetText (tag);
		SetGridSize ();
	}

	public void RemoveOSF (UI_ObjectSelectFrame osf) {
		if (list.Contains (osf)) {
			list.Remove (osf);
		}
		SetText (tag);
		SetGridSize ();
	}

	/// <summary>
	/// Height is cell height times frame count while the grid is active, else 0; example: cell
	/// 200x50 with 3 frames gives height 150 and anchored y -75.
	/// </summary>
	void SetGridSize () {
		RectTransform rect = grid.GetComponent <RectTransform> ();
		if (grid.gameObject.activeSelf) {
			rect.sizeDelta = new Vector2 (grid.cellSize.x, grid.cellSize.y * list.Count);
		} else {
			rect.sizeDelta     = new Vector2 (grid.cellSize.x, 0);
		}
		rect.anchoredPosition = new Vector2 (rect.anchoredPosition.x, rect.sizeDelta.y * -0.5f);
	}

	public static UI_ObjectSelectTag Create (string name, Transform parent) {
		UI_ObjectSelectTag ost = OBJ.CreateUI ("UI/GameEditor/ObjectSelectTag", parent).GetComponent <UI_ObjectSelectTag> ();
		ost.tag = name;
		ost.text.text = name;
		return ost;
	}

	public void SetFold (bool be) {
		isFold = be;
		grid.gameObject.SetActive (isFold);
	}

	public void OnClickTag () {
		SetFold (!isFold);
		SetGridSize ();
		if (E_OnClickTag != null) {
			E_OnClickTag (this);
		}
	}

	public void OnClick (UI_ObjectSelectFrame osf) {
		if (E_OnClick != null) {
			E_OnClick (osf);
		}
	}

}
