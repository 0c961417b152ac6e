/*
 * Minimap that shows and steers the view of WorldCamera inside the area seen by LevelCamera.
 * Update redraws displayRangeImage only when the world camera's position or orthographic size has
 * changed. The image is sized by the ratio of the two cameras' view sizes and offset by the
 * difference in their positions. Pointer down and drag turn the pointer into an offset on the
 * minimap and move the world camera to the matching level point, through EditorControl when the
 * world camera has one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 小地图
/// </summary>
public class UI_MiniMap : MonoBehaviour, IPointerDownHandler, IDragHandler
{
	public Camera WorldCamera;
	public Camera UICamera;
	public Camera LevelCamera;

	private Vector2 pos;// 小地图锚点的位置
	private Vector2 clickPos;//点击的位置
	private Vector2 size;// 小地图的大小
	private Vector2 scale;// 小地图缩放的大小
	private Vector2 levelSize;
	private Vector2 worldSize;
	private EditorControl ec;
	private Vector2 lastWorldCameraPos;
	private float lastWorldCameraOrthographicSize;
	public Image displayRangeImage;

	void Start()
	{
		size = GetComponent<RectTransform>().rect.size;
		displayRangeImage.rectTransform.sizeDelta = Vector2.zero;
		ec = WorldCamera.GetComponent<EditorControl>();
	}

	void Update()
	{
		if (lastWorldCameraOrthographicSize != WorldCamera.orthographicSize || lastWorldCameraPos != (Vector2)WorldCamera.transform.position)
		{
			lastWorldCameraOrthographicSize = WorldCamera.orthographicSize;
			lastWorldCameraPos = WorldCamera.transform.position;
			worldSize = Tool.CameraOrthographicSizeToWorldSize(WorldCamera);
			levelSize = Tool.CameraOrthographicSizeToWorldSize(LevelCamera);
			// Example: a 20x10 world view inside an 80x40 level view, on a 200x100 minimap, gives
			// scale 0.25 and a 50x25 rectangle; a camera offset of 20 on x becomes ratio 0.25 and
			// an anchored x of 50.
			scale = new Vector2(worldSize.x / levelSize.x, worldSize.y / levelSize.y);
			Vector2 cameraOffset = WorldCamera.transform.position - LevelCamera.transform.position;
			Vector2 offsetRatio = new Vector2(cameraOffset.x / levelSize.x, cameraOffset.y / levelSize.y);
			displayRangeImage.rectTransform.sizeDelta = new Vector2(scale.x * size.x, scale.y * size.y);
			displayRangeImage.rectTransform.anchoredPosition = new Vector2(offsetRatio.x * size.x, offsetRatio.y * size.y);
		}
	}

	private void SetWorldPos()
	{
		// This is the pointer's offset from the minimap pivot as a fraction of the minimap's full
		// size, clamped to ±0.5 so the camera centre stays inside the level view. For example, 50
		// units right of the pivot on a 200-wide map gives 0.25, which puts the camera a quarter
		// of the level width right of the level camera.
		scale = (new Vector2((clickPos.x - pos.x) / (size.x * 0.5f), (clickPos.y - pos.y) / (size.y * 0.5f))) * 0.5f;
		if (scale.x < -0.5f)
		{
			scale.x = -0.5f;
		}
		else if (scale.x > 0.5f)
		{
			scale.x = 0.5f;
		}
		if (scale.y < -0.5f)
		{
			scale.y = -0.5f;
		}
		else if (scale.y > 0.5f)
		{
			scale.y = 0.5f;
		}
		levelSize = Tool.CameraOrthographicSizeToWorldSize(LevelCamera);
		if (ec)
			ec.SetCameraPos(LevelCamera.transform.position + new Vector3(levelSize.x * scale.x, levelSize.y * scale.y, 0));
		else
			WorldCamera.transform.position = LevelCamera.transform.position + new Vector3(levelSize.x * scale.x, levelSize.y * scale.y, 0);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		clickPos = eventData.position;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.root.transform as RectTransform, clickPos, UICamera, out clickPos);
		pos = RectTransformUtility.WorldToScreenPoint(UICamera, transform.position);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.root.transform as RectTransform, pos, UICamera, out pos);
		SetWorldPos();
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Drag reuses pos from the last OnPointerDown, so the minimap is expected to stay put
		// between press and drag.
		clickPos = eventData.position;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.root.transform as RectTransform, clickPos, UICamera, out clickPos);

		SetWorldPos();
	}
}
