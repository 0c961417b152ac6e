/*
 * Panel listing one UI_PlayerInfoFrame per local player. Enabling it adds a first player if the
 * list is empty, and disabling it destroys every frame. Add refuses once there are as many players
 * as keys in KeyManager. Delete without an argument removes the last frame but keeps at least one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfoPanel : MonoBehaviour
{
	public Transform grid;
	private GridLayoutGroup grid_;
	private RectTransform gridRt;
	private List<UI_PlayerInfoFrame> list = new List<UI_PlayerInfoFrame>();

	public PlayerInfo[] GetAllPlayerInfo()
	{
		PlayerInfo[] re = new PlayerInfo[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			re[i] = list[i].pi;
		}
		return re;
	}

	public void Set(PlayerInfo[] piArray)
	{
		Clear();
		for (int i = 0; i < piArray.Length; i++)
		{
			Add(piArray[i]);
		}
	}

	void OnEnable()
	{
		if (list.Count <= 0) Add();
	}

	void OnDisable()
	{
		Clear();
	}

	void Awake()
	{
		grid_ = grid.GetComponent<GridLayoutGroup>();
		gridRt = grid as RectTransform;
	}

	public void Add()
	{
		// A new player takes the PlayerInfo at index list.Count from PlayerInfoManager, so the nth
		// row gets the nth entry.
		if (KeyManager.GetInstance().list.Count <= list.Count)
		{
			UI_InfoBox.Create("无可用 [按键控制]", "如果你想添加更多的本地玩家，请在 [设置 - > 按键控制] 中添加更多的按键");
		}
		else
			Add(PlayerInfoManager.GetInstance().Get(list.Count));
	}

	public void Add(PlayerInfo pi)
	{
		UI_PlayerInfoFrame puif = UI_PlayerInfoFrame.Create(pi, grid, this);
		list.Add(puif);
	}


	public void Delete()
	{
		if (list.Count > 1)
			Delete(list[list.Count - 1]);
	}

	public void Delete(UI_PlayerInfoFrame pif)
	{
		if (list.Contains(pif)) list.Remove(pif);
		Destroy(pif.gameObject);
		CheckKeyConflict();
	}

	public void Clear()
	{
		for (int i = 0; i < list.Count; i++)
		{
			Destroy(list[i].gameObject);
		}
		list.Clear();
	}

	public void CheckKeyConflict()
	{
		for (int i = 0; i < list.Count; i++)
		{
			list[i].keyConflictNumber = 0;
		}
		for (int i = 0; i < list.Count; i++)
		{
			for (int j = i + 1; j < list.Count; j++)
			{
				// Each equal pair adds one to both frames: dropdown values 0, 0, 1 give counts 1,
				// 1, 0, and three zeros give 2 each.
				if (list[i].keyDropdown.value == list[j].keyDropdown.value)
				{
					list[i].keyConflictNumber++;
					list[j].keyConflictNumber++;
				}
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].keyConflictNumber > 0) list[i].conflictImage.gameObject.SetActive(true);
			else list[i].conflictImage.gameObject.SetActive(false);
		}
	}
}
