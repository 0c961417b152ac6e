/*
 * Drives the level editor's orthographic camera, which is on the same GameObject. On PC it takes
 * touch start, stay and end events: a pinch with two or more touches zooms and a single drag pans.
 * The scroll wheel, read in Update, zooms when the pointer is not over UI. Panning is clamped to
 * the grid's rectangle, and the grid is refitted to the current level whenever a level is selected
 * or the grid size changes. It also switches between the select-place panel and the edit panel,
 * and tracks which placed unit is being moved.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorControl : MonoBehaviour
{
	public UI_PlaceUnit pu;
	public UI_SelectPlaceUnit spu;
	public UI_SelectPlaceUnit_New spun;
	public GameObject slp;
	public GameObject ep;
	private PlaceUnit selectUnit = null;
	/// <summary>
	/// moveUnit takes selectUnit's value when the move button is switched on and is cleared when it
	/// is switched off.
	/// </summary>
	private PlaceUnit moveUnit = null;
	private PlaceUnit placeUnit = null;
	/// <summary>
	/// `new` hides the inherited camera member; Awake fills this from the same GameObject.
	/// </summary>
	private new Camera camera = null;
	/// <summary>
	/// Distance between the first two touches on the previous pinch frame; 0 means there is no
	/// baseline yet, so the first pinch frame changes nothing.
	/// </summary>
	private float initTouchDis = 0;
	private float currentTouchDis = 0;
	/// <summary>
	/// Set when a pinch drops to one touch, so the next pan re-anchors at the current position
	/// instead of jumping from a stale anchor.
	/// </summary>
	private bool isScaleEnd = false;
	public Transform grid = null;
	/// <summary>
	/// Last known position for each touch ID, used as the pan anchor.
	/// </summary>
	Dictionary<int, Vector3> clickPos = new Dictionary<int, Vector3> ();
	List<TouchInfo> touchInfoList = new List<TouchInfo> ();
	/// <summary>
	/// Size after the previous CameraScale, compared so E_OnCameraScale fires only when the size
	/// differs.
	/// </summary>
	private float lastOrthographicSize = 0;
	public delegate void D_OnSelectPlaceUnit (PlaceUnit pu);

	public event D_OnSelectPlaceUnit E_OnSelectPlaceUnit;

	/// <summary>
	/// Touch handlers are hooked only on PC; OnDisable removes the same set so handlers don't pile
	/// up across enable cycles.
	/// </summary>
	void OnEnable ()
	{
		EventManager.E_SelectLevel += new EventManager.D_Level (OnSelectLevel);
		if (Data.GamePlatform == GamePlatform.PC) {
			XTouch.E_TouchStart += new XTouch.D_Touch (TouchStart);
			XTouch.E_Touch += new XTouch.D_Touch (TouchStay);
			XTouch.E_TouchEnd += new XTouch.D_Touch (TouchEnd);
		}
		GridData.E_OnSetGridSize += new GridData.D_OnSetGridSzie (OnSetGridSize);
	}

	void OnDisable ()
	{
		EventManager.E_SelectLevel -= new EventManager.D_Level (OnSelectLevel);
		if (Data.GamePlatform == GamePlatform.PC) {
			XTouch.E_TouchStart -= new XTouch.D_Touch (TouchStart);
			XTouch.E_Touch -= new XTouch.D_Touch (TouchStay);
			XTouch.E_TouchEnd -= new XTouch.D_Touch (TouchEnd);
		}
		GridData.E_OnSetGridSize -= new GridData.D_OnSetGridSzie (OnSetGridSize);
	}

	void OnSelectLevel (Level level)
	{
		// The grid must be refitted before clamping, because SetCameraPos reads the grid's new
		// position and scale.
		UpdateGrid ();
		SetCameraPos (transform.position);
	}

	void OnSetGridSize (Vector2 size)
	{
		UpdateGrid ();
	}

	void UpdateGrid ()
	{
		if (grid) {
			Level level = LevelManager.CurrentLevel;
			grid.transform.position = new Vector3 (level.GetCenter ().x, level.GetCenter ().y, grid.transform.position.z);
			grid.transform.localScale = level.GetSize ();
			// Tiling is level size over cell size: a 20×10 level with a 1×1 GridSize repeats the
			// texture 20×10 times, so one tile covers one cell.
			grid.GetComponent<MeshRenderer> ().material.mainTextureScale = new Vector2 (grid.transform.localScale.x / GridData.GridSize.x, grid.transform.localScale.y / GridData.GridSize.y);
		}
	}

	void Awake ()
	{
		camera = GetComponent<Camera> ();
		spu.E_SelectPlaceEnd += new UI_SelectPlaceUnit.D_SelectPlaceEnd (SelectPlaceUnitEnd);
		spu.E_OnSwitchMoveButton += new UI_SelectPlaceUnit.D_OnSwitchMoveButton (OnSwitchMoveButton);
		pu.E_SelectPlaceUnitFrame += new UI_PlaceUnit.D_SelectPlaceUnitFrame (SelectPlaceUnitFrame);
	}

	public void OpenSelectPlaceUnit (D_OnSelectPlaceUnit callback)
	{
		// Assignment replaces any earlier subscriber rather than adding one.
		E_OnSelectPlaceUnit = callback;
		slp.SetActive (true);
		ep.SetActive (false);
	}

	public void CloseSelectPlaceUnit ()
	{
		slp.SetActive (false);
		ep.SetActive (true);
	}

	void TouchStart (TouchInfo ti)
	{
		touchInfoList.Add (ti);
		// The start position becomes the first pan anchor for this touch.
		clickPos [ti.touchID] = ti.touchPos;
		if (ti.touchID < -1) {
			return;
		}
	}

	void TouchStay (TouchInfo ti)
	{
		// Non-negative IDs zoom once two touches are tracked, and IDs below -1 pan; an ID of -1
		// falls through both branches.
		if (touchInfoList.Count >= 2 && ti.touchID >= 0) {
			CameraScale ();
		} else if (ti.touchID < -1) {
			CameraMove (ti);
		}
	}

	void TouchEnd (TouchInfo ti)
	{
		if (clickPos.ContainsKey (ti.touchID)) {
			clickPos.Remove (ti.touchID);
		}
		if (touchInfoList.Contains (ti)) {
			touchInfoList.Remove (ti);
			// With one touch left, the pinch baseline is reset and the remaining touch re-anchors
			// its pan.
			if (touchInfoList.Count == 1) {
				initTouchDis = 0;
				isScaleEnd = true;
			}
		}
	}

	public event Data.D_Void E_OnCameraScale;

	void CameraScale ()
	{
		if (Input.GetAxis ("Mouse ScrollWheel") != 0) {
			if (Input.GetAxis ("Mouse ScrollWheel") > 0) {
				// Scrolling up shrinks the view by 0.5 units (zoom in); scrolling down grows it.
				camera.orthographicSize -= 0.5f;
			} else {
				camera.orthographicSize += 0.5f;
			}
		} else {
			currentTouchDis = Vector2.Distance (touchInfoList [0].touchPos, touchInfoList [1].touchPos);
			// Spreading the fingers lowers the size: going from 100 to 120 gives -20, and at a
			// deltaTime of 0.016 the size drops by 0.32.
			float addSize = initTouchDis - currentTouchDis;
			if (initTouchDis == 0) {
				addSize = 0;
			}
			if (addSize != 0) {
				camera.orthographicSize += addSize * Time.deltaTime;
			}
			initTouchDis = currentTouchDis;
		}
		// This check runs before the clamp. At size 20, scrolling down gives 20.5, so the event
		// fires, and the clamp then puts the size back to 20.
		if (lastOrthographicSize != camera.orthographicSize) {
			if (E_OnCameraScale != null) {
				E_OnCameraScale ();
			}
		}
		camera.orthographicSize = Mathf.Clamp (camera.orthographicSize, 2, 20);
		lastOrthographicSize = camera.orthographicSize;
	}

	public event Data.D_Void E_OnCameraMove;

	void CameraMove (TouchInfo ti)
	{
		if (isScaleEnd) {
			clickPos [ti.touchID] = ti.touchPos;
			isScaleEnd = false;
		}
		// The delta is anchor minus current, so the camera moves opposite to the drag, scaled by
		// deltaTime. The anchor is then updated, so each frame uses only that frame's movement.
		Vector3 addTouchPos = clickPos [ti.touchID] - ti.touchPos;
		// The cast drops z, so only x or y movement raises E_OnCameraMove.
		if ((Vector2)addTouchPos != Vector2.zero) {
			if (E_OnCameraMove != null) {
				E_OnCameraMove ();
			}
		}
		SetCameraPos (transform.position + addTouchPos * Time.deltaTime);
		clickPos [ti.touchID] = ti.touchPos;
	}

	void SelectPlaceUnitEnd ()
	{
		selectUnit = null;
	}

	void OnSwitchMoveButton (bool openMove)
	{
		if (openMove) {
			moveUnit = selectUnit;
		} else {
			moveUnit = null;
		}
	}

	void SelectPlaceUnitFrame (UI_PlaceUnitSelectFrame pusf)
	{
		// The attribute editor opens only in the "编辑" editor type with a frame selected; the place
		// unit is cleared either way.
		if (pu.currentPlaceUnitSelectFrame && pu.currentEditorType == "编辑") {
			spu.ea.Open (pu.currentPlaceUnitSelectFrame.ud);
		}
		spu.SetPlaceUnit (null);
	}

	void MovePlaceUnitEnd (PlaceUnit pu)
	{
		// The unit is raised by 100 in z and reset to opaque white. If it collides or the editor
		// type is "橡皮擦", a unit with no initial position destroys moveUnit's object, and any other
		// goes back to initPos. Otherwise its position becomes the new initPos.
		pu.AddZ (100);
		pu.SetColor (new Color (1, 1, 1, 1f));
		if (pu.IsCollision || this.pu.currentEditorType == "橡皮擦") {
			if (pu.initPos == Data.NullVector2) {
				Destroy (moveUnit.gameObject);
			} else {
				pu.transform.position = new Vector3 (pu.initPos.x, pu.initPos.y, pu.transform.position.z);
			}
		} else {
			pu.initPos = pu.transform.position;
		}
	}

    void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Scroll zoom runs on every platform, but only when the pointer is not over a UI
            // element.
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                CameraScale();
            }
        }
        // An open function editor takes Esc itself (it closes), so the menu doesn't open in that press.
        if (XInput.IsPressEscKey() && !(UIManager.CurrentUI && UIManager.CurrentUI.GetComponent<UI_FunctionEditor>()))
        {
            UI_Menu.OnEscKey();
        }
    }

	public void SetCameraPos (Vector3 pos)
	{
		if (grid) {
			// x and y are clamped to the grid's rectangle, and the camera keeps its own z. A grid
			// at (0,0) with scale (20,10) limits x to [-10,10] and y to [-5,5]. Without a grid,
			// pos is used unchanged, including its z.
			pos = new Vector3 (Mathf.Clamp (pos.x, grid.position.x + grid.localScale.x * -0.5f, grid.position.x + grid.localScale.x * 0.5f), Mathf.Clamp (pos.y, grid.position.y + grid.localScale.y * -0.5f, grid.position.y + grid.localScale.y * 0.5f), transform.position.z);
		}
		transform.position = pos;
	}
}
