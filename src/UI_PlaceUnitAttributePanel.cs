/*
 * Properties panel for the placed units selected in pua. Set decides whether the selection can be
 * edited together, which holds only when every selected unit shares the same UnitData reference.
 * It then re-runs the current tab so the tab reflects the new selection. The skill and attribute
 * tabs load their data lazily through LoadAttribute, once per Set. Saving an attribute copies the
 * edited data to every selected unit. While this panel is UIManager's current UI, the keys C, V,
 * B, N, M and Delete trigger the rotate, flip, move and delete actions.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlaceUnitAttributePanel : MonoBehaviour
{
	public PlaceUnitArray pua;
	public Transform skillTransform;
	public RectTransform attributePanel;
	public UI_ObjectAttributesEditor oae;
	public UI_VarSetExpandedPanel_SkillArray sa;
	public UI_PlaceUnitInfoPanel pui;
	public UI_SelectPanel sp;
	private ObjectAttributesData saoad;
	public Text NonEditLabel;
	private ObjectAttributesDataArray oada;
	private UnitData ud;

	private bool canLoadAttribute;

	private bool loadAttributeEnd = false;

	public void Set()
	{
		bool canEdit = true;
		// Units are compared by reference, so separate UnitData objects make the selection
		// read-only even if they look alike.
		if (pua.puList.Count > 1)
		{
			UnitData firstUd = null;
			for (int i = 0; i < pua.puList.Count; i++)
			{
				if (i == 0) firstUd = pua.puList[i].UD;
				else
				{
					if (firstUd != pua.puList[i].UD)
					{
						canEdit = false;
						break;
					}
				}
			}
		}
		else if (pua.puList.Count <= 0)
		{
			canEdit = false;
		}
		canLoadAttribute = canEdit;
		loadAttributeEnd = false;
		if (canEdit)
		{
			attributePanel.gameObject.SetActive(true);
			NonEditLabel.gameObject.SetActive(false);
			pui.Set(pua.puList[0]);
		}
		else
		{
			attributePanel.gameObject.SetActive(false);
			NonEditLabel.gameObject.SetActive(true);
		}
		int index = sp.GetCurrentSelectFrameIndex();
		if (index != 0)
		{
			sp.SelectToNull();
			sp.Select(index);
		}
		// Selecting the current frame again, with canRepeat forced on for that call, re-runs its
		// tab handler so LoadAttribute sees the reset loadAttributeEnd.
		UI_SelectFrame sf = sp.GetCurrentSelectFrame();
		if (sf != null)
		{
			bool savedCanRepeat = sp.canRepeat;
			sp.canRepeat = true;
			sp.Select(sf);
			sp.canRepeat = savedCanRepeat;
		}
	}

	private void LoadAttribute()
	{
		// An empty or mixed selection (see Set) has nothing to load.
		if (loadAttributeEnd || !canLoadAttribute) return;
		// The working copy UD_ is filled from UD only when it is empty, so edits go to UD_ while
		// UD stays the reference passed to SetInit.
		if (pua.puList[0].UD_ == null) pua.puList[0].UD_ = (UnitData)Tool.CopyOjbect(pua.puList[0].UD);
		ud = pua.puList[0].UD_;
		oada = pua.puList[0].pud.oada;
		// A unit with no attribute array gets a new one here, but it is stored on the units only
		// when OnSaveAttributeEnd runs.
		if (oada == null) oada = new ObjectAttributesDataArray();
		oae.SetInit(pua.puList[0].UD);
		oae.Set(ud, oada);
		oae.valueSave = true;
		if (!oada.IsNullValue())
		{
			oae.SetObjectAttributesDataArray(oada);
		}
		oae.rootNodeRt.anchoredPosition = new Vector2(0, -1);
		// If the unit has an attribute named sads, the skill array editor is given that
		// attribute's value type and current value.
		saoad = oae.FindAttributeValue("sads");
		if (saoad != null)
		{
			sa.SetVarType(saoad.vd.GetType());
			sa.SetVarInitValue(saoad.vd.Get());
		}
		loadAttributeEnd = true;
	}

	/// <summary>
	/// 当技能数组设置结束
	/// </summary>
	/// <param name="value"></param>
	private void OnSkillArraySetEnd(object value, bool be)
	{
		if (saoad != null)
		{
			Debug.Log(value);
			saoad.vd.SetEnd(value);
			oae.OnSetObjectAttributesData(saoad);
		}
	}

	// Use this for initialization
	void Start()
	{
		sp.Add("信息", OnSelectInfo);
		UI_SelectFrame skillFrame = sp.Add("技能", OnSelectSkillArray);
		UI_SelectFrame attributeFrame = sp.Add("属性", OnSelectAttribute);
		sp.AutoSelect();
		if (EditorManager.GetEditorMode() == EditorManager.EditorMode.World && GameData.GetInstance().Gatd.IsEditorLevel())
		{
			skillFrame.button.interactable = GameData.GetInstance().Gatd.ead.canSetObjectSkill;
			attributeFrame.button.interactable = GameData.GetInstance().Gatd.ead.canSetObjectAttribute;
		}
		oae.E_OnAttributesSaveEnd += OnSaveAttributeEnd;
		sa.Callback = OnSkillArraySetEnd;
	}

	private void OnSelectInfo()
	{
		oae.transform.localScale = Vector3.zero;
		sa.gameObject.SetActive(false);
		pui.gameObject.SetActive(true);
	}

	private void OnSelectAttribute()
	{
		oae.transform.localScale = Vector3.one;
		sa.gameObject.SetActive(false);
		pui.gameObject.SetActive(false);
		LoadAttribute();
	}

	private void OnSelectSkillArray()
	{
		oae.transform.localScale = Vector3.zero;
		sa.gameObject.SetActive(true);
		pui.gameObject.SetActive(false);
		LoadAttribute();
	}

	/// <summary>
	/// 当确认保存属性
	/// </summary>
	/// <param name="oad"></param>
	private void OnSaveAttributeEnd(ObjectAttributesData oad)
	{
		for (int i = 0; i < pua.puList.Count; i++)
		{
			// Units holding objects other than the edited ones receive their own copies; the unit
			// whose objects were edited keeps them.
			if (oada != pua.puList[i].pud.oada)
				pua.puList[i].pud.oada = (ObjectAttributesDataArray)Tool.CopyOjbect(oada);
			if (ud != pua.puList[i].UD_)
				pua.puList[i].UD_ = (UnitData)Tool.CopyOjbect(ud);
			pua.puList[i].UpdatePlaceUnit();
		}
	}

	private void OnEnable()
	{
		UIManager.AddUI(gameObject);
	}

	private void OnDisable()
	{
		UIManager.RemoveUI(gameObject);
	}

	// Update is called once per frame
	void Update()
	{
		if (UIManager.CurrentUI == gameObject)
		{
			// The else-if chain handles at most one shortcut per frame, and each key works only
			// while its button is interactable.
			if (Input.GetKeyDown(KeyCode.C) && pua.rotateButton.interactable)
			{
				ASRotate(-1);
			}
			else if (Input.GetKeyDown(KeyCode.V) && pua.rotateButton2.interactable)
			{
				ASRotate(1);
			}
			else if (Input.GetKeyDown(KeyCode.B) && pua.flipXButton.interactable)
			{
				pua.FlipPlaceUnitX();
			}
			else if (Input.GetKeyDown(KeyCode.N) && pua.flipYButton.interactable)
			{
				pua.FlipPlaceUnitY();
			}
			else if (Input.GetKeyDown(KeyCode.M) && pua.moveButton.interactable)
			{
				pua.MovePlaceUnitStart();
			}
			else if (Input.GetKeyDown(KeyCode.Delete) && pua.deleteButton.interactable)
			{
				pua.deleteButton.onClick.Invoke();
			}
		}
	}

	public void ASSize(int value)
	{
		pua.ASSize(value * Vector2.one);
	}

	public void ASRotate(int value)
	{
		// Each step is 90 degrees about z; C passes -1 and V passes 1.
		pua.ASRotate(new Vector3(0, 0, 90 * value));
	}

	public void ASDepth(float value)
	{
		pua.ASDepth(value);
	}
}
