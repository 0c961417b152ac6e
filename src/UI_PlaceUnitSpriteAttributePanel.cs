/*
 * Shortcut handler for placing sprites. C and V rotate by 90 degrees, and B and N flip, through
 * puc on any frame the key is pressed, with no check of which UI is current. Size steps are
 * multiples of GridData.GridSize.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_PlaceUnitSpriteAttributePanel : MonoBehaviour
{
	public UI_PlaceUnitInfoPanel pui;
	public PlaceUnitControl puc;

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public void Set(UnitData ud)
	{
		pui.Set(ud);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.C))
		{
			ASRotate(-1);
		}
		else if (Input.GetKeyDown(KeyCode.V))
		{
			ASRotate(1);
		}
		else if (Input.GetKeyDown(KeyCode.B))
		{
			puc.FlipPusX();
		}
		else if (Input.GetKeyDown(KeyCode.N))
		{
			puc.FlipPusY();
		}
	}

	public void ASSize(int value)
	{
		puc.ASPusSize(value * GridData.GridSize);
	}

	public void ASDepth(int value)
	{
		GameEditor.Depth += value;
	}

	public void ASRotate(int value)
	{
		puc.ASPusRotate(new Vector3(0, 0, value * 90));
	}
}
