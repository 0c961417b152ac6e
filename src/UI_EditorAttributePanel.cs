/*
 * Drives the editor's attribute panel. Its buttons change the shared GameEditor.Depth and
 * GridData.GridSize and switch between background and grid scene modes. Update rewrites the
 * position and depth labels every frame. The grid label follows GridData.E_OnSetGridSize, which is
 * subscribed only while the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EditorAttributePanel : MonoBehaviour
{
    public Transform posTransform;
    public Text posText;
    public Text depthText;
    public Button depthAButton;
    public Button depthSButton;
    public Button depthRButton;
    public Button gridButton;
    public Button sceneModeButton;
     
    /// <summary>
    /// The labels' authored texts, cached in Awake and used as prefixes for the values that Update
    /// appends.
    /// </summary>
    string posInitText;
    string depthInitText;
    
    public enum SceneMode
    {
        BG,
        Grid,
    }
    SceneMode sceneMode;

    void Awake()
    {
        posInitText = posText.text;
        depthInitText = depthText.text;
        gridButton.onClick.AddListener(OnClickGridButton);
        sceneModeButton.onClick.AddListener(OnClickSceneModeButton);
        depthAButton.onClick.AddListener(AddDepth);
        depthSButton.onClick.AddListener(SubtractDepth);
        depthRButton.onClick.AddListener(ReDepth);
        // Sets the label for the current size; later sizes arrive through E_OnSetGridSize.
        UpdateGridButtonText(GridData.GridSize);
    }

    void Start()
    {
        SetSceneMode(SceneMode.BG);
    }

    void AddDepth()
    {
        GameEditor.Depth += 1f;
    }

    void SubtractDepth()
    {
        GameEditor.Depth -= 1f;
    }

    void ReDepth()
    {
        GameEditor.Depth = 0;
    }

    void OnClickGridButton()
    {
        // Toggles between the initial size and 0.32 × 0.32; any other current size goes back to
        // the initial one.
        if(GridData.GridSize == GridData.InitGridSize)
        {
            GridData.GridSize = new Vector2(0.32f, 0.32f);
        }
        else
        {
            GridData.GridSize = GridData.InitGridSize;
        }
    }

    void OnClickSceneModeButton()
    {
        if (sceneMode == SceneMode.BG)
        {
            SetSceneMode(SceneMode.Grid);
        }
        else
        {
            SetSceneMode(SceneMode.BG);
        }
    }

    public void SetSceneMode(SceneMode sm)
    {
        // BG shows the background and hides the editor grid, and Grid does the reverse; the stored
        // mode is what the toggle button compares against.
        if (sm == SceneMode.BG)
        {
            GameBackground.GetInstance().SetActive(true);
            UI_GameEditor.GetInstance().ec.grid.gameObject.SetActive(false);
            sceneModeButton.GetComponentInChildren<Text>().text = "使用背景";
        }
        else if (sm == SceneMode.Grid)
        {
            GameBackground.GetInstance().SetActive(false);
            UI_GameEditor.GetInstance().ec.grid.gameObject.SetActive(true);
            sceneModeButton.GetComponentInChildren<Text>().text = "使用网格";
        }
        sceneMode = sm;
    }

    void UpdateGridButtonText(Vector2 gridSize)
    {
        gridButton.GetComponentInChildren<Text>().text = "网格：" + gridSize.x;
    }

    void OnEnable()
    {
        GridData.E_OnSetGridSize += UpdateGridButtonText;
    }

    void OnDisable()
    {
        GridData.E_OnSetGridSize -= UpdateGridButtonText;
    }

    void Update()
    {        
        if (posTransform)
        {
            // Data.NullVector3 marks a position with no value, which is shown as the bare prefix.
            if(posTransform.position == Data.NullVector3)
            {
                posText.text = posInitText;
            }
            else
            {
                // Two decimals per axis, e.g. (1.234, -5) gives "1.23 , -5.00" after the prefix.
                posText.text = posInitText + posTransform.position.x.ToString("f2") + " , " + posTransform.position.y.ToString("f2");
            }
        }
        depthText.text = depthInitText + GameEditor.Depth;
    }        
}
