/*
 * Switches between placement panels: a selection value of Unit shows the first panel and Path the
 * second, hiding the rest. Each switch sets every path in the level to 0.25 alpha, opens node
 * control only when the path panel is shown, and clears the path selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlacePanel : MonoBehaviour {

	public UI_SelectPanel sp;

	public GameObject[] panelArray;
	GameObject currentPanel;

	void Awake () {
		sp.E_OnSelect += OnSelect;
	}

	void OnSelect (UI_SelectFrame sf) {
		if (sf.value == "Unit") {
			Open(panelArray[0]);
		} else if (sf.value == "Path") {
			Open (panelArray[1]);
		}
	}

	void Open (GameObject panel) {
		// Selecting the panel already shown does nothing, leaving the path selection as it was.
		if (panel == currentPanel) {
			return;
		}
		currentPanel = panel;
		for (int i = 0; i < panelArray.Length; i++) {
			if (panel == panelArray[i]) {
				panelArray[i].gameObject.SetActive (true);
			} else {
				panelArray[i].gameObject.SetActive (false);
			}
		}

		for (int i = 0; i < LevelManager.CurrentLevel.pathList.Count; i++) {
			if (panel == UI_GameEditor.GetInstance ().pp.gameObject) {
				LevelManager.CurrentLevel.pathList[i].SetAlpha (0.25f);
				LevelManager.CurrentLevel.pathList[i].OpenNodeControl ();
			} else {
				LevelManager.CurrentLevel.pathList[i].SetAlpha (0.25f);
				LevelManager.CurrentLevel.pathList[i].CloseNodeControl ();
			}
		}
		panelArray[1].GetComponent <UI_PathPanel> ().SelectPath (null);
	}
}
