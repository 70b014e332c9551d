using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Ns.Common
{
    /// <summary>The icons that buttons and icon controls show.</summary>
    public enum IconKey
    {
        None, none, ADD, ARROW_BLUE_LEFT, ArrowLeft, ArrowRight, DoubleArrowLeft, Close, Help, Key, Office, Refresh, Search, SearchWhite, Switch,
    }

    /// <summary>
    /// Icon images by key, read once from PNG files named after the key (Search.png ...) in an
    /// "Icons" folder beside the program; a key with no file has no image (null).
    /// </summary>
    public sealed class IconManager
    {
        private readonly Dictionary<IconKey, Image> icons = new Dictionary<IconKey, Image>();

        public static IconManager Instance { get; } = new IconManager();

        public Image GetIcon(IconKey key)
        {
            if (!icons.TryGetValue(key, out Image image))
            {
                string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? ".";
                string file = Path.Combine(folder, "Icons", key + ".png");
                icons[key] = image = File.Exists(file) ? Image.FromFile(file) : null;
            }
            return image;
        }
    }
}
