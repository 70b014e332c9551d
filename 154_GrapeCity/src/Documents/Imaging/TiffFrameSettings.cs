/*
 * Holds settings for one image frame: eight metadata strings, optional white point and primary
 * chromaticity arrays, tile size, compression, orientation, per-channel bit depths and three
 * flags. The setters normalize values as they store them. The arrays must be null or have exactly
 * 2 and 6 elements, tile sizes round up to multiples of 16 with a cap of 16640, and bit depths
 * clamp to 1–16. The copy constructor builds an independent instance with its own array copies,
 * and the static Default instance carries the initial values.
 */
using System;

namespace GrapeCity.Documents.Imaging;

public class TiffFrameSettings
{
    private string artist;

    private string copyright;

    private string dateTime;

    private string hostComputer;

    private string imageDescription;

    private string make;

    private string model;

    private string software;

    private float[] whitePoint;

    private float[] primaryChromaticities;

    private int tileWidth;

    private int tileHeight;

    private TiffCompression compression;

    private TiffOrientation orientation;

    /// <summary>
    /// Every channel depth starts at 8, and the setters keep it within 1 to 16, so a byte always
    /// holds it.
    /// </summary>
    private byte bitsPerRedChannel = 8;

    private byte bitsPerGreenChannel = 8;

    private byte bitsPerBlueChannel = 8;

    private byte bitsPerAlphaChannel = 8;

    private byte bitsPerGrayscale = 8;

    private bool differencing;

    private bool lowerBitsFirst;

    private bool planar;

    /// <summary>
    /// Shared instance from the parameterless constructor, so it carries the field initializers:
    /// strings and arrays null, tile sizes 0, bit depths 8, flags false, and compression and
    /// orientation at their enums' zero value.
    /// </summary>
    internal static readonly TiffFrameSettings Default = new TiffFrameSettings();

    public string Artist
    {
        get
        {
            return artist;
        }
        set
        {
            artist = value;
        }
    }

    public string Copyright
    {
        get
        {
            return copyright;
        }
        set
        {
            copyright = value;
        }
    }

    public string DateTime
    {
        get
        {
            return dateTime;
        }
        set
        {
            dateTime = value;
        }
    }

    public string HostComputer
    {
        get
        {
            return hostComputer;
        }
        set
        {
            hostComputer = value;
        }
    }

    public string ImageDescription
    {
        get
        {
            return imageDescription;
        }
        set
        {
            imageDescription = value;
        }
    }

    public string Make
    {
        get
        {
            return make;
        }
        set
        {
            make = value;
        }
    }

    public string Model
    {
        get
        {
            return model;
        }
        set
        {
            model = value;
        }
    }

    public string Software
    {
        get
        {
            return software;
        }
        set
        {
            software = value;
        }
    }

    /// <summary>
    /// Null clears the value. A non-null array must have exactly two elements, or ArgumentException
    /// is thrown and the old value stays. The reference is stored as given, so later edits to the
    /// caller's array show through this property.
    /// </summary>
    public float[]? WhitePoint
    {
        get
        {
            return whitePoint;
        }
        set
        {
            if (value != null && value.Length != 2)
            {
                throw new ArgumentException(string.Format(GrapeCity.Documents.Imaging.Localization.Strings.ArraySizeIsIncorrect, "WhitePoint", 2));
            }
            whitePoint = value;
        }
    }

    /// <summary>
    /// Same rules as WhitePoint but with six elements; a five-element array, for example, throws
    /// and leaves the stored value unchanged.
    /// </summary>
    public float[]? PrimaryChromaticities
    {
        get
        {
            return primaryChromaticities;
        }
        set
        {
            if (value != null && value.Length != 6)
            {
                throw new ArgumentException(string.Format(GrapeCity.Documents.Imaging.Localization.Strings.ArraySizeIsIncorrect, "PrimaryChromaticities", 6));
            }
            primaryChromaticities = value;
        }
    }

    public int TileWidth
    {
        get
        {
            return tileWidth;
        }
        set
        {
            // Adding 15 and clearing the low four bits rounds up to a multiple of 16, and the
            // result is then capped at 16640. For example, 100 becomes 115 & 0xFFF0 = 112, 16
            // stays 16, and 0 stays 0.
            tileWidth = Math.Max(0, Math.Min(16640, (value + 15) & 0xFFF0));
        }
    }

    public int TileHeight
    {
        get
        {
            return tileHeight;
        }
        set
        {
            // Rounded and capped exactly as TileWidth, so 20 becomes 35 & 0xFFF0 = 32.
            tileHeight = Math.Max(0, Math.Min(16640, (value + 15) & 0xFFF0));
        }
    }

    public TiffCompression Compression
    {
        get
        {
            return compression;
        }
        set
        {
            compression = value;
        }
    }

    public TiffOrientation Orientation
    {
        get
        {
            return orientation;
        }
        set
        {
            orientation = value;
        }
    }

    public int BitsPerRedChannel
    {
        get
        {
            return bitsPerRedChannel;
        }
        set
        {
            // Clamped into 1..16 before the narrowing cast, so 0 or a negative value stores 1 and
            // 24 stores 16, and the byte cast loses no bits.
            bitsPerRedChannel = (byte)Math.Max(1, Math.Min(value, 16));
        }
    }

    public int BitsPerGreenChannel
    {
        get
        {
            return bitsPerGreenChannel;
        }
        set
        {
            bitsPerGreenChannel = (byte)Math.Max(1, Math.Min(value, 16));
        }
    }

    public int BitsPerBlueChannel
    {
        get
        {
            return bitsPerBlueChannel;
        }
        set
        {
            bitsPerBlueChannel = (byte)Math.Max(1, Math.Min(value, 16));
        }
    }

    public int BitsPerAlphaChannel
    {
        get
        {
            return bitsPerAlphaChannel;
        }
        set
        {
            bitsPerAlphaChannel = (byte)Math.Max(1, Math.Min(value, 16));
        }
    }

    public int BitsPerGrayscale
    {
        get
        {
            return bitsPerGrayscale;
        }
        set
        {
            // Same 1..16 clamp as the colour channels.
            bitsPerGrayscale = (byte)Math.Max(1, Math.Min(value, 16));
        }
    }

    public bool Differencing
    {
        get
        {
            return differencing;
        }
        set
        {
            differencing = value;
        }
    }

    public bool LowerBitsFirst
    {
        get
        {
            return lowerBitsFirst;
        }
        set
        {
            lowerBitsFirst = value;
        }
    }

    public bool Planar
    {
        get
        {
            return planar;
        }
        set
        {
            planar = value;
        }
    }

    public TiffFrameSettings()
    {
    }

    /// <summary>
    /// Builds an independent copy. Both float arrays are duplicated element by element when
    /// present, so editing one instance's arrays leaves the other alone. Everything else is
    /// assigned straight to the fields, bypassing the setters, whose rules the source's values
    /// already meet. A null baseSettings throws NullReferenceException on the first field read.
    /// </summary>
    public TiffFrameSettings(TiffFrameSettings baseSettings)
    {
        artist = baseSettings.artist;
        copyright = baseSettings.copyright;
        dateTime = baseSettings.dateTime;
        hostComputer = baseSettings.hostComputer;
        imageDescription = baseSettings.imageDescription;
        make = baseSettings.make;
        model = baseSettings.model;
        software = baseSettings.software;
        if (baseSettings.whitePoint != null)
        {
            // Indexes exactly 0 and 1, relying on the WhitePoint setter's rule that a stored array
            // has two elements.
            whitePoint = new float[2]
            {
                    baseSettings.whitePoint[0],
                    baseSettings.whitePoint[1]
            };
        }
        if (baseSettings.primaryChromaticities != null)
        {
            // Six elements are copied, matching the length the PrimaryChromaticities setter
            // enforces.
            primaryChromaticities = new float[6]
            {
                    baseSettings.primaryChromaticities[0],
                    baseSettings.primaryChromaticities[1],
                    baseSettings.primaryChromaticities[2],
                    baseSettings.primaryChromaticities[3],
                    baseSettings.primaryChromaticities[4],
                    baseSettings.primaryChromaticities[5]
            };
        }
        tileWidth = baseSettings.tileWidth;
        tileHeight = baseSettings.tileHeight;
        compression = baseSettings.compression;
        orientation = baseSettings.orientation;
        bitsPerRedChannel = baseSettings.bitsPerRedChannel;
        bitsPerGreenChannel = baseSettings.bitsPerGreenChannel;
        bitsPerBlueChannel = baseSettings.bitsPerBlueChannel;
        bitsPerAlphaChannel = baseSettings.bitsPerAlphaChannel;
        bitsPerGrayscale = baseSettings.bitsPerGrayscale;
        differencing = baseSettings.differencing;
        lowerBitsFirst = baseSettings.lowerBitsFirst;
        planar = baseSettings.planar;
    }
}
