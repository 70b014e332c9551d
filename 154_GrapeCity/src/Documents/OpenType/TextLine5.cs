/*
 * Represents one layout line as an ordered list of TextRun3 runs and exposes it as an ILayoutBox.
 * Its bounds are the union of the runs' outer bounds. Its quadrilateral comes from rotating those
 * bounds through the owning paragraph's page. Its text is the runs' text joined with no separator.
 * Copy takes part in the same map-driven graph copy as Paragraph2 and TextRun3.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using GrapeCity.Documents;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
    internal class TextLine5 : List<TextRun3>, ILayoutBox
    {
        /// <summary>
        /// Must be set before GetQuadrilateral is called, because that method reads Block.Source.
        /// </summary>
        public Paragraph2 Block;

        public TextLine5 Copy(LayoutAnalyzer.PropertyBag2 map)
        {
            TextLine5 @this;
            if (map.TryGetValueAs(this, out @this))
            {
                return @this;
            }

            // The copy is added to the map before Block is copied, because copying the paragraph
            // copies its Lines again and must find this copy.
            @this = new TextLine5();
            map.Add(this, @this);
            @this.Block = Block?.Copy(map);
            foreach (var ln in this)
            {
                @this.Add(ln.Copy(map));
            }

            return @this;
        }

        public TextRun3 First => this[0];

        public int FirstIndex => First.StartIndex;


        /// <summary>
        /// Smallest Data.Id over every token of every run. An empty line returns int.MaxValue.
        /// </summary>
        public int GetMinOffset()
        {
            var ret = int.MaxValue;
            foreach (var p in this)
            {
                foreach (var box in p)
                {
                    ret = Math.Min(ret, box.Data.Id);
                }
            }

            return ret;
        }

        public void ResolveCells()
        {
            foreach (var p in this)
            {
                foreach (var box in p)
                {
                    box.ClearRelations();
                }
            }
        }

        /// <summary>
        /// Requires at least one run, because First indexes this[0].
        /// </summary>
        public RectangleF GetBounds()
        {
            var ret = First.GetOuterBounds();
            var left = ret.Left;
            var top = ret.Top;
            var right = ret.Right;
            var bottom = ret.Bottom;

            for (var i = 1; i < Count; i++)
            {
                ret = this[i].GetOuterBounds();
                left = Math.Min(left, ret.Left);
                top = Math.Min(top, ret.Top);
                right = Math.Max(right, ret.Right);
                bottom = Math.Max(bottom, ret.Bottom);
            }

            return RectangleF.FromLTRB(left, top, right, bottom);
        }


        public Quadrilateral GetQuadrilateral()
        {
            return Block.Source.RotateBounds(GetBounds());
        }

        public string ToText()
        {
            if (Count <= 0)
                return string.Empty;

            var sb = new StringBuilder(First.GetText());
            for (var i = 1; i < Count; i++)
            {
                sb.Append(this[i].GetText());
            }

            return sb.ToString();
        }

        ILayoutBox ILayoutBox.Copy(LayoutAnalyzer.PropertyBag2 map)
        {
            return this.Copy(map);
        }
    }
}
