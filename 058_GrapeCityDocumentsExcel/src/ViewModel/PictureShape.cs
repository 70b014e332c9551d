/*
 * Models a picture form field that carries named fill, picture and link data as byte arrays, plus
 * appearance, caption layout, auto-scale, visibility, offset and lock settings, on top of the
 * shared form-field members. Clone copies the listed base members and all of its own properties.
 * Offset and Scale change only Location and the optional Anchor.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class PictureShape : FormFieldModel
    {
        public ButtonAppearance Fill { get; set; }
        public string FillName { get; set; }
        public byte[] FillData { get; set; }
        public string PictureName { get; set; }
        public byte[] PictureData { get; set; }
        public string LinkName { get; set; }
        public byte[] LinkData { get; set; }
        public ButtonCaptionLayout Border { get; set; }
        public AutoScaleMode ShadowFormat { get; set; }
        public bool IsVisible { get; set; }
        /// <summary>
        /// Offset2 is not changed by Offset or Scale, so it keeps its value when the shape moves or
        /// is resized.
        /// </summary>
        public System.Drawing.PointF Offset2 { get; set; }
        public bool IsLocked { get; set; }

        public override DrawingElement Clone()
        {
            var clone = new PictureShape();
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
            clone.Fill = Fill;
            clone.FillName = FillName;
            // The byte arrays are shared, not copied, so writing into FillData, PictureData or
            // LinkData on the clone changes the original too.
            clone.FillData = FillData;
            clone.Border = Border;
            clone.ShadowFormat = ShadowFormat;
            clone.IsVisible = IsVisible;
            clone.Offset2 = Offset2;
            clone.IsLocked = IsLocked;
            clone.PictureName = PictureName;
            clone.PictureData = PictureData;
            clone.LinkName = LinkName;
            clone.LinkData = LinkData;
            return clone;
        }

        protected override void Offset(double x, double y)
        {
            Location.Translate(x, y);
            // Anchor is optional; without a value, only Location moves.
            if (Anchor.HasValue)
            {
                // The nullable holds a struct, so the rectangle is copied out, offset and stored
                // back; changing Anchor.Value in place would only change a temporary copy.
                var siz = Anchor.Value;
                siz.Offset(x, y);
                Anchor = siz;
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Location.Scale(scaleX, scaleY);
            // Scaling follows the same copy, change and store-back pattern for the anchor.
            if (Anchor.HasValue)
            {
                var siz = Anchor.Value;
                siz.Scale(scaleX, scaleY);
                Anchor = siz;
            }
        }
    }
}
