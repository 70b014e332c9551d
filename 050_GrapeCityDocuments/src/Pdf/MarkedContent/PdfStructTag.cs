using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.MarkedContent
{
    /// <summary>
    /// Represents the base class for classes that can be used as a tag for MC sequence.
    /// </summary>
    public abstract class TagBase
    {
        /// <summary>
        /// Supplies the name written first in the tag. Subclasses decide whether it may be null.
        /// </summary>
        private protected abstract PdfName GetTagName();

        private protected virtual void WriteProperties(ContentWriter cw)
        {
        }

        /// <summary>
        /// The name is always written. The dictionary follows only when HasProperties is true, so a
        /// tag without properties produces a bare name.
        /// </summary>
        internal void WriteTag(ContentWriter cw)
        {
            cw.WriteName(GetTagName());
            if (HasProperties)
            {
                cw.BeginDict();
                WriteProperties(cw);
                cw.EndDict();
            }
        }

        /// <summary>
        /// Gets whether this tag is supposed to have properties.
        /// </summary>
        public virtual bool HasProperties => false;
    }

    /// <summary>
    /// Represents the base class for classes that can be used as a tag for BDC sequence.
    /// </summary>
    public abstract class TagPropsBase : TagBase
    {
        /// <summary>
        /// Created only through the Properties getter or assigned by the internal setter. It stays
        /// null until one of those runs.
        /// </summary>
        private IPdfDict _dict;
        private protected string GetNameProperty(PdfName name, string defValue)
        {
            // Getters check HasProperties instead of going through Properties. This keeps a read
            // from creating an empty dictionary, and it returns the default when the dictionary is
            // missing or empty.
            if (!HasProperties)
                return defValue;
            return _dict.GetName(name, defValue);
        }

        private protected void SetNameProperty(PdfName name, string value)
        {
            // Setters go through Properties, which creates the dictionary on the first write.
            Properties.SetName(name, value);
        }

        private protected int? GetIntProperty(PdfName name, int? defValue)
        {
            if (!HasProperties)
                return defValue;
            return _dict.GetInt(name, defValue);
        }

        private protected void SetIntProperty(PdfName name, int? value)
        {
            Properties.SetInt(name, value);
        }

        private protected RectangleF? GetRectProperty(PdfName name, RectangleF? defValue)
        {
            if (!HasProperties)
                return defValue;
            return _dict.GetRect(name, defValue);
        }

        private protected void SetRectProperty(PdfName name, RectangleF? value)
        {
            Properties.SetRect(name, value);
        }

        /// <summary>
        /// Copies every entry, including ones not exposed through typed properties.
        /// </summary>
        private protected override void WriteProperties(ContentWriter cw)
        {
            // add all the props:
            cw.AddDictEntries(_dict);
        }

        /// <summary>
        /// Gets whether this tag is supposed to have properties.
        /// </summary>
        public override bool HasProperties => _dict?.Count() > 0;

        /// <summary>
        /// Gets the properties of this tag.
        /// </summary>
        public IPdfDict Properties
        {
            get
            {
                // Lazy creation means reading Properties alone makes _dict non-null. HasProperties
                // stays false until an entry is added.
                if (_dict == null)
                    _dict = new PdfDict();
                return _dict;
            }
            internal set => _dict = value;
        }
    }

    /// <summary>
    /// Represents a custom tag with an arbitrary name.
    /// </summary>
    public class TagCustom : TagPropsBase
    {
        private PdfName _tag;
        private protected override PdfName GetTagName() => _tag;

        /// <summary>
        /// Gets or sets the name of this tag.
        /// </summary>
        public string Name
        {
            get => _tag?.AsString();
            // A null name stays null instead of becoming a PdfName.
            set => _tag = value == null ? null : new PdfName(value);
        }
    }

    /// <summary>
    /// Represents a tag with a content type and a marked-content identifier (MCID).
    /// </summary>
    public class TagMcid : TagPropsBase
    {
        private PdfName _contentType;

        /// <summary>
        /// Creates a <see cref="TagMcid"/> with the default content type.
        /// </summary>
        public TagMcid()
        {
        }

        /// <summary>
        /// Creates a <see cref="TagMcid"/> with the given content type.
        /// </summary>
        /// <param name="contentType">Content type of the object.</param>
        /// <param name="mcid">Sequence number of the object.</param>
        public TagMcid(string contentType, int mcid) 
            : this(contentType == null ? null : new PdfName(contentType), mcid) 
        {
        }

        /// <summary>
        /// Creates a <see cref="TagMcid"/> with the given content type.
        /// </summary>
        /// <param name="contentType">Content type of the object.</param>
        /// <param name="mcid">Sequence number of the object.</param>
        public TagMcid(PdfName contentType, int mcid)
        {
            _contentType = contentType;
            // The MCID lives in the properties dictionary, not in a field. Setting it is what
            // gives this tag properties, so the parameterless constructor yields a tag with no
            // MCID and no dictionary.
            MCID = mcid;
        }

        /// <summary>
        /// The content type is used as the tag name, so ContentType decides the written name.
        /// </summary>
        private protected override PdfName GetTagName() => _contentType;

        /// <summary>
        /// Gets or sets the content type.
        /// </summary>
        public string ContentType
        {
            get => _contentType?.AsString();
            set => _contentType = value == null ? null : new PdfName(value);
        }

        /// <summary>
        /// Gets or sets the MCID - an integer specifying the marked-content
        /// identifier (MCID) for the marked-content element(s) giving rise to the object(s).
        /// </summary>
        public int? MCID
        {
            // Null when no MCID has been stored.
            get => GetIntProperty(PdfName.Std.MCID, null);
            set => SetIntProperty(PdfName.Std.MCID, value);
        }
    }

    /// <summary>
    /// Represents the 'Artifact' tag.<br/>
    /// This standard tag denotes artifacts.
    /// </summary>
    public class TagArtifact : TagPropsBase
    {
        /// <summary>
        /// Standard values of the Subtype property.
        /// </summary>
        public static class Subtypes
        {
            /// <summary>
            /// Header
            /// </summary>
            public const string Header = "Header";
            /// <summary>
            /// Footer
            /// </summary>
            public const string Footer = "Footer";
            /// <summary>
            /// Watermark
            /// </summary>
            public const string Watermark = "Watermark";
        }

        /// <summary>
        /// Standard values of the Type property.
        /// </summary>
        public static class Types
        {
            /// <summary>
            /// Pagination
            /// </summary>
            public const string TypePagination = "Pagination";
            /// <summary>
            /// Layout
            /// </summary>
            public const string TypeLayout = "Layout";
            /// <summary>
            /// Page (of a multi-page document)
            /// </summary>
            public const string TypePage = "Page";

            /// <summary>
            /// Background
            /// </summary>
            public const string TypeBackground = "Background";
        }

        /// <summary>
        /// The tag name is fixed. Only the properties vary.
        /// </summary>
        private protected override PdfName GetTagName() => PdfName.Std.Artifact;

        /// <summary>
        /// Gets or sets the type of the artifact - OPTIONAL. <br/>
        /// Commonly used artifact subtypes are given in TagArtifact.Subtypes and TagArtifact.Types.
        /// If the artifact is not present in this property only the presence of 
        /// the artifact may be inferred. Other specific layout properties shall 
        /// be used to infer where the artifact is rendered.
        /// </summary>
        public string Type
        {
            // An absent Type reads as an empty string, not null.
            get => GetNameProperty(PdfName.Std.Type, string.Empty);
            set => SetNameProperty(PdfName.Std.Type, value);
        }

        /// <summary>
        /// Gets or sets the instance of the artifact subtype - OPTIONAL. <br/>
        /// Commonly used artifact subtypes are given in TagArtifact.Subtypes and TagArtifact.Types.
        /// Artifacts may be tagged with an artifact subtype for more specific information about the artifact.
        /// </summary> 
        public string Subtype
        {
            // An absent Subtype also reads as an empty string.
            get => GetNameProperty(PdfName.Std.Subtype, string.Empty);
            set => SetNameProperty(PdfName.Std.Subtype, value);
        }

        /// <summary>
        /// Gets or sets a rectangle specifying the extent of the artifact - OPTIONAL.
        /// </summary>
        public RectangleF? BBox
        {
            // Null when no bounding box has been stored.
            get => GetRectProperty(PdfName.Std.BBox, null);
            set => SetRectProperty(PdfName.Std.BBox, value);
        }
    }
}
