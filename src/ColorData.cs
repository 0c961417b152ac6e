/*
 * Holds a color as four integer channels on a 0–255 scale and converts it to and from Unity's
 * float Color.
 */
using UnityEngine;

public class ColorData {
    public int r, g, b, a;

    public ColorData() {
    }

    public ColorData(int r, int g, int b, int a = 255) {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
    public static ColorData Create(Color c) {
        return new ColorData() {
            r = (int)(255f * c.r),
            g = (int)(255f * c.g),
            b = (int)(255f * c.b),
            a = (int)(255f * c.a)
        };
    }
    public Color ToColor() {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
