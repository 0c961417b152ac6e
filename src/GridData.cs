/*
 * Keeps grid size and offset in a single component created on demand on a new GameObject, exposed
 * through static properties.
 */
using UnityEngine;

/// <summary>
/// 网格数据类
/// </summary>
public class GridData : MonoBehaviour
{
	public delegate void D_OnSetGridSzie(Vector2 size);

	/// <summary>
	/// 静态
	/// 设置网格大小时调用
	/// <param name="size">网格大小</param>
	/// </summary>
	public static D_OnSetGridSzie E_OnSetGridSize;

	private Vector2 gridSize;
	/// <summary>
	/// 网格默认大小
	/// </summary>
	Vector2 initGridSize = new Vector2(0.64f, 0.64f);
	/// <summary>
	/// 网格偏移量
	/// </summary>
	Vector2 gridOffset = Vector2.zero;

	public GridData()
	{
		// Construction sets gridSize to the 0.64 by 0.64 default.
		this.Init();
	}

	public static Vector2 InitGridSize
	{
		get { return GridData.GetInstance().initGridSize; }
	}
	public static Vector2 GridSize
	{
		set
		{
			GridData.GetInstance().gridSize = value;
			// Only size changes notify E_OnSetGridSize; setting GridOffset raises no event.
			if (GridData.E_OnSetGridSize != null)
				GridData.E_OnSetGridSize(value);
		}
		get
		{
			return GridData.GetInstance().gridSize;
		}
	}
	public static Vector2 GridOffset
	{
		set
		{
			GridData.GetInstance().gridOffset = value;
		}
		get
		{
			return GridData.GetInstance().gridOffset;
		}
	}

	public void Init()
	{
		this.gridSize = this.initGridSize;
	}

	static GridData instance;
	/// <summary>
	/// 获得实例
	/// </summary>
	/// <returns></returns>
	public static GridData GetInstance()
	{
		// The first access creates the GameObject, so reading any static property creates it if
		// missing.
		if (instance == null)
			instance = new GameObject("GridData").AddComponent<GridData>();
		return instance;
	}
}
