/*
 * Converts between Color32 values and six-digit hex strings of red, green and blue. Alpha is
 * dropped when writing and set to 255 when reading.
 */
using System;
using UnityEngine;

public static class ColorHelper
{
    public static string ColorToHex(Color32 color)
    {
        // "X2" pads each byte to two uppercase digits, so (10, 255, 0) becomes "0AFF00".
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static Color HexToColor(string hex)
    {
        try
        {
            byte r = Byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = Byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = Byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, 255);
        }
        catch
        {
        }
        // Any parse failure lands here and yields blue, including a string shorter than six
        // characters or one with non-hex digits.
        return Color.blue;
    }
}
