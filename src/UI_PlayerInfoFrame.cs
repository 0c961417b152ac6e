/*
 * One row of the local player list. It edits a PlayerInfo's name and control key and reports key
 * changes to its owning panel for conflict checks. Start fills the key dropdown before applying
 * the player info, so the key index has options to select.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfoFrame : MonoBehaviour
{
	public Dropdown keyDropdown;
	public Dropdown teamDropdown;
	public InputField nameInputField;
	public Image conflictImage;
	public int keyConflictNumber = 0;

	public PlayerInfo pi;
	public UI_PlayerInfoPanel pip;

	void Start()
	{
		UpdateKey();
		SetPlayerInfo(pi);
	}

	public static UI_PlayerInfoFrame Create(PlayerInfo pi, Transform parent, UI_PlayerInfoPanel pip = null)
	{
		UI_PlayerInfoFrame pif = OBJ.CreateUI("UI/PlayerInfoFrame", parent).GetComponent<UI_PlayerInfoFrame>();
		pif.pip = pip;
		pif.pi = pi;
		return pif;
	}

	public void SetName(string name)
	{
		nameInputField.text = name;
		pi.name = name;
	}

	public void SetName()
	{
		SetName(nameInputField.text);
	}

	public void SetPlayerInfo(PlayerInfo pi)
	{
		this.pi = pi;
		SetName(pi.name);
		SetKey(pi.keyIndex);
	}

	/// <summary>
	/// 设置控制键
	/// </summary>
	/// <param name="index"></param>
	public void SetKey(int index)
	{
		// A differing index only moves the dropdown; pi.keyIndex and the conflict check update
		// only when this is called with the dropdown's current value, as SetKey() does. A negative
		// index shows a red caption and leaves keyIndex unchanged.
		if (keyDropdown.value != index) keyDropdown.value = index;
		else
		{
			if (index < 0)
			{
				keyDropdown.captionText.color = Color.red;
				keyDropdown.captionText.text = "无可用控制";
			}
			else
			{
				keyDropdown.captionText.color = Color.black;
				pi.keyIndex = index;
			}
			if (pip)
				pip.CheckKeyConflict();
		}
	}

	public void SetKey()
	{
		SetKey(keyDropdown.value);
	}

	public void UpdateKey()
	{
		keyDropdown.ClearOptions();
		for (int i = 0; i < KeyManager.GetInstance().list.Count; i++)
		{
			Dropdown.OptionData od = new Dropdown.OptionData();
			od.text = KeyManager.GetInstance().list[i].Name;
			keyDropdown.options.Add(od);
		}
		keyDropdown.captionText.text = keyDropdown.options[keyDropdown.value].text;
	}
}
