/*
 * Edits the list of animation entries in an AnimationData. It shows one UI_AnimationFrame per
 * entry in a grid and keeps the data's aidArray in step as frames are added or deleted. Set
 * rebuilds the frames from the data, and Add appends a new entry to both the array and the grid.
 * When a frame reports that its animation is set, LateUpdate widens the grid one frame later to
 * fit the widest frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_AnimationEditor : MonoBehaviour
{
    public RectTransform grid;

    public Button addButton;

    AnimationData ad;
    float minWidth;
    List<UI_AnimationFrame> list = new List<UI_AnimationFrame>();

    void Start()
    {
        addButton.onClick.AddListener(Add);
        // The grid's starting width is the lower bound for every later resize.
        minWidth = (grid.transform as RectTransform).sizeDelta.x;
    }

    public void Set(AnimationData ad)
    {
        this.ad = ad;
        Clear();
        for (int i = 0; i < ad.aidArray.Length; i++)
        {
            Add(ad.aidArray[i]);
        }

        gameObject.SetActive(true);
    }

    void Clear()
    {
        for (int i = 0; i < list.Count; i++)
        {
            Destroy(list[i].gameObject);
        }
        list.Clear();
    }

    /// <summary>
    /// Starts true, so the grid is sized on the first LateUpdate. After that it is set only by
    /// UpdateGridSize_I and is consumed once per request.
    /// </summary>
    bool updateGridSize = true;
    void LateUpdate()
    {
        if (updateGridSize)
        {
            updateGridSize = false;
            float width = minWidth;
            for (int i = 0; i < list.Count; i++)
            {
                if((list[i].grid.transform as RectTransform).sizeDelta.x > width)
                {
                    width = (list[i].grid.transform as RectTransform).sizeDelta.x;
                }
            }

            // Resizes only when some frame is wider than the minimum. For example, a widest frame
            // of 600 gives a grid width of 700 and a cell width of 690.
            if(width != minWidth)
            {
                width += 100;
                grid.sizeDelta = new Vector2(width, grid.sizeDelta.y);
                grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width - 10, grid.GetComponent<GridLayoutGroup>().cellSize.y);
            }
        }
    }

    /// <summary>
    /// A new entry gets a single "Null" icon path, and the first entry added to empty data is named
    /// Idle. aidArray is a fixed-length array, so it is grown by copying into an array one longer.
    /// </summary>
    public void Add()
    {
        AnimationInfoData aid = new AnimationInfoData();
        aid.iconPath = new string[] { "Null" };

        if (ad != null)
        {
            if(ad.aidArray.Length <= 0)
            {
                aid.name = "Idle";
            }
            AnimationInfoData[] aidArray = new AnimationInfoData[ad.aidArray.Length + 1];
            ad.aidArray.CopyTo(aidArray, 0);
            aidArray[aidArray.Length - 1] = aid;
            ad.aidArray = aidArray;
        }

        Add(aid);
    }

    public void Add(AnimationInfoData aid)
    {
        UI_AnimationFrame af = UI_AnimationFrame.Create(grid, aid);
        af.De_OnDelete = new UI_AnimationFrame.D_OnDelete(Delete);
        af.De_OnSetAnimationEnd = UpdateGridSize;
        list.Add(af);
    }

    public void UpdateGridSize()
    {
        StartCoroutine(UpdateGridSize_I());
    }

    /// <summary>
    /// Waits one frame before raising the flag, so LateUpdate measures the frames on the following
    /// frame.
    /// </summary>
    public IEnumerator UpdateGridSize_I()
    {
        yield return null;
        updateGridSize = true;
    }

    /// <summary>
    /// Removes the frame from the list and copies every other entry, matched by reference, into an
    /// array one shorter. If ad is null, nothing changes.
    /// </summary>
    public void Delete(UI_AnimationFrame af)
    {
        if (ad != null)
        {
            list.Remove(af);
            int j = 0;
            AnimationInfoData[] aidArray = new AnimationInfoData[ad.aidArray.Length - 1];
            for (int i = 0; i < ad.aidArray.Length; i++)
            {
                if(ad.aidArray[i] != af.aid)
                {
                    aidArray[j] = ad.aidArray[i];
                    j++;
                }
            }
            ad.aidArray = aidArray;
        }
    }
}
