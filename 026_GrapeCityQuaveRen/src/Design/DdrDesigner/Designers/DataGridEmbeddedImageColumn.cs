using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// The embedded images grid's image column: a cell shows the image its base64 value holds and
	/// is edited in an <see cref="EmbeddedImagePictureBox"/>, whose picked file is reported through
	/// ImageFileChanged.
	/// </summary>
	internal sealed class DataGridEmbeddedImageColumn : DataGridViewColumn
	{
		/// <summary>
		/// Used by <see cref="DataGridViewColumn.Clone"/>, which creates columns through the parameterless constructor.
		/// </summary>
		public DataGridEmbeddedImageColumn() : this(null)
		{
		}

		public DataGridEmbeddedImageColumn(IServiceProvider serviceProvider) : base(new EmbeddedImageCell())
		{
			ServiceProvider = serviceProvider;
		}

		internal IServiceProvider ServiceProvider { get; private set; }

		public event EventHandler<EmbeddedImageFileArgs> ImageFileChanged;

		public override object Clone()
		{
			var column = (DataGridEmbeddedImageColumn)base.Clone();
			column.ServiceProvider = ServiceProvider;
			column.ImageFileChanged = ImageFileChanged;
			return column;
		}

		private void OnImageFileChanged(object sender, EmbeddedImageFileArgs e)
		{
			ImageFileChanged?.Invoke(sender, e);
		}

		private sealed class EmbeddedImageCell : DataGridViewTextBoxCell
		{
			public override Type EditType => typeof(EmbeddedImagePictureBox);

			public override Type ValueType => typeof(string);

			public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
			{
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
				var editor = DataGridView.EditingControl as EmbeddedImagePictureBox;
				var column = OwningColumn as DataGridEmbeddedImageColumn;
				if (editor == null || column == null)
					return;
				editor.Init(column.ServiceProvider, column.OnImageFileChanged);
				editor.ImageData = Value as string;
			}

			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
				DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
				DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				// Background, border and selection as a text cell; the image instead of the text.
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, string.Empty, errorText,
					cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
				var data = value as string;
				if (string.IsNullOrEmpty(data) || (paintParts & DataGridViewPaintParts.ContentForeground) == 0)
					return;
				try
				{
					using (var stream = new MemoryStream(Convert.FromBase64String(data)))
					using (var image = Image.FromStream(stream))
					{
						var bounds = Rectangle.Inflate(cellBounds, -2, -2);
						var scale = Math.Min(1f, Math.Min((float)bounds.Width / image.Width, (float)bounds.Height / image.Height));
						var size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
						graphics.DrawImage(image, new Rectangle(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height));
					}
				}
				catch (FormatException)
				{
					// Data that is not base64 shows nothing.
				}
				catch (ArgumentException)
				{
					// Bytes that are not an image show nothing.
				}
			}
		}
	}
}
