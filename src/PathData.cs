/*
 * Snapshot types for level paths. PathDataArray.Create walks level.pathList, and for each path it
 * copies every node's world position into a PathNodeData and the path's IsLoop flag into PathData.
 */
using UnityEngine;

public class PathData
{
    public string ID;
    public bool isLoop;
    public PathNodeData[] pndArray;
}
public class PathDataArray
{
    public PathData[] pdArray;

    public static PathDataArray Create(Level level)
    {
        PathDataArray pda = new PathDataArray();
        pda.pdArray = new PathData[level.pathList.Count];
        for (int i = 0; i < pda.pdArray.Length; i++)
        {
            pda.pdArray[i] = new PathData();
            pda.pdArray[i].pndArray = new PathNodeData[level.pathList[i].list.Count];
            for (int j = 0; j < pda.pdArray[i].pndArray.Length; j++)
            {
                pda.pdArray[i].pndArray[j] = new PathNodeData();
                pda.pdArray[i].pndArray[j].pos = VectorData.Create(level.pathList[i].list[j].transform.position);
                // isLoop is assigned inside the node loop, so a path with no nodes keeps the
                // default false.
                pda.pdArray[i].isLoop = (level.pathList[i].IsLoop);
            }

        }
        return pda;
    }
}
