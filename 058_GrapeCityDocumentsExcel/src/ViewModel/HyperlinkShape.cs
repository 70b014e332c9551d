/*
 * Models a hyperlink form field with a URL, a check-mark style image, alt text, an optional pinned
 * flag, a label and a description, on top of the shared form-field members. Clone builds a new
 * instance and copies the listed base members and its own fields one by one, sharing any
 * referenced objects. Offset and Scale change only Location and the optional Anchor rectangle.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class HyperlinkShape : FormFieldModel
    {
        public string Url;
        public CheckMarkStyle Image;
        public string AltText;
        public bool? Pinned;
        public string Label;
        public string Description;

        /// <summary>
        /// A member that is not in this list keeps, on the clone, whatever value the parameterless
        /// constructor gives it. Reference values such as Style and Font are shared with the copy,
        /// not duplicated.
        /// </summary>
        public override DrawingElement Clone()
        {
            var clone = new HyperlinkShape();
            clone.Url = Url;
            clone.Image = Image;
            clone.AltText = AltText;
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
            clone.Pinned = Pinned;
            clone.Label = Label;
            clone.Description = Description;
            return clone;
        }

        #region Location/Size

        protected override void Offset(double x, double y)
        {
            Location.Translate(x, y);
            // Anchor is optional; when it has no value, only Location moves.
            if (Anchor.HasValue)
            {
                // DoubleRect is a value type here, so Anchor.Value returns a copy, and the moved
                // copy has to be written back to Anchor.
                var siz = Anchor.Value;
                siz.Offset(x, y);
                Anchor = siz;
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Location.Scale(scaleX, scaleY);
            // Scaling uses the same copy, change and store-back steps for the anchor.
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
