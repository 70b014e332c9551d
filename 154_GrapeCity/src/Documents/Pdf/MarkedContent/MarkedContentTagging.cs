/*
 * Models the tag, plus an optional property dictionary, that opens a marked-content sequence in a
 * PDF content stream, and writes both through a ContentWriter. WriteTag writes the name from
 * GetTagName, then writes WriteProperties between BeginDict and EndDict only when HasProperties is
 * true. TagPropsBase keeps its properties in a dictionary that is created on first use. Its
 * getters return the caller's default while that dictionary is missing or empty, and its setters
 * go through Properties, so the first set creates the dictionary. TagCustom and TagMcid take their
 * name from a settable string, while TagArtifact always returns the Artifact name.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;

#nullable enable

namespace GrapeCity.Documents.Pdf.MarkedContent;

public abstract class TagBase
{
    private protected abstract PdfName? GetTagName();

    private protected virtual void WriteProperties(ContentWriter writer)
    {
    }

    internal void WriteTag(ContentWriter writer)
    {
        writer.WriteName(GetTagName());
        // The base HasProperties returns false, so a plain tag writes only its name and no
        // dictionary.
        if (HasProperties)
        {
            writer.BeginDict();
            WriteProperties(writer);
            writer.EndDict();
        }
    }

    public virtual bool HasProperties
    {
        get { return false; }
    }
}

internal abstract class TagPropsBase : TagBase
{
    /// <summary>
    /// Stays null until the Properties getter creates it or the internal setter assigns it, so
    /// every read checks HasProperties first.
    /// </summary>
    private IPdfDict? props;

    private protected string? GetNameProperty(PdfName name, string? defValue)
    {
        // HasProperties is false both for a null and for an empty dictionary, so either case
        // returns defValue without a lookup, and props is known to be non-null on the next line.
        if (!HasProperties)
            return defValue;
        return props.GetName(name, defValue);
    }

    private protected void SetNameProperty(PdfName name, string? name_value)
    {
        // Goes through Properties rather than props so that the first set creates the dictionary.
        Properties.SetName(name, name_value);
    }

    private protected int? GetIntProperty(PdfName name, int? defValue)
    {
        if (!HasProperties)
            return defValue;
        return props.GetInt(name, defValue);
    }

    private protected void SetIntProperty(PdfName name, int? value)
    {
        Properties.SetInt(name, value);
    }

    private protected RectangleF? GetRectProperty(PdfName name, RectangleF? defValue)
    {
        if (!HasProperties)
            return defValue;
        return props.GetRect(name, defValue);
    }

    private protected void SetRectProperty(PdfName name, RectangleF? value)
    {
        Properties.SetRect(name, value);
    }

    private protected override void WriteProperties(ContentWriter writer)
    {
        // An empty skip list means every entry in props is written. WriteTag reaches this only
        // when HasProperties is true, so props is not null here.
        writer.AddDictEntries(props, propsToSkip: Array.Empty<PdfName>());
    }

    public override bool HasProperties
    {
        // An allocated but empty dictionary still counts as having no properties, so reading
        // Properties alone does not change what WriteTag emits.
        get { return props != null && props.Count() > 0; }
    }

    public IPdfDict Properties
    {
        // Creates an empty PdfDict on first access. If the internal setter later assigns null, the
        // next read creates a fresh empty one.
        get
        {
            if (props == null)
                props = new PdfDict();
            return props;
        }
        internal set
        {
            props = value;
        }
    }
}

internal class TagCustom : TagPropsBase
{
    private PdfName? tag;

    private protected override PdfName? GetTagName()
    {
        return tag;
    }

    public string? Name
    {
        get
        {
            return tag?.AsString();
        }
        set
        {
            // Assigning null clears the tag name.
            tag = value is not null ? new PdfName(value) : null;
        }
    }
}

internal class TagMcid : TagPropsBase
{
    private PdfName? tag;

    public TagMcid()
    {
    }

    /// <summary>
    /// A null content type stays null instead of becoming a PdfName, and the call then goes to the
    /// PdfName overload.
    /// </summary>
    public TagMcid(string? contentType, int mcid)
        : this(contentType is not null ? new PdfName(contentType) : null, mcid)
    {
    }

    public TagMcid(PdfName? contentType, int mcid)
    {
        tag = contentType;
        // MCID has no field of its own: it is stored as an entry in the property dictionary, so it
        // is written out with the tag's other properties.
        this.MCID = mcid;
    }

    private protected override PdfName? GetTagName()
    {
        return tag;
    }

    public string? ContentType
    {
        get
        {
            return tag?.AsString();
        }

        set
        {
            tag = value is not null ? new PdfName(value) : null;
        }
    }

    public int? MCID
    {
        get
        {
            // Yields null when there is no property dictionary or it is empty.
            return GetIntProperty(PdfName.Std.MCID, null);
        }
        set
        {
            SetIntProperty(PdfName.Std.MCID, value);
        }
    }
}

internal class TagArtifact : TagPropsBase
{
    private protected override PdfName GetTagName()
    {
        return PdfName.Std.Artifact;
    }

    public string? Type
    {
        get
        {
            // Defaults to an empty string rather than null when no properties are set, unlike MCID
            // and BBox.
            return GetNameProperty(PdfName.Std.Type, "");
        }
        set
        {
            SetNameProperty(PdfName.Std.Type, value);
        }
    }

    public string? Subtype
    {
        get
        {
            return GetNameProperty(PdfName.Std.Subtype, "");
        }
        set
        {
            SetNameProperty(PdfName.Std.Subtype, value);
        }
    }

    public RectangleF? BBox
    {
        get
        {
            return GetRectProperty(PdfName.Std.BBox, null);
        }
        set
        {
            SetRectProperty(PdfName.Std.BBox, value);
        }
    }

#nullable disable
    /// <summary>
    /// Standard names to assign to Subtype.
    /// </summary>
    public static class Subtypes
    {
        public const String Header = "Header";
        public const String Footer = "Footer";
        public const String Watermark = "Watermark";
    }

    /// <summary>
    /// Standard names to assign to Type.
    /// </summary>
    public static class Types
    {
        public const String TypePagination = "Pagination";
        public const String TypeLayout = "Layout";
        public const String TypePage = "Page";
        public const String TypeBackground = "Background";
    }
}
