using System;
using System.Drawing;

/// <summary>
/// Colour held as hue, luminosity and saturation on an integer scale where 240 is the top of the
/// range. Gray colours get hue 160.
/// </summary>
struct HlsColor
{

    private const int TOLUMA_RED = 240;

    private const int TOLUMA_GREEN = 240;

    private const int TOLUMA_BLUE = 255;

    private const int MAX_HUE = 160;

    private int hue;
    private int saturation;
    private int luminosity;

    /// <summary>
    /// White (255,255,255) gives luminosity 240, saturation 0 and hue 160. Pure red (255,0,0) gives
    /// luminosity 120, saturation 240 and hue 0.
    /// </summary>
    public HlsColor(Color rgb)
    {
        //Get the Hue/Luminosity/Saturation values for the given RGB
        int red = (int)rgb.R;
        int green = (int)rgb.G;
        int blue = (int)rgb.B;
        int min, max, sum;
        max = Math.Max(Math.Max(red, green), blue);
        min = Math.Min(Math.Min(red, green), blue);
        sum = max + min;

        //Calculate the luminosity -luminocity is the average of max and min color values.
        this.luminosity = (sum * TOLUMA_RED + 255) / (2 * 255);
        // With max equal to min, the saturation and hue formulas below would divide by zero, so
        // gray colours return early.
        int delta = (max - min);
        if (delta == 0)
        {
            //we don't have a hue and saturation.   We are just on a gray color
            this.saturation = 0;
            this.hue = MAX_HUE;
            return;
        }
        //Calculate Saturation
        if (this.luminosity <= TOLUMA_RED / 2)
            this.saturation = (delta * TOLUMA_RED + (sum >> 1)) / sum;
        else
            this.saturation = (delta * TOLUMA_RED + ((2 * 255) - sum >> 1)) / ((2 * 255) - sum);

        //Calculate hue
        int hueRed = ((max - red) * (MAX_HUE / 4) + (delta >> 1)) / delta;
        int hueGreen = ((max - green) * (MAX_HUE / 4) + (delta >> 1)) / delta;
        int hueBlue = ((max - blue) * (MAX_HUE / 4) + (delta >> 1)) / delta;
        if (red == max)
            this.hue = hueBlue - hueGreen;
        else if (green == max)
            this.hue = (MAX_HUE / 2) + hueRed - hueBlue;
        else
            this.hue = MAX_HUE + hueGreen - hueRed;

        // Wraps the hue back into 0..240. For red-dominant colours, hueBlue - hueGreen can be
        // negative.
        if (this.hue < 0)
            this.hue += TOLUMA_RED;
        if (this.hue > TOLUMA_RED)
            this.hue -= TOLUMA_RED;

    }

    public int Hue
    {
        get { return this.hue; }
    }

    public int Saturation
    {
        get { return this.saturation; }
    }

    public int Luminosity
    {
        get { return this.luminosity; }
    }

    //  adjusts the saturation value.
    public Color ToRGB(int luminosity)
    {
        return ColorFromHLS(Hue, Luminosity, luminosity);
    }  // adjust saturation.
    //  Converts a color from HLS (hue, lightness, saturation) values in the range (0 - 240),
    //     to a Color Value.
    public Color ColorFromHLS(int hue, int lum, int sat)
    {
        byte r, g, b;              //RGB values
        if (sat == 0)
        {
            // achromatic color (gray scale)
            byte nVal = (byte)((lum * 255) / TOLUMA_RED);
            b = g = r = nVal;
        }
        else
        {
            // Now, magic
            int magic1, magic2;
            // 120 is the luminosity midpoint. Below it, magic2 grows with luminosity times (1 +
            // saturation). Above it, magic2 moves toward full scale.
            if (lum <= 120)
                magic2 = (lum * (TOLUMA_RED + sat) + (TOLUMA_RED / 2)) / TOLUMA_RED;
            else
                magic2 = lum + sat - (lum * sat + (TOLUMA_RED / 2)) / TOLUMA_RED;

            magic1 = 2 * lum - magic2;

            // get RGB, change units from TOLUMA_RED to 0-255
            r = (byte)(((Level(magic1, magic2, hue + (TOLUMA_RED / 3)) * 255) + (TOLUMA_RED / 2)) / TOLUMA_RED);
            g = (byte)(((Level(magic1, magic2, hue) * 255) + (TOLUMA_RED / 2)) / TOLUMA_RED);
            b = (byte)(((Level(magic1, magic2, hue - (TOLUMA_RED / 3)) * 255) + (TOLUMA_RED / 2)) / TOLUMA_RED);
        }

        return Color.FromArgb((int)r, (int)g, (int)b);
    }

    /// <summary>
    /// Returns the colour with its saturation replaced by value. A value of 0 yields pure gray.
    /// </summary>
    public static Color GrayScale(Color color, int value)
    {
        HlsColor colorhls = new HlsColor(color);
        return colorhls.ToRGB(value);
    }
    /// <summary>
    /// Given a hls color hue and the 
    /// magic producted from lightness and saturation.  Returns
    /// the value of the red, green or blue component of the color.
    /// </summary>
    /// <param name="magic1"></param>
    /// <param name="magic2"></param>
    /// <param name="nHue"></param>
    /// <returns></returns>
    private int Level(int magic1, int magic2, int nHue)
    {
        if (nHue < 0)
            nHue += TOLUMA_RED;
        if (nHue > TOLUMA_RED)
            nHue -= TOLUMA_RED;
        if (nHue < (MAX_HUE / 4))
            return (magic1 + (((magic2 - magic1) * nHue + 20) / (MAX_HUE / 4)));
        else if (nHue < (TOLUMA_RED / 2))
            return magic2;
        else if (nHue < MAX_HUE)
            return (magic1 + (((magic2 - magic1) * (MAX_HUE - nHue) + 20) / (MAX_HUE / 4)));
        else
            return magic1;
    }

}
