/*
 * Models a text form field with an optional enabled flag, a title and a note, on top of the shared
 * form-field members. Clone copies its own fields and the listed base members into a new instance.
 * Offset and Scale change only Location and the optional Anchor.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class TextShape : FormFieldModel
    {
        public bool? Enabled;
        public string Title;
        public string Note;

        /// <summary>
        /// References such as Style and Font are shared with the copy, not duplicated.
        /// </summary>
        public override DrawingElement Clone()
        {
            var clone = new TextShape();
            clone.Enabled = Enabled;
            clone.Title = Title;
            clone.Note = Note;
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
            clone.BorderStyle = BorderStyle;
            clone.BorderWeight = BorderWeight;
            clone.BorderColor = BorderColor;
            clone.FillColor = FillColor;
            clone.ForeColor = ForeColor;
            clone.Font = Font;
            return clone;
        }

        #region Location/Size

        protected override void Offset(double x, double y)
        {
            Location.Translate(x, y);
            // Without an Anchor, only Location moves.
            if (Anchor.HasValue)
            {
                // Anchor.Value returns a copy of the struct, so the offset copy must be stored
                // back.
                var siz = Anchor.Value;
                siz.Offset(x, y);
                Anchor = siz;
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Location.Scale(scaleX, scaleY);
            // The same copy and store-back step applies when scaling.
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
