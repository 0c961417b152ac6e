/*
 * Drives the editor's placement choices through four selection lists: place mode, unit classify,
 * unit to place and shown layer. Data comes from GameData's unit array. Load fills the mode,
 * classify and layer lists in LateUpdate whenever isLoad is set, which Start and a finished game
 * load both do, and selecting a classify rebuilds the unit list. Picking a unit limits the usable
 * place modes, switches the layer, updates its help entry and raises E_OnSelectUnitData, while
 * per-unit place counts follow PlaceUnitManager's create and delete events.
 */
using UnityEngine;
using UnityEngine.UI;
//使用系统数据结构
using System.Collections.Generic;
using System;

public class UI_PlaceObjectPanel : MonoBehaviour { 

	/// <summary>
	/// Each mode is its own bit, so a unit's placeMode can combine several, e.g. Common | Pull is
	/// 0x0006; None and All have no Info attribute, and UpdatePlaceMode adds frames only for
	/// members whose Info is found.
	/// </summary>
	[Flags]
	public enum PlaceMode {
		None        = 0x0000,
		All         = 0x0001,
		[Info (Name = "普通", Explain = "点击场景直接创建单位", KeyboardShortcuts = KeyCode.A)]
		Common      = 0x0002,
		[Info (Name = "拉升", Explain = "按照指定的尺寸创建单位", KeyboardShortcuts = KeyCode.S)]
		Pull        = 0x0004,
		[Info (Name = "平铺", Explain = "同拉升，但是显示模式不同\n\n注意：该模式可能和 <color=red>[矩形模式]</color> 在场景上看不出区别。用这个模式放置的单位是一个整体，性能消耗要更小。", KeyboardShortcuts = KeyCode.D)]
		Tile        = 0x0008,
		[Info (Name = "矩形", Explain = "按照指定的尺寸同时创建多个单位\n\n注意：该模式可能和 <color=red>[平铺模式]</color> 在场景上看不出区别。用这个模式放置的单位都是独立的，性能消耗会更大。", KeyboardShortcuts = KeyCode.F)]
		Rect        = 0x0010,
	}

	public UI_SelectPanel placeMode;
	public UI_SelectPanel placeClassify;
	public UI_SelectPanel placeObject;
	public UI_SelectPanel showLayer;

	/// <summary>
	/// Shortcuts for the first ten classify frames in list order; any further classifies get none.
	/// </summary>
	List <KeyCode> ClassifyKeyboardShortcutsList = new List <KeyCode> () { KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Y, KeyCode.U, KeyCode.I, KeyCode.O, KeyCode.P };

	PlaceMode currentPlaceMode;
	public PlaceMode CurrentPlaceMode {
		get { return currentPlaceMode; }
	}

	DataArray currentDataArray;

	//记录上次操作
	PlaceMode lastSelectPlaceMode;

	/// <summary>
	/// Maps a classify id to the index of the unit frame last selected in it, restored when that
	/// classify is opened again; cleared on game load.
	/// </summary>
	Dictionary <string, int> lastSelectObjectIndexDic = new Dictionary <string, int> ();

	//单位类型id对应的帮助面板条目
	Dictionary <string, UI_HelpInfoFrame> helpFrames = new Dictionary <string, UI_HelpInfoFrame> ();

	//是否加载
	bool isLoad;

	public delegate void D_OnSelectUnitData (UnitData ud);

	/// <summary>
	/// Raised with the chosen UnitData, or with null when the empty frame is picked.
	/// </summary>
	public D_OnSelectUnitData E_OnSelectUnitData;

	public delegate void D_OnSetLayer (string layer);

	public event D_OnSetLayer E_OnSetLayer;

	public string CurrentLayer {
		get { return GameEditor.Layer; }
	}

	//----------------------------------------------------------------------------------------------------------------------------------
	//Unity

	void Awake () {
		// Subscribed in Awake and removed in OnDestroy, so place counts keep following creations
		// and deletions even while the panel is disabled.
		PlaceUnitManager.E_OnCreatePlaceUnitEnd += OnCreatePlaceUnitEnd;
		PlaceUnitManager.E_OnDeletePlaceUnit += OnDeletePlaceUnit;
	}

	void OnDestroy () {
		PlaceUnitManager.E_OnCreatePlaceUnitEnd -= OnCreatePlaceUnitEnd;
		PlaceUnitManager.E_OnDeletePlaceUnit -= OnDeletePlaceUnit;
	}

	void OnEnable () {
		GameEditor.E_OnLoadGameEnd += OnLoadGame;
		EventManager.E_AddData += OnUpdateData;
		EventManager.E_RemoveData += OnUpdateData;
	}

	void OnDisable () {
		GameEditor.E_OnLoadGameEnd -= OnLoadGame;
		EventManager.E_AddData -= OnUpdateData;
		EventManager.E_RemoveData -= OnUpdateData;
	}

	public void Start () {
		SetUnitDataPlaceNumber ();

		placeMode.E_OnSelect += OnSelectPlaceMode;

		placeClassify.E_OnSelect += OnSelectPlaceClassify;

		placeObject.E_OnSelect += OnSelectPlaceObject;

		showLayer.E_OnSelect += OnSelectShowLayer;

		isLoad = true;

		placeMode.autoSelect = false;
		placeObject.autoSelect = false;
		placeClassify.autoSelect = false;

		// Deactivating and reactivating runs OnDisable and then OnEnable, so the game-load and
		// data events are unsubscribed and subscribed again.
		gameObject.SetActive (false);

		gameObject.SetActive (true);
	}

	void OnLoadGame () {
		// A new game invalidates remembered indices and help entries, and isLoad makes the next
		// LateUpdate rebuild the lists.
		lastSelectObjectIndexDic.Clear ();
		foreach (UI_HelpInfoFrame helpFrame in helpFrames.Values) {
			Destroy (helpFrame.gameObject);
		}
		helpFrames.Clear ();
		isLoad = true;
		SetUnitDataPlaceNumber ();
	}

	/// <summary>
	/// 单位数据添加、删除或修改后重新列出分类和放置对象
	/// </summary>
	void OnUpdateData (object obj) {
		if (obj is UnitData) {
			// Only unit data changes matter here; the classify list is rebuilt and reselected at
			// its previous index.
			UpdatePlaceClassify (currentDataArray);
		}
	}

	void LateUpdate () {
		if (isLoad) {
			isLoad = false;
			Load ();
		}
	}

	//----------------------------------------------------------------------------------------------------------------------------------
	//Load

	public void Load () {
		currentDataArray = GameData.GetInstance ().uda;
		UpdatePlaceMode ();
		placeMode.AutoSelect ();

		UpdatePlaceClassify (currentDataArray);
		placeClassify.AutoSelect ();

		UpdateShowLayer ();
		showLayer.AutoSelect ();

		// Depth and layer are reset through Timer.Create_DelayFrame rather than inline, after the
		// AutoSelect calls above.
		Timer.Create_DelayFrame (Load_, 0);
	}

	void Load_ () {
		SetDepth (0);
		SetLayer (null);
	}

	//----------------------------------------------------------------------------------------------------------------------------------
	//ChangeDepth

	void SetDepth (float depth) {
		GameEditor.Depth = depth;
	}
	
	//----------------------------------------------------------------------------------------------------------------------------------
	//ShowLayer

	void UpdateShowLayer () {
		showLayer.Clear ();
		// Display names differ from the values; the values are what SetLayer stores in
		// GameEditor.Layer and what SetLayerButton matches against UnitData.layer.
		showLayer.Add ("单位").value = "Unit";
		showLayer.Add ("装饰").value = "Decoration";
		showLayer.Add ("路径").value = "Path";
		showLayer.Add ("区域").value = "Rect";
	}

	//----------------------------------------------------------------------------------------------------------------------------------
	//Selct

	//Mode

	void UpdatePlaceMode () {
		placeMode.Clear ();
		// Enum.GetValues returns every declared member, including None and All.
		foreach (int value in Enum.GetValues (typeof (PlaceMode))) {
			string name = ((PlaceMode) value).ToString ();

			InfoAttribute infoAttribute = Tool.GetInfoAttribute (((PlaceMode) value), name);
			UI_SelectFrame sf = null;
			if (infoAttribute != null) {
				sf = placeMode.Add (infoAttribute.Name);
				if (infoAttribute.KeyboardShortcuts != KeyCode.None) {
					sf.SetKeyboardShortcuts (infoAttribute.KeyboardShortcuts);
				}
				if (infoAttribute.Explain != null) {
					UI_HelpText.Create (sf.gameObject, infoAttribute.Explain);
				}
				sf.value = ((PlaceMode) value).ToString ();
				sf.obj = (PlaceMode) value;
			}
		}
	}

	void OnSelectPlaceMode (UI_SelectFrame sf) {
		if (sf.obj is PlaceMode) {
			currentPlaceMode = (PlaceMode) sf.obj;
		}
	}

	//Class

	public void UpdatePlaceClassify (DataArray da = null) {
		if (da == null) {
			da = GameData.GetInstance().uda;
		}

		// The selected position is kept, so the rebuilt list reselects the same slot, which is not
		// the same classify if the order changed.
		int index = placeClassify.GetSelectFrameIndex (placeClassify.GetCurrentSelectFrame ());

		placeClassify.Clear ();

		if (da != null) {
			ClassifyData[] cdArray;  //所有类型
			// World mode lists only the available classifies; other modes list all of them.
			if (EditorManager.GetEditorMode () == EditorManager.EditorMode.World) {
				cdArray = da.GetAllAvailableClassifyData ();
			} else {
				cdArray = da.GetAllClassifyData ();
			}

			for (int i = 0; i < cdArray.Length; i++) {
				UI_SelectFrame sf = placeClassify.Add (cdArray[i].name);
				sf.value = cdArray[i].id;
				if (i < ClassifyKeyboardShortcutsList.Count) {
					sf.SetKeyboardShortcuts (ClassifyKeyboardShortcutsList[i]);
				}
			}
		}

		placeClassify.Select (index);
	}

	bool isSelectPlaceClassify = false;

	void OnSelectPlaceClassify (UI_SelectFrame sf) {
		isSelectPlaceClassify = true;
		UpdatePlaceObject (currentDataArray, sf.value);
	}

	//Object

	void UpdatePlaceObject (DataArray da, string classify) {
		
		//保存上次选中的项目
		if (placeClassify.GetLastSelectFrame ()) {
			// The key is the classify being left, read from the last selected classify frame, and
			// the value is the unit list's last selected index before the list is cleared.
			if (lastSelectObjectIndexDic.ContainsKey (placeClassify.GetLastSelectFrame ().value)) {
				lastSelectObjectIndexDic[placeClassify.GetLastSelectFrame ().value] = placeObject.LastSelectIndex; 
			} else {
				lastSelectObjectIndexDic.Add (placeClassify.GetLastSelectFrame ().value, placeObject.LastSelectIndex);
			}
		}

		placeObject.Clear ();
		UnitDataArray uda = null;
		if (da is UnitDataArray) {
			uda = (UnitDataArray) da;
		}
		if (uda != null && classify != null) {
			UnitData[] uds;
			if (EditorManager.GetEditorMode () == EditorManager.EditorMode.World) {
				uds = uda.GetAllAvailableDataArray <UnitData> ();   //所有单位
			} else {
				uds = uda.GetAllDataArray <UnitData> ();
			}
			

			//添加常规对象
			int shortcutCount = 0;
			for (int i = 0; i < uds.Length; i++) {
				// Units tied to another unit through AssociatedUnitData are left out here and
				// attached to that unit's frame in the next pass.
				if (uds[i].classify == classify) {
					if (uds[i].AssociatedUnitData != null) {
						continue;
					}
					UI_UnitDataSelectFrame sf = AddPlaceObject (uds[i]);
					// shortcutCount runs from 0 to 9, so only the first ten listed units get
					// shortcut names, Alpha1 up to Alpha10.
					if (shortcutCount <= 9) {
						sf.SetKeyboardShortcuts ("Alpha" + (shortcutCount + 1), false);
						shortcutCount++;
					}
				}
			}

			//将关联单位加入常规对象的List中
			for (int i = 0; i < uds.Length; i++) {
				UnitData unitData = uds[i];
				if (unitData.AssociatedUnitData != null) {
					// A linked unit is matched by reference against each frame's obj; if its
					// parent is not listed in this classify, the linked unit appears nowhere.
					for (int j = 0; j < placeObject.List.Count; j++) {
						if (unitData.AssociatedUnitData == placeObject.List[j].obj) {
							if (((UI_UnitDataSelectFrame) placeObject.List[j]).AssociatedUnitDataList == null) {
								((UI_UnitDataSelectFrame) placeObject.List[j]).AssociatedUnitDataList = new List <UnitData> ();
							}
							((UI_UnitDataSelectFrame) placeObject.List[j]).AssociatedUnitDataList.Add (unitData);
						}
					}
				}
			}

			//初始化常规对象为List中对象
			for (int i = 0; i < placeObject.List.Count; i++) {
				if (placeObject.List[i] is UI_UnitDataSelectFrame) {
					if (((UI_UnitDataSelectFrame) placeObject.List[i]).AssociatedUnitDataList != null) {
						// Only frames with linked units get the shrink button and the double-click
						// handler, both leading to ShrinkPlaceObject.
						placeObject.List[i].E_DoubleClickCallback += OnDoubleClickPlaceObject;
						((UI_UnitDataSelectFrame) placeObject.List[i]).SetShrinkButtonActive (true);
						((UI_UnitDataSelectFrame) placeObject.List[i]).E_OnClickShrinkButton += ShrinkPlaceObject;
					}
				}
			}
		}

		// The empty frame has a null obj, which OnSelectPlaceObject reports as selecting no unit;
		// it is added after all unit frames.
		UI_SelectFrame emptyFrame = placeObject.Add ("空", null);
		emptyFrame.SetObject(SpriteManager.GetNullSprite(), "空");
		emptyFrame.SetIconAlpha(0);

		emptyFrame.SetKeyboardShortcuts (KeyCode.Space);

		// A remembered index restores the earlier choice in this classify; otherwise index 100 is
		// passed.
		if (classify != null && lastSelectObjectIndexDic.ContainsKey (classify)) {
			placeObject.Select (lastSelectObjectIndexDic[classify]);
		} else {
			placeObject.Select (100);
		}
	}

	UI_UnitDataSelectFrame AddPlaceObject (UnitData ud) {
		if (ud == null) {
			return null;
		}

		UI_UnitDataSelectFrame sf = UI_UnitDataSelectFrame.Create (ud, placeObject.grid.transform);
		// 右键菜单(修改属性、复制并粘贴、删除)与可放置数量由同一物体上的 UI_PlaceUnitSelectFrame 提供
		UI_PlaceUnitSelectFrame pusf = sf.GetComponent <UI_PlaceUnitSelectFrame> ();
		pusf.SetUnitData (ud);
		// After the unit's attributes are revised, the classify and unit lists are rebuilt through
		// OnUpdateData.
		pusf.E_OnReviseAttributeEnd += p => OnUpdateData (p.ud);
		placeObject.Add (sf);
		sf.SetObject (ud.GetSprite (), ud.name);
		sf.iconImage.color = ud.colorData.ToColor ();
		sf.De_SelectCondition += UnitDataPlaceNumberDetection;

		return sf;
	}

	void RemovePlaceObject (UnitData ud) {
		if (ud == null) {
			return;
		}
		for (int i = 0; i < placeObject.List.Count; i++) {
			if (placeObject.List[i].obj == ud) {
				UI_UnitDataSelectFrame sf = (UI_UnitDataSelectFrame) placeObject.List[i];
				placeObject.Remove (sf);
			}
		}
	}

	void OnDoubleClickPlaceObject (UI_SelectFrame sf) {
		if (sf is UI_UnitDataSelectFrame) {
			ShrinkPlaceObject ((UI_UnitDataSelectFrame) sf);
		}
	}

	//缩放放置对象
	void ShrinkPlaceObject (UI_UnitDataSelectFrame udsf) {
		// Opening inserts each linked unit at the parent's index + 1, so they end up in reverse
		// order: parent A with linked x then y gives A, y, x. Closing removes every frame whose
		// obj is one of them.
		udsf.IsOpenAssociatedUnitData = !udsf.IsOpenAssociatedUnitData;
		if (udsf.IsOpenAssociatedUnitData) {
			for (int i = 0; i < udsf.AssociatedUnitDataList.Count; i++) {
				UI_UnitDataSelectFrame sf = AddPlaceObject (udsf.AssociatedUnitDataList[i]);
				placeObject.SetSelectFrameIndex (sf, placeObject.GetSelectFrameIndex (udsf) + 1, false);
				sf.SetColor (Color.black);
				sf.SetNameTextColor (Color.white);
			}
		} else {
			for (int i = 0; i < udsf.AssociatedUnitDataList.Count; i++) {
				RemovePlaceObject (udsf.AssociatedUnitDataList[i]);
			}
		}
	}

	//-------------------------------------------------------------------
	//UnitDataPlaceNumber

	Dictionary <UnitData, int> unitDataPlaceNumberDic;

	void SetUnitDataPlaceNumber () {
		// While the dictionary is null, GetUnitDataPlaceNumber reports -1 for every unit, and the
		// create and delete handlers change nothing.
		unitDataPlaceNumberDic = null;
	}

	/// <summary>
	/// 可放置数量为0(UI_PlaceUnitSelectFrame.CanPlaceNumber,-1为不限制)时不能选中
	/// </summary>
	bool UnitDataPlaceNumberDetection (UI_SelectFrame sf) {
		return sf.GetComponent <UI_PlaceUnitSelectFrame> ().CanPlaceNumber != 0;
	}

	public bool UnitDataCanPlace (UnitData ud) {
		// True for -1 (unlimited) and for any positive count; false only for 0.
		if (GetUnitDataPlaceNumber (ud) < 0 || GetUnitDataPlaceNumber (ud) > 0) {
			return true;
		} else {
			return false;
		}
	}

	/*
	 * -1：不限制
	 * 0: 不可放置
	 * other: 可放置的数量
	 */
	int GetUnitDataPlaceNumber (UnitData ud) {
		if (unitDataPlaceNumberDic == null || !unitDataPlaceNumberDic.ContainsKey (ud)) {
			return -1;
		}
		return unitDataPlaceNumberDic[ud];
	}

	void OnCreatePlaceUnitEnd (PlaceUnit[] pus) {
		for (int i = 0; i < pus.Length; i++) {
			OnCreatePlaceUnit (pus[i]);
		}
	}

	void OnCreatePlaceUnit (PlaceUnit pu) {
		// Units that cannot be edited do not use up a unit's allowance.
		if (!pu.CanEdit) {
			return;
		}
		if (unitDataPlaceNumberDic != null && unitDataPlaceNumberDic.ContainsKey (pu.UD)) {
			unitDataPlaceNumberDic[pu.UD]--;

			// The count is clamped at 0: a count of 1 goes to 0, and further creations keep it at
			// 0.
			if (unitDataPlaceNumberDic[pu.UD] <= 0) {
				unitDataPlaceNumberDic[pu.UD] = 0;
			}
		}
	}

	void OnDeletePlaceUnit (PlaceUnit pu) {
		if (unitDataPlaceNumberDic != null && unitDataPlaceNumberDic.ContainsKey (pu.UD)) {
			// Each deletion gives one placement back to a tracked unit.
			unitDataPlaceNumberDic[pu.UD]++;
		}
	}

	void OnSelectPlaceObject (UI_SelectFrame sf) {
		// The empty frame reports null; the UnitData branch below does not run for it.
		if (sf.obj == null) {
			if (E_OnSelectUnitData != null) {
				E_OnSelectUnitData (null);
			}
		}
		if (sf.obj is UnitData) {
			UnitData ud = (UnitData) sf.obj;
			// Modes the unit does not allow are greyed out, and its layer becomes the shown layer,
			// before its initial mode, if it has one, is selected.
			SetAvailablePlaceMode (ud.placeMode);
			SetLayerButton (ud.layer);
			if (ud.initPlaceMode != PlaceMode.None) {
				for (int i = 0; i < placeMode.List.Count; i++) {
					if (placeMode.List[i].obj is PlaceMode && ((PlaceMode) placeMode.List[i].obj) == ud.initPlaceMode) {
						placeMode.Select (i);
					}
				}
			}

			isSelectPlaceClassify = false;
			// If the current mode is now disabled, the first interactable mode in list order is
			// selected instead; if none is interactable, the mode stays as it is.
			for (int i = 0; i < placeMode.List.Count; i++) {
				if (placeMode.List[i].obj is PlaceMode && CurrentPlaceMode == (PlaceMode) placeMode.List[i].obj && !placeMode.List[i].GetInteractable()) {
					for (int j = 0; j < placeMode.List.Count; j++) {
						if (placeMode.List[j].GetInteractable ()) {
							placeMode.Select (j);
							break;
						}
					}
					break;
				}
			}

			// 有帮助信息的单位类型第一次被选中时,帮助信息加入编辑器的帮助面板,之后再选中时更新该条目,帮助信息清空后移除该条目
			UI_HelpInfoFrame helpFrame;
			if (helpFrames.TryGetValue (ud.id, out helpFrame)) {
				if (string.IsNullOrEmpty (ud.helpText)) {
					Destroy (helpFrame.gameObject);
					helpFrames.Remove (ud.id);
				} else {
					helpFrame.Set (ud.name, ud.helpText);
				}
			} else if (!string.IsNullOrEmpty (ud.helpText)) {
				helpFrames[ud.id] = UI_GameEditor.GetInstance ().hip.Add (ud.name, ud.helpText);
			}
			if (E_OnSelectUnitData != null) {
				E_OnSelectUnitData ((UnitData) sf.obj);
			}
		}
	}

	void SetAvailablePlaceMode (PlaceMode pm) {
		for (int i = 0; i < placeMode.List.Count; i++) {
			if (placeMode.List[i].obj is PlaceMode) {
				string availableModes = pm.ToString();
				// Matching is by substring of the flags' ToString: Common | Pull gives "Common,
				// Pull", so Common and Pull stay on while Tile and Rect go off; None gives "None"
				// and disables all four, while All enables all of them.
				if (availableModes.IndexOf(((PlaceMode) placeMode.List[i].obj).ToString()) < 0 && pm != PlaceMode.All) {
					placeMode.List[i].SetInteractable (false);
				} else {
					placeMode.List[i].SetInteractable (true);
				}
			}
		}
	}

	void SetLayer (string layer) {
	    if (layer == null) {
	        GameEditor.Layer = "Unit";
	    } else {
	        GameEditor.Layer = layer;
	    }
		UI_SelectFrame sf = placeObject.GetCurrentSelectFrame ();
		if (sf && sf.obj is UnitData && ((UnitData) sf.obj).Layer != layer) {
			placeObject.Select (100);
		}
	}

	void SetLayerButton (string layer) {
		if (layer == null) {
			layer = "Unit";
		}
		for (int i = 0; i < showLayer.List.Count; i++) {
			// Clicking the matching frame leaves the layer change to the select panel's handlers;
			// a layer value with no matching frame clicks nothing.
			if (showLayer.List[i].value == layer) {
				showLayer.List[i].OnClick ();
				return;
			}
		}
	}

	void OnSelectShowLayer (UI_SelectFrame sf) {
		SetLayer (sf.value);
	}
}
