/*
 * Holds the saved position of one path node.
 */
using UnityEngine;

public class PathNodeData
{
    public VectorData pos;
}
