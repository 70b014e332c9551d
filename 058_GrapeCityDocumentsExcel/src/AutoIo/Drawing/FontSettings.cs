/*
 * Collects the parts of a font description: family and style names, a FontSize, spacing,
 * decoration, emphasis, theme, a list of sizes and kerning. Every property is a plain stored
 * reference with no defaults, so anything never set reads back as null, and the Sizes list is kept
 * exactly as passed in.
 */
#nullable disable
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class FontSettings
{
    private string familyName;

    private string styleName;

    private FontSize size;

    /// <summary>
    /// Its Paragraphs and TabStops both reference PartFormats lists, so spacing reaches into the
    /// same format type that DataPoint uses.
    /// </summary>
    private SpacingInfo spacing;

    private DecorationMarker decoration;

    private EmphasisInfo emphasis;

    private OptionGroup theme;

    /// <summary>
    /// Nullable ints let individual entries be absent while the list itself still exists; a null
    /// entry and a null list are different states.
    /// </summary>
    private IReadOnlyList<int?> sizes;

    private KerningInfo kerning;

    public string FamilyName
    {
        get
        {
            return this.familyName;
        }
        set
        {
            this.familyName = value;
        }
    }

    public string StyleName
    {
        get
        {
            return this.styleName;
        }
        set
        {
            this.styleName = value;
        }
    }

    public FontSize Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    public SpacingInfo Spacing
    {
        get
        {
            return this.spacing;
        }
        set
        {
            this.spacing = value;
        }
    }

    public DecorationMarker Decoration
    {
        get
        {
            return decoration;
        }
        set
        {
            decoration = value;
        }
    }

    public EmphasisInfo Emphasis
    {
        get
        {
            return emphasis;
        }
        set
        {
            emphasis = value;
        }
    }

    public OptionGroup Theme
    {
        get
        {
            return theme;
        }
        set
        {
            theme = value;
        }
    }

    public IReadOnlyList<int?> Sizes
    {
        get
        {
            return sizes;
        }
        set
        {
            sizes = value;
        }
    }

    public KerningInfo Kerning
    {
        get
        {
            return kerning;
        }
        set
        {
            kerning = value;
        }
    }
}
