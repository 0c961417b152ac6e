/*
 * Stores one image as encoded bytes plus its size and turns it into Unity sprites on demand.
 * GetSprite builds and caches a sprite from data, falling back to the sprite named "Null".
 * ToSprites cuts that sprite into a grid described by SliceSpriteData, and SaveSprtie re-encodes a
 * given sprite into data and clears both caches. The slice properties forward to Ssd, which
 * creates the settings on first access, so reading any of them makes ssd non-null.
 */
using UnityEngine;
using Newtonsoft.Json;

public class SpriteData : ObjectData
{
    public int width;
    public int height;
    public byte[] data;
    private Sprite sprite;
    private Sprite[] sprites;
    /// <summary>
    /// 分割Sprite信息
    /// </summary>
    public SliceSpriteData ssd;

    /// <summary>
    /// Upper bound on the number of slices ToSprites produces; larger grids are truncated to this
    /// many.
    /// </summary>
    private int maxSliceNumber = 500;

    public SpriteData()
    {
        this.name = "自定义图片";

    }
    #region 接口
    [JsonIgnore]
    public SliceSpriteData Ssd
    {
        get
        {
            if (ssd == null)
            {
                ssd = new SliceSpriteData();
            }
            return ssd;
        }
        
    }
    [JsonIgnore]
    public int sliceNumberX
    {
        get
        {
            return Ssd.sliceNumberX;
        }
        set
        {
            Ssd.sliceNumberX = value;
        }
    }
    [JsonIgnore]
    public int sliceNumberY
    {
        get
        {
            return Ssd.sliceNumberY;
        }
        set
        {
            Ssd.sliceNumberY = value;
        }
    }
    [JsonIgnore]
    public int sliceWidthX
    {
        get
        {
            return Ssd.sliceWidthX;
        }
        set
        {
            Ssd.sliceWidthX = value;
        }
    }
    [JsonIgnore]
    public int sliceWidthY
    {
        get
        {
            return Ssd.sliceWidthY;
        }
        set
        {
            Ssd.sliceWidthY = value;
        }
    }

    [JsonIgnore]
    public int sliceOffsetX
    {
        get
        {
            return Ssd.sliceOffsetX;
        }
        set
        {
            Ssd.sliceOffsetX = value;
        }
    }
    [JsonIgnore]
    public int sliceOffsetY
    {
        get
        {
            return Ssd.sliceOffsetY;
        }
        set
        {
            Ssd.sliceOffsetY = value;
        }
    }
    [JsonIgnore]
    public int slicePaddingX
    {
        get
        {
            return Ssd.slicePaddingX;
        }
        set
        {
            Ssd.slicePaddingX = value;
        }
    }
    [JsonIgnore]
    public int slicePaddingY
    {
        get
        {
            return Ssd.slicePaddingY;
        }
        set
        {
            Ssd.slicePaddingY = value;
        }
    }



    /// <summary>
    /// 设置Sprite
    /// </summary>
    /// <param name="sp"></param>
    public void SetSprite(Sprite sp)
    {
        this.sprite = sp;
    }

    /// <summary>
    /// 获得Sprite
    /// </summary>
    /// <returns></returns>
    public Sprite GetSprite()
    {
        if (sprite == null)
        {
            if (data != null)
            {
                sprite = DataToSprite();
            }
            else
            {
                sprite = SpriteManager.GetSprite("Null", false);
            }
        }
        return sprite;
    }

    public Sprite[] GetSprites()
    {
        Debug.Log(sprites);
        // The array is built once and cached. Later edits to the slice settings take effect only
        // through Slice, or after SaveSprtie clears the cache.
        if (sprites == null)
        {
            sprites = ToSprites();
        }
        return sprites;
    }


    /// <summary>
    /// 是否是数组精灵
    /// </summary>
    /// <returns></returns>
    public bool IsArray()
    {
        // A null ssd means unsliced. Otherwise, two positive widths or more than one column or row
        // mark the image as a sheet.
        if (ssd == null)
        {
            return false;
        }
        else if ((sliceWidthX > 0 && sliceWidthY > 0) || sliceNumberX > 1 || sliceNumberY > 1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// data数据转换为Sprite
    /// </summary>
    public Sprite DataToSprite()
    {
        // LoadImage replaces the texture's size with that of the decoded image, so width and
        // height here are only initial values. The pivot is the centre.
        Texture2D t2d = new Texture2D(width, height);
        t2d.LoadImage(data);
        Sprite sp = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
        sp.name = name;
        return sp;
    }
    /// <summary>
    /// 手动触发切割
    /// </summary>
    public void Slice()
    {
        sprites = ToSprites();

        EventManager.OnUpdateData(this);
    }
    /// <summary>
    /// 手动触发取消切割
    /// </summary>
    public void CancelSlice()
    {
        
        // Only the settings are dropped, after which IsArray returns false.
        this.ssd = null;
        EventManager.OnUpdateData(this);
    }

    /// <summary>
    /// 把Sprite切片为Sprite数组Sprite
    /// </summary>
    /// <returns></returns>
    public Sprite[] ToSprites()
    {
        Sprite sp = GetSprite();
        if (sp == null)
        {
            return null;
        }
        Texture2D t2d = sp.texture;
        // Offsets past the texture edge reset to 0, while an offset equal to the size is kept.
        if (sliceOffsetX > t2d.width)
        {
            sliceOffsetX = 0;
        }
        if (sliceOffsetY > t2d.height)
        {
            sliceOffsetY = 0;
        }
        // Counts take precedence: with more than one column or row, the widths are derived from
        // the counts. For example, a 256×128 texture with 4×2 slices and no offset or padding
        // gives 64×64 slices. Otherwise, positive widths give the counts: a width of 100 with
        // 30-pixel slices and padding 2 gives 100/32 = 3 columns. Both results are written back
        // into ssd.
        if (sliceNumberX > 1 || sliceNumberY > 1)
        {
            sliceWidthX = (t2d.width - sliceOffsetX) / (sliceNumberX) - slicePaddingX;
            sliceWidthY = (t2d.height - sliceOffsetY) / (sliceNumberY) - slicePaddingY;
        }
        else if (sliceWidthX > 0 && sliceWidthY > 0)
        {
            sliceNumberX = ((t2d.width - sliceOffsetX) / (sliceWidthX + slicePaddingX));
            sliceNumberY = ((t2d.height - sliceOffsetY) / (sliceWidthY + slicePaddingY));
        }
        else
        {
            sliceNumberX =
                sliceNumberY = 1;
        }

        // Integer division yields 0 when a slice is wider than the texture, so counts are kept at
        // 1 or more.
        if (sliceNumberX <= 0)
        {
            sliceNumberX = 1;
        }
        if (sliceNumberY <= 0)
        {
            sliceNumberY = 1;
        }

        Sprite[] sps=null;

        // For example, 30×20 = 600 slices gives an array of 500, and the loops stop at index 500.
        if (sliceNumberX * sliceNumberY > maxSliceNumber)
        {
            sps = new Sprite[maxSliceNumber];
        }
        else
        {
            sps = new Sprite[sliceNumberX * sliceNumberY];
        }
        int k = 0;
        for (int i = 0; i < sliceNumberY; i++)
        {
            for (int j = 0; j < sliceNumberX; j++)
            {
                // k numbers the slices row by row, starting from the top row of the image.
                k = i * sliceNumberX + j;
                if (k >= maxSliceNumber)
                {
                    break;
                }
                //左下角坐标
                Vector2 sliceStartPos = new Vector2(
                    sliceOffsetX + (j * (sliceWidthX + slicePaddingX)),
                    sliceOffsetY + (i * (sliceWidthY + slicePaddingY)));
                //长宽
                Vector2 spriteSize = new Vector2(
                    Mathf.Clamp(sliceWidthX, 1, (t2d.width - sliceStartPos.x)),
                    Mathf.Clamp(sliceWidthY, 1, (t2d.height - sliceStartPos.y)));

                // Start positions are measured from the image's top-left, and each size is clamped
                // between 1 pixel and the distance to the edge. The Rect's y converts this to
                // Unity's bottom-up origin. In the 256×128, 4×2 case, k = 0 gets Rect(0, 64, 64,
                // 64), which is the top-left tile.
                sps[k] = Sprite.Create(t2d,
                    new Rect(
                        sliceStartPos.x,
                        t2d.height - sliceStartPos.y - spriteSize.y,
                        spriteSize.x,
                        spriteSize.y),
                    new Vector2(0.5f, 0.5f));
                // Slice names append k to the image name, e.g. name_5.
                sps[k].name = name + "_" + k;
            }
            // Ends the outer loop as well once the cap is reached.
            if (k >= maxSliceNumber)
            {
                break;
            }
        }

        return sps;
    }
    /// <summary>
    /// 保存Sprtie
    /// </summary>
    /// <param name="sp"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="name"></param>
    public void SaveSprtie(Sprite sp, int width = 0, int height = 0, string name = null)
    {
        // A null sprite clears the image data and both caches.
        if (sp == null)
        {
            Debug.Log("空");
            this.data = null;
            this.sprite = null;
            this.sprites = null;
            return;
        }
        // Both caches are cleared so GetSprite and GetSprites rebuild from the newly encoded data.
        this.sprite = null;
        this.sprites = null;
        // A width or height of 0 or less falls back to the texture's own size.
        if (width <= 0)
        {
            this.width = sp.texture.width;
        }
        else
        {
            this.width = width;
        }

        if (height <= 0)
        {
            this.height = sp.texture.height;
        }
        else
        {
            this.height = height;
        }
        // Formats in the alpha list are saved as PNG and all others as JPG, which has no
        // transparency.
        if (!JudgeTransparentPic(sp.texture.format))//如果不是透明背景则保存为JPG
        {
            Debug.Log("isJPG" + this.width);
            this.data = sp.texture.EncodeToJPG();
        }
        else//是透明背景则保存为PNG
        {
            this.data = sp.texture.EncodeToPNG();
        }
        Debug.Log("SaveSprite");

        EventManager.OnUpdateData(this);
    }

    /// <summary>
    /// 判断图片是不是透明格式
    /// </summary>
    /// <param name="format"></param>
    /// <returns></returns>
    private bool JudgeTransparentPic(TextureFormat format)
    {
        // Matches by enum name against eight formats that carry alpha; any other format counts as
        // opaque.
        string[] alphaFormatNames = new string[]{
            TextureFormat.Alpha8.ToString(),
            TextureFormat.ARGB32.ToString(),
            TextureFormat.ARGB4444.ToString(),
            TextureFormat.ATC_RGBA8.ToString(),
            TextureFormat.PVRTC_RGBA2.ToString(),
            TextureFormat.PVRTC_RGBA4.ToString(),
            TextureFormat.RGBA32.ToString(),
            TextureFormat.RGBA4444.ToString()
        };
        string formatName = format.ToString();
        for (int i = 0; i < alphaFormatNames.Length; i++)
        {
            if (formatName == alphaFormatNames[i])
            {
                return true;
            }
        }
        return false;
    }
}
#endregion
