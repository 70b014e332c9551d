/*
 * Turns a ControlState into a control-properties part and hands the given stream to that part. The
 * constructor stores the state, and WriteTo converts it with ConvertToControl each time it is
 * called, wraps the result in a ControlPropertyBag and ControlPropertiesPart, then calls Read on
 * the part with the stream.
 */
namespace GrapeCity.Documents.Excel
{
	using GrapeCity.Documents.Excel.AutoIo;
	using GrapeCity.Documents.Excel.AutoIo.ControlProperties;
	using GrapeCity.Documents.Excel.Forms;
	using System;
	using System.IO;

	/// <summary>
	/// フォームコントロールのカスタムコンテンツパートです。
	/// </summary>
	internal class FormControlWriter : XmlPart
	{
		/// <summary>
		/// Set only in the constructor; it may be null, which gives the bag null Properties.
		/// </summary>
		private readonly ControlState controlState;

		public FormControlWriter(string contentType, ControlState spinButton)
			: base(contentType)
		{
			controlState = spinButton;
		}

		/// <summary>
		/// Always true, whatever the stored state holds.
		/// </summary>
		public override bool IsBinary
		{
			get
			{
				return true;
			}
		}

		public override void WriteTo(Stream stream)
		{
			// The state's properties are read at call time, not at construction.
			var ctrlProps = new ControlPropertiesPart()
			{
				ControlProperties = new ControlPropertyBag()
				{
					Properties = ConvertToControl(controlState),
				}
			};
			ctrlProps.Read(stream);
		}

		private ControlPropertySet ConvertToControl(ControlState spinButton)
		{
			// A null state yields null rather than throwing.
			if (spinButton == null)
			{
				return null;
			}

			// Nullable integers go through IntegerValue.FromNullableInt, row, column, row offset
			// and tab index through ValueConversions.ToIntString with "0", and a null Macro leaves
			// Text null.
			var control = new ControlPropertySet()
			{
				Name = spinButton.ControlType.ToString(),
				Title = spinButton.Anchor.ToString(),
				Font = IntegerValue.FromNullableInt(spinButton.ScrollValue),
				Text = spinButton.Macro?.ToString(),
				Border = IntegerValue.FromNullableInt(spinButton.ColumnOffset),
				Tag = ValueConversions.ToIntString(spinButton.RowOffset, @"0"),
				Label = spinButton.Caption,
				Formula = spinButton.AltText,
				Format = ValueConversions.ToIntString(spinButton.TabIndex, @"0"),
				Fill = IntegerValue.FromNullableInt(spinButton.Right),
				Value = ValueConversions.ToIntString(spinButton.Row, @"0"),
				Line = IntegerValue.FromNullableInt(spinButton.Left),
				Shadow = IntegerValue.FromNullableInt(spinButton.Top),
				SelectedIndices = spinButton.SelectedIndices,
				Linked = ValueConversions.ToIntString(spinButton.Column, @"0"),
				Alignment = IntegerValue.FromNullableInt(spinButton.Bottom),
				Margin = IntegerValue.FromNullableInt(spinButton.Flags),
				Placeholder = spinButton.ShapeFrame.ToString(),
				Effects = IntegerValue.FromNullableInt(spinButton.ZIndex),
			};

			return control;
		}
	}
}
