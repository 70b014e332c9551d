/*
 * Models a polygon form field with hidden, locked, visible, selected and grouped flags, an index,
 * an index array and a name array, on top of the shared form-field members. Clone copies the
 * listed base members and its own fields, and gives the copy its own Indices and Names arrays.
 * Offset and Scale change only Location and the optional Anchor.
 */
using System;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class PolygonShape : FormFieldModel
    {
        public bool Hidden;
        public bool Locked;
        public int[] Indices;
        public int Index;
        public bool Visible;
        public bool Selected;
        public bool Grouped;
        public string[] Names;

        public override DrawingElement Clone()
        {
            var clone = new PolygonShape();
            clone.Id = Id;
            clone.Name = Name;
            clone.Location = Location;
            clone.Anchor = Anchor;
            clone.ZIndex = ZIndex;
            clone.Rotation = Rotation;
            clone.FlipHorizontal = FlipHorizontal;
            clone.FlipVertical = FlipVertical;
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
            clone.Hidden = Hidden;
            clone.Locked = Locked;
            // Array.Clone makes a shallow copy, which for int values and immutable strings fully
            // separates the clone's arrays. A null array stays null.
            if (Indices != null)
                clone.Indices = (int[])Indices.Clone();
            clone.Index = Index;
            clone.Visible = Visible;
            clone.Selected = Selected;
            clone.Grouped = Grouped;
            clone.BorderStyle = BorderStyle;
            clone.BorderWeight = BorderWeight;
            clone.BorderColor = BorderColor;
            clone.FillColor = FillColor;
            clone.ForeColor = ForeColor;
            clone.Font = Font;
            if (Names != null)
                clone.Names = (string[])Names.Clone();
            return clone;
        }

        #region Location / Size
        protected override void Offset(double x, double y)
        {
            Location.Translate(x, y);
            // With no Anchor, only Location moves. Otherwise the anchor struct is copied out,
            // offset and written back, since changing Anchor.Value in place would only change a
            // copy.
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.Offset(x, y);
                Anchor = siz;
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Location.Scale(scaleX, scaleY);
            // Scaling uses the same copy and store-back step for the anchor.
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.Scale(scaleX, scaleY);
                Anchor = siz;
            }
        }
        #endregion
    }
}
