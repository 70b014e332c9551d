using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the size and iframe HTML snippet for the video.
    /// </summary>
    public class WebVideoProperties : FormattingBag
    {
        internal WebVideoProperties(IFormattingSource2 dm, string baseKey) : base(dm, baseKey)
        {
        }

        /// <summary>
        /// Returns the embedded iframe's HTML.
        /// </summary>
        public string EmbeddedHtml
        {
            get
            {
                // null is passed as the value to return when no HTML has been set.
                return GetPropertyFormatting<string>(null);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets the height of the video.
        /// </summary>
        public int Height
        {
            get
            {
                return GetPropertyFormatting<int>(0);
            }
            set
            {
                // Zero is allowed, and SetUrl treats it as "not specified".
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Height"));
                }
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the video.
        /// </summary>
        public int Width
        {
            get
            {
                return GetPropertyFormatting<int>(0);
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Width"));
                }
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Resets the formatting of the <see cref="Height"/>, <see cref="Width"/> and
        /// <see cref="EmbeddedHtml"/> properties.
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }

        /// <summary>
        /// Sets the <see cref="EmbeddedHtml"/> to an iframe with the specified URL and empty title.
        /// Also sets the <see cref="Width"/> and the <see cref="Height"/> if not yet specified.
        /// </summary>
        /// <param name="url">The URL to display in the embedded frame.</param>
        public void SetUrl(string url)
        {
            // An empty title still produces a title attribute, title="".
            SetUrl(url, "");
        }

        /// <summary>
        /// Sets the <see cref="EmbeddedHtml"/> to an iframe with the specified URL and title.
        /// Also sets the <see cref="Width"/> and the <see cref="Height"/> if not yet specified.
        /// </summary>
        /// <param name="url">The URL to display in the embedded frame.</param>
        /// <param name="title">The name of the frame contents.</param>
        public void SetUrl(string url, string title)
        {
            // The current values are passed on. If neither size is set, both are 0, so SetUrl
            // leaves them unset and writes width="0" height="0" into the iframe.
            SetUrl(url, title, Width, Height);
        }

        /// <summary>
        /// Sets the <see cref="EmbeddedHtml"/> to an iframe with the specified URL, width and height.
        /// </summary>
        /// <param name="url">The URL to display in the embedded frame.</param>
        /// <param name="title">The name of the frame contents.</param>
        /// <param name="width">The width of the video.</param>
        /// <param name="height">The height of the video.</param>
        public void SetUrl(string url, string title, int width, int height)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));
            if (title == null) throw new ArgumentNullException(nameof(title));

            // This reduces to HasDirectWidth || width != 0. A stored width is always overwritten,
            // even with 0. An unset width is set only when the argument is non-zero.
            if (HasDirectWidth || (!HasDirectWidth && width != 0))
            {
                // A negative width throws here, before any other state changes.
                Width = width;
            }
            if (HasDirectHeight || (!HasDirectHeight && height != 0))
            {
                // A negative height throws only after Width may already have been changed.
                Height = height;
            }

            // The arguments are written as given. For example, ("u", "t", 640, 360) gives <iframe
            // width="640" height="360" src="u" title="t" ></iframe>.
            string embeddedHtml = $"<iframe width=\"{width}\" height=\"{height}\" src=\"{url}\" title=\"{title}\" ></iframe>";
            EmbeddedHtml = embeddedHtml;

            ShapeBase? shape = null;

            // Store can be the shape itself or a shape format that points to one. With any other
            // store, no hyperlink is set.
            if (Store is ShapeBase)
            {
                shape = (ShapeBase)Store;
            }
            else if (Store is ShapeFormatBase)
            {
                ShapeFormatBase wp = (ShapeFormatBase)Store;
                if (wp.Shape is ShapeBase)
                {
                    shape = wp.Shape as ShapeBase;
                }
            }
            if (shape != null)
            {
                // RelativeOrAbsolute accepts relative URLs. A malformed URL throws here, after the
                // HTML and sizes are already stored.
                shape.HyperlinkOnClick.Address = new Uri(url, UriKind.RelativeOrAbsolute);
            }
        }

        internal bool HasDirectHeight => HasDirectPropertyFormatting();
        internal bool HasDirectWidth => HasDirectPropertyFormatting();
        internal bool HasDirectEmbeddedHtml => HasDirectPropertyFormatting();

        /// <summary>
        /// Only directly set values are compared. Both objects must have the same set of direct
        /// properties, and inherited values are ignored.
        /// </summary>
        protected bool Equals(WebVideoProperties other)
        {
            if (HasDirectHeight != other.HasDirectHeight)
            {
                return false;
            }
            if (HasDirectHeight)
            {
                if (!Height.Equals(other.Height))
                {
                    return false;
                }
            }
            if (HasDirectWidth != other.HasDirectWidth)
            {
                return false;
            }
            if (HasDirectWidth)
            {
                if (!Width.Equals(other.Width))
                {
                    return false;
                }
            }
            if (HasDirectEmbeddedHtml != other.HasDirectEmbeddedHtml)
            {
                return false;
            }
            if (HasDirectEmbeddedHtml)
            {
                if (!EmbeddedHtml.Equals(other.EmbeddedHtml))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type must match, so an instance of a subclass never equals a base
            // instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((WebVideoProperties)obj);
        }

        /// <summary>
        /// Uses the same direct-only properties as Equals, so equal objects hash alike. The result
        /// is 0 when nothing is set directly.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (HasDirectHeight)
            {
                hashCode = HashHelper.Combine(Height, hashCode);
            }
            if (HasDirectWidth)
            {
                hashCode = HashHelper.Combine(Width, hashCode);
            }
            if (HasDirectEmbeddedHtml)
            {
                hashCode = HashHelper.Combine(EmbeddedHtml, hashCode);
            }
            return hashCode;
        }
    }
}
