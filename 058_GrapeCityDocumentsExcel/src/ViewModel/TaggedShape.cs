/*
 * Models a form field that carries a ScopeFilter outline, a hidden flag and a list of string tags,
 * on top of the shared form-field members. Clone copies the listed base members and its own
 * values, and fills the clone's own tag list. Offset and Scale change only Location and the
 * optional Anchor.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class TaggedShape : FormFieldModel
    {
        public ScopeFilter Outline { get; set; }
        public bool IsHidden { get; set; }
        /// <summary>
        /// Tags has no setter, so Clone and other callers add to the list created here instead of
        /// replacing it.
        /// </summary>
        public List<string> Tags { get; } = new List<string>();

        public override DrawingElement Clone()
        {
            var clone = new TaggedShape();
            clone.Id = Id;
            clone.Name = Name;
            clone.Location = Location;
            clone.Anchor = Anchor;
            clone.ZIndex = ZIndex;
            clone.Rotation = Rotation;
            clone.FlipVertical = FlipVertical;
            clone.FlipHorizontal = FlipHorizontal;
            clone.PositioningMode = PositioningMode;
            clone.ParentCell = ParentCell;
            clone.Z = Z;
            clone.AnchorEnd = AnchorEnd;
            clone.ShapeType = ShapeType;
            clone.OriginalName = OriginalName;
            clone.Alt = Alt;
            clone.TransformMode = TransformMode;
            clone.Tag = Tag;
            clone.Text = Text;
            clone.Style = Style;
            clone.BorderStyle = BorderStyle;
            clone.BorderWeight = BorderWeight;
            clone.BorderColor = BorderColor;
            clone.FillColor = FillColor;
            clone.ForeColor = ForeColor;
            clone.Font = Font;
            clone.Outline = Outline;
            clone.IsHidden = IsHidden;
            // Adding the tags one by one gives the clone a separate list, so adding or removing
            // tags on either shape does not affect the other.
            for (int ix = 0; ix < Tags.Count; ix++)
            {
                clone.Tags.Add(Tags[ix]);
            }
            return clone;
        }

        protected override void Offset(double x, double y)
        {
            Location.Translate(x, y);
            if (Anchor.HasValue)
            {
                // The anchor is a struct inside a nullable, so it is copied out, offset and
                // assigned back.
                var siz = Anchor.Value;
                siz.Offset(x, y);
                Anchor = siz;
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Location.Scale(scaleX, scaleY);
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                // Scaling repeats the copy and store-back step.
                siz.Scale(scaleX, scaleY);
                Anchor = siz;
            }
        }
    }
}
