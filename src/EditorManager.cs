/*
 * Keeps the lists of units and skills the editor may use, keyed by a type's name string. Each list
 * joins the current level's allowed entries from GameData with entries the player has unlocked.
 * Only the unlocked part is persisted, through InternalData under editorDataKey. ED loads or
 * creates the data on first use and hooks scene loads to clear the cached level entries.
 * UnlockAvailableData keeps only ids not already available, appends them to the saved list and
 * shows them in an unlock panel.
 */
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

public class EditorManager
{
	public class AvailableDataArray
	{
		public string id;
		public System.Type type;
		public AvailableData[] ads;

		public AvailableDataArray (string id, System.Type type, AvailableData[] ads)
		{
			this.id = id;
			this.type = type;
			this.ads = ads;
		}
	}

	public class AvailableData
	{
		public string id;

		public AvailableData ()
		{
		}

		public AvailableData (string id)
		{
			this.id = id;
		}
	}

	public class EditorData
	{
		/// <summary>
		/// Unlocked entries keyed by type.ToString(); availableDataDic_ caches the level's parsed
		/// entries and is emptied on every scene load.
		/// </summary>
		public Dictionary<string, AvailableData[]> availableDataDic = new Dictionary<string, AvailableData[]> ();
		Dictionary<string, AvailableData[]> availableDataDic_ = new Dictionary<string, AvailableData[]> ();
		public bool UnlockObjectAttributeEditor;
		public bool UnlockObjectEditor;
		public bool UnlockTrigger;

		public EditorData ()
		{
		}

		public void OnLoadScene (UnityEngine.SceneManagement.Scene scene, LoadSceneMode lsm)
		{
			ClearAvailableDataArray ();
		}

		public void ClearAvailableDataArray ()
		{
			availableDataDic_.Clear ();
		}

		/// <summary>
		/// 关卡允许使用的(ead)加上已解锁的
		/// </summary>
		public AvailableData[] GetAvailableDataArray (string type)
		{
			AvailableData[] ads = GetCanUseDataArray (type);
			// Level entries come first, then unlocked ones; duplicates are kept, and a new array
			// is built on each call.
			if (availableDataDic.ContainsKey (type)) {
				List<AvailableData> list = new List<AvailableData> (ads);
				list.AddRange (availableDataDic [type]);
				return list.ToArray ();
			}
			return ads;
		}

		/// <summary>
		/// 关卡允许使用的(GameData.Gatd.ead)
		/// </summary>
		AvailableData[] GetCanUseDataArray (string type)
		{
			if (availableDataDic_.ContainsKey (type)) {
				return availableDataDic_ [type];
			} else {
				AvailableData[] ads = null;
				string[] entries = null;
				if (type == typeof(UnitData).ToString ()) {
					entries = GameData.GetInstance ().Gatd.ead.canUseUnitData;
				} else if (type == typeof(SkillData).ToString ()) {
					entries = GameData.GetInstance ().Gatd.ead.canUseSkillData;
				}
				// An entry with a colon after its first character keeps only the text before the
				// first colon ("abc:3" gives "abc"), while ":x" is kept whole. Types other than
				// UnitData and SkillData, and missing lists, return an uncached empty array.
				if (entries != null) {
					ads = new AvailableData[entries.Length];
					for (int i = 0; i < entries.Length; i++) {
						if (entries [i].IndexOf (':') > 0) {
							ads [i] = new AvailableData (entries [i].Split (':') [0]);
						} else {
							ads [i] = new AvailableData (entries [i]);
						}
					}
					availableDataDic_.Add (type, ads);
				} else {
					ads = new AvailableData[0];
				}
				return ads;
			}
		}

		public AvailableData GetAvailableData (string type, string id)
		{
			// Linear search over the joined array; the first matching id wins, and null means the
			// id is not available.
			AvailableData[] ads = GetAvailableDataArray (type);
			for (int i = 0; i < ads.Length; i++) {
				if (ads [i].id == id) {
					return ads [i];
				}
			}
			return null;
		}
	}

	public enum EditorMode
	{
		Common,
		World
	}

	public const string editorDataKey = "[EditorData]";
	public static EditorData editorData;

	public static EditorMode GetEditorMode ()
	{
		if (GameData.GetInstance ().Gatd.IsEditorLevel ()) {
			return EditorMode.World;
		}
		return EditorMode.Common;
	}

	public static EditorData ED {
		get {
			if (editorData == null) {
				editorData = InternalData.Load<EditorData> (editorDataKey) ?? new EditorData ();
				// The scene hook is added only when the instance is created, so it is not added
				// again on later reads.
				SceneManager.sceneLoaded += editorData.OnLoadScene;
			}
			return editorData;
		}
	}

	public static void ClearEditorData ()
	{
		// Only the stored copy is cleared; the in-memory editorData remains and ED keeps returning
		// it.
		InternalData.Clear (editorDataKey);
	}

	public static void SaveEditorData ()
	{
		InternalData.Save (editorDataKey, ED);
	}

	static List<AvailableData> differentAvailableDataList = new List<AvailableData> ();

	public static void UnlockAvailableData (Type type, AvailableData[] ads)
	{
		// If a and b arrive and a is already available, only b is saved and shown; with nothing
		// new, there is no save and no panel.
		ads = GetDifferentAvailableData (type, ads);
		if (ads.Length <= 0) {
			return;
		}
		AddAvailableData (type, ads);
		UI_UnlockPanel up = UI_UnlockPanel.Create ();
		if (type == typeof(UnitData)) {
			for (int i = 0; i < ads.Length; i++) {
				UnitData ud = GameData.GetInstance ().uda.GetUnitData (ads [i].id);
				up.Add (ud.GetSprite (), ud.name, 0);
			}
		} else if (type == typeof(SkillData)) {
			for (int i = 0; i < ads.Length; i++) {
				SkillData sd = GameData.GetInstance ().sda.GetSkillData (ads [i].id);
				up.Add (sd.GetSprite (), sd.name, 0);
			}
		}
	}

	public static AvailableData[] GetDifferentAvailableData (Type type, AvailableData[] ads)
	{
		differentAvailableDataList.Clear ();
		AvailableData[] adsExisit = ED.GetAvailableDataArray (type.ToString ());
		for (int i = 0; i < ads.Length; i++) {
			// Each id is checked only against stored and level data, not against earlier ids in
			// ads, so an id repeated in ads passes both times.
			AvailableData ad = ED.GetAvailableData (type.ToString (), ads [i].id);
			if (ad == null) {
				differentAvailableDataList.Add (ads [i]);
			}
		}
		return differentAvailableDataList.ToArray ();
	}

	static void AddAvailableData (Type type, AvailableData[] ads)
	{
		// Only the unlocked list is saved; the level's own data is added when read.
		AvailableData[] adsExisit;
		if (!ED.availableDataDic.TryGetValue (type.ToString (), out adsExisit)) {
			adsExisit = new AvailableData[0];
		}
		// The array grows by concatenation (3 existing plus 2 new gives 5) and is saved right
		// away.
		AvailableData[] adsNew = new AvailableData[adsExisit.Length + ads.Length];
		adsExisit.CopyTo (adsNew, 0);
		ads.CopyTo (adsNew, adsExisit.Length);
		ED.availableDataDic [type.ToString ()] = adsNew;
		SaveEditorData ();
	}

	public static bool IsAvailableData (Type type, ObjectData od)
	{
		// True when the id is allowed by the level or unlocked for that type.
		AvailableData ad = ED.GetAvailableData (type.ToString (), od.id);
		if (ad != null) {
			return true;
		}
		return false;
	}
}
