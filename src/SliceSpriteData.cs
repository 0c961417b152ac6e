/*
 * Slice settings for a sprite sheet. Counts of 1 and widths of -1 by default mean one unsliced
 * frame.
 */
using UnityEngine;

public class SliceSpriteData
{
    public int sliceNumberX = 1;
    public int sliceNumberY = 1;
    public int sliceWidthX = -1;
    public int sliceWidthY = -1;
    public int sliceOffsetX;
    public int sliceOffsetY;
    public int slicePaddingX;
    public int slicePaddingY;

}
