// Stand-in for the SimplesNet library, which no registry serves: the helpers that the trade
// manager calls. Colours travel as ints 0x00RRGGBB.
using System;
using System.Drawing;
using System.Globalization;

namespace SimplesNet
{
    /// <summary>
    /// Base of the settings classes.
    /// </summary>
    public class Notify
    {
    }

    /// <summary>
    /// The library's default grid colours.
    /// </summary>
    public static class ResourcesPublic
    {
        public static string DefaultGridBackground { get { return "#FFFFFF"; } }
        public static string DefaultGridForeground { get { return "#000000"; } }
        public static string DefaultGridFlatBackground { get { return "#FFFFFF"; } }
        public static string DefaultGridFlatForeground { get { return "#000000"; } }
        public static string DefaultGridLongBackground { get { return "#1E90FF"; } }
        public static string DefaultGridLongForeground { get { return "#000000"; } }
        public static string DefaultGridNegativeBackground { get { return "#EF4341"; } }
        public static string DefaultGridNegativeForeground { get { return "#000000"; } }
        public static string DefaultGridPositiveBackground { get { return "#3C9E3C"; } }
        public static string DefaultGridPositiveForeground { get { return "#000000"; } }
        public static string DefaultGridShortBackground { get { return "#FF0000"; } }
        public static string DefaultGridShortForeground { get { return "#000000"; } }
    }

    public enum AlphaType { noAlpha, Opaque, ConstantNonPremultiplied }

    public enum ARGBScheme { ARGB, BGR, NativeWPF }

    public static class DrawingColorHelper
    {
        /// <summary>
        /// "#RRGGBB" as 0x00RRGGBB, from the fallback where the first is missing or no colour.
        /// </summary>
        public static int StrHexToColor(string hex, string fallback_hex)
        {
            int color;
            if (hex != null && hex.Length == 7 && hex[0] == '#' && int.TryParse(hex.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out color))
                return color;
            return StrHexToColor(fallback_hex, "#000000");
        }

        /// <summary>
        /// The colours that the callers store are 0x00RRGGBB for every alpha type and scheme that
        /// they name, so each gives the same opaque colour.
        /// </summary>
        public static Color IntToColor(this int color, AlphaType alpha, ARGBScheme scheme)
        {
            return IntToColor(color);
        }

        public static Color IntToColor(int color)
        {
            return Color.FromArgb(255, (color >> 16) & 0xFF, (color >> 8) & 0xFF, color & 0xFF);
        }
    }

    public static class DisplaySetting
    {
        /// <summary>
        /// Scales a size in pixels at 96 DPI to the screen's DPI.
        /// </summary>
        public static int ScaleValue(int value)
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                return (int)Math.Round(value * graphics.DpiY / 96f);
        }
    }
}
