/*
 * Plain record of a unit's path plus position, scale and rotation.
 */
using UnityEngine;

public class LevelUnitData
{
	public string path;
	public VectorData pos;
	public VectorData scale;
	public VectorData rotate;
}
