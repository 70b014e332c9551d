/*
 * Extends LineFormatBase with head and tail line ends, a custom dash list, and a color collection
 * stored under the ExtensionList key. It also supplies the defaults for width, join type, miter
 * limit and fill. The two line ends are created on first access under HeadEnd and TailEnd keys
 * beneath the root key and stay cached until Clear drops them. Equality adds the ends and the dash
 * scheme to the base comparison.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the line formatting of a line or a shape.
    /// </summary>
    public class LineFormat : LineFormatBase
    {
        private LineEnd headEnd;
        private LineEnd tailEnd;
        private DashStopList customDashScheme;
        internal LineFormat(IFormattingSource2 drawingAttributesCache, string rootKey, bool shouldSupportNullValue = false, bool createPropertyWriters = true) : base(drawingAttributesCache, rootKey, shouldSupportNullValue, createPropertyWriters, true)
        {
        }
        internal LineFormat(IFormattingSource2 sourceDrawingAttributesCache, string rootKey, LineFormat source) : base(sourceDrawingAttributesCache, rootKey, source)
        {
            // Only the line ends the source had already created are copied; untouched ends stay
            // null and are built lazily later.
            if (source.headEnd != null)
            {
                headEnd = new LineEnd(sourceDrawingAttributesCache, ConcateKeys(RootKey, "HeadEnd"), source.headEnd);
            }
            if (source.tailEnd != null)
            {
                tailEnd = new LineEnd(sourceDrawingAttributesCache, ConcateKeys(RootKey, "TailEnd"), source.tailEnd);
            }
        }

        /// <summary>
        /// Gets the line end appearance for the head of a line.
        /// </summary>
        public LineEnd HeadEnd => headEnd ?? (headEnd = new LineEnd(Store, ConcateKeys(RootKey, "HeadEnd")));

        /// <summary>
        /// Gets the line end appearance for the tail of a line.
        /// </summary>
        public LineEnd TailEnd => tailEnd ?? (tailEnd = new LineEnd(Store, ConcateKeys(RootKey, "TailEnd")));

        /// <summary>
        /// Gets the dash stops that define a custom dash scheme.
        /// </summary>
        public DashStopList CustomDashScheme => customDashScheme ?? (customDashScheme = new DashStopList(Store, RootKey));

        /// <summary>
        /// Checks for a direct LineEnd entry under the HeadEnd key.
        /// </summary>
        internal bool HasDirectHeadEnd => HasDirectFormatting(ConcateKeys(RootKey, "HeadEnd"), "LineEnd");

        /// <summary>
        /// Makes the same LineEnd check as HasDirectHeadEnd, but under the TailEnd key.
        /// </summary>
        internal bool MiterJoinLimit => HasDirectFormatting(ConcateKeys(RootKey, "TailEnd"), "LineEnd");

        internal AdjustValueCollection Color
        {
            // Returns null when nothing is stored under ExtensionList.
            get => GetPropertyFormatting((AdjustValueCollection)null, "ExtensionList");
            set => SetPropertyFormatting(value, "ExtensionList");
        }

        private protected override void Clear()
        {
            // Dropping the cached wrappers makes the next access build fresh ones against the
            // store after the base clear.
            headEnd = null;
            tailEnd = null;
            customDashScheme = null;
            base.Clear();
        }

        private protected override FillFormat CreateDefaultFill()
        {
            // The default fill is solid, in theme color Accent1.
            return CreateFill(FillType.Solid, ThemeColor2.Accent1);
        }

        /// <summary>
        /// Empty override, so no dash type is rejected here.
        /// </summary>
        private protected override void ValidateDashType(LineDashType dashType)
        {
        }

        private protected override float DefaultWidth => 1f;

        private protected override LineJoinType DefaultJoinType => LineJoinType.Miter;

        /// <summary>
        /// Together with the two lines above, supplies width 1, miter joins and a miter limit of
        /// 800 to the base.
        /// </summary>
        private protected override float DefaultMiterJoinLimit => 800f;

        /// <inheritdoc/>
        public override bool Equals(object fmt)
        {
            if (!(fmt is LineFormat lineFormat))
            {
                return false;
            }

            if (!base.Equals((object)lineFormat))
            {
                return false;
            }

            // Reading HeadEnd, TailEnd and CustomDashScheme creates their wrappers on both objects
            // if they were not built yet.
            if (!((object)HeadEnd).Equals((object)lineFormat.HeadEnd))
            {
                return false;
            }

            if (!((object)TailEnd).Equals((object)lineFormat.TailEnd))
            {
                return false;
            }

            if (!((object)CustomDashScheme).Equals((object)lineFormat.CustomDashScheme))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Leaves out CustomDashScheme; equal objects still hash alike because every part used
            // here is also compared in Equals.
            return HashHelper.Combine(base.GetHashCode(), HeadEnd, TailEnd);
        }
    }
}
