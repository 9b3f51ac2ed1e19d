/*
 * Colour helpers: pick black or white text for a background by weighted brightness, and mix two
 * colours linearly.
 */
using System.Drawing;

namespace SuperCell
{
    public static class ColorExtensions
    {
        public static Color ContrastColor(this Color color)
        {
            // Weighted brightness. Yellow (255,255,0) gives 586.5, so black. Red gives 255 and
            // black 0, so white.
            double value = color.B * 0.8 + color.R * 1.0 + color.G * 1.3;
            if (value > 500)
                return Color.Black;
            return Color.White;
        }

        /// <summary>
        /// amount 1 gives color and 0 gives backColor; half white over black gives 127, since the
        /// byte cast truncates 127.5. Alpha is dropped, so the result is opaque.
        /// </summary>
        public static Color Blend(this Color color, Color backColor, double amount)
        {
            byte r = (byte)((color.R * amount) + backColor.R * (1 - amount));
            byte g = (byte)((color.G * amount) + backColor.G * (1 - amount));
            byte b = (byte)((color.B * amount) + backColor.B * (1 - amount));
            return Color.FromArgb(r, g, b);
        }
    }
}
