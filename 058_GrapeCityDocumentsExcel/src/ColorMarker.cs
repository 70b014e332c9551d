/*
 * Holds a highlight marker's kind, arrow position, color and optional image URL, and turns them
 * into a JSON object string by concatenation.
 */
namespace GrapeCity.Documents.Excel
{
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

    internal class ColorMarker
    {
		private ArrowPosition position = ArrowPosition.None;
		private HighlightType kind;
		private string color;
		private string imageUrl;

		public ArrowPosition Position
		{
			get { return position; }
			set { position = value; }
		}

		public HighlightType Kind
		{
			get { return kind; }
			set { kind = value; }
		}

		public string Color
		{
			get { return color; }
			set { color = value; }
		}

		public string ImageUrl
		{
			get { return imageUrl; }
			set { imageUrl = value; }
		}
        public string ToJson()
        {
			System.Text.StringBuilder meta = new System.Text.StringBuilder();
			// Enums are written as their integer values; a null Color is written as an empty
			// quoted string.
			meta.Append("{\"type\":" + ((int)Kind).ToString() + ",\"color\":\"" + Color + "\"");
			// Position is written only when both it and Kind are not None; ImageUrl is skipped
			// only when null, so an empty one still adds "image":"".
			if (Kind != HighlightType.None && Position != ArrowPosition.None)
            {
				meta.Append(",\"position\":"+((int)Position).ToString());
            }
			if (ImageUrl != null)
			{
				meta.Append(",\"image\":\"" + ImageUrl + "\"");
			}
			meta.Append("}");
			return meta.ToString();
        }
	}
}
