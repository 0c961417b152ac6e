/*
 * Caches the RectTransform and GridLayoutGroup in Awake, and Update only tests whether the grid
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AutoSetUISize : MonoBehaviour
{
    private RectTransform rt;
    private GridLayoutGroup grid;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
        grid = GetComponent<GridLayoutGroup>();
    }

    void Update()
    {
        if(grid)
        {

        }
    }
}
