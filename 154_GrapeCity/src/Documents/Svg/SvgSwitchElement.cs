/*
 * Implements the SVG switch element: for hit testing, bounds and rendering it walks its children
 * in document order and processes only the first graphics child that NumberFormatter.CanBeRendered
 * accepts, ignoring the rest. Before arranging or rendering that child it sets the child's Parent
 * to the switch's own parent, so the child's layout sees the enclosing element directly.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
	class SvgSwitchElement : SvgGraphicsElement
    {
        static readonly Dictionary<string, System.Func<SvgAttribute>> _attributesMap;

        public const string SvgName = "switch";

        static SvgSwitchElement()
        {
            _attributesMap = CreateAttributes();
        }

        internal override void ReadAttributes(XmlReader reader, GcSvgDocument doc)
        {
            base.LoadCore(reader, doc, _attributesMap);
        }

        internal override void InitAttributes()
        {
            base.ClearCore(_attributesMap);
        }

        internal override SvgElement Clone()
        {
            return CopyTo(new SvgSwitchElement());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SvgSwitchElement"/> class.
        /// </summary>
        public SvgSwitchElement() : base(SvgElementType.Switch)
        {

        }

        /// <summary>
        /// Gets the element name.
        /// </summary>
        public override string ElementName
        {
            get { return SvgName; }
        }

        /// <summary>
        /// The switch adds no attributes of its own beyond those of a graphics element.
        /// </summary>
        internal static Dictionary<string, System.Func<SvgAttribute>> CreateAttributes()
        {
            var map = SvgGraphicsElement.CreateAttributes();
            return map;
        }

        /// <summary>
        /// No children, or none accepted, means nothing is hit tested; the break stops after the
        /// first accepted child.
        /// </summary>
        internal override void HitTestChild(SvgRenderContext context)
        {
            var children = GetChildren();
            var length = children == null ? 0 : children.Count;
            if (length > 0)
            {
                var elements = children.GetItems();
                for (int i = 0; i < length; i++)
                {
                    if (elements[i] is SvgGraphicsElement ele && NumberFormatter.CanBeRendered(context, ele))
                    {
                        ele.HitTest(context);
                        break;
                    }
                }
            }
        }

        internal override void ArrangeChild(SvgBoundingBoxCalculator calc)
        {
            var children = GetChildren();
            var length = children == null ? 0 : children.Count;
            if (length > 0)
            {
                var elements = children.GetItems();
                for (int i = 0; i < length; i++)
                {
                    if (elements[i] is SvgGraphicsElement ele && NumberFormatter.CanBeRendered(calc, ele))
                    {
                        // Reassigning Parent lets a nested svg chosen here see an enclosing use
                        // element as its parent when sizing its viewport; the child is arranged
                        // with setClipPath false.
                        ele.Parent = Parent;
                        ele.Arrange(calc, false);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same first-match selection as arranging, so the drawn child is the one whose bounds were
        /// computed.
        /// </summary>
        internal override void RenderChild(SvgRenderContext2 context)
        {
            var children = GetChildren();
            var length = children == null ? 0 : children.Count;
            if (length > 0)
            {
                var elements = children.GetItems();
                for (int i = 0; i < length; i++)
                {
                    if (elements[i] is SvgGraphicsElement ele && NumberFormatter.CanBeRendered(context, ele))
                    {
                        ele.Parent = Parent;
                        ele.Render(context);
                        break;
                    }
                }
            }
        }
    }
}
