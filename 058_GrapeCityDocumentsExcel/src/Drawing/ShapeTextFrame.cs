/*
 * Exposes a shape's text settings (anchors, margins, direction and rich text) through a text body
 * that is created only when first read, and converts that body to and from workbook models.
 * Reading any member that goes through TextBody creates the body, and from then on Create returns
 * a model instead of null. Both Apply overloads can drop the body again. Margin changes on a group
 * shape are pushed down into its child text frames. CloneFor rebuilds the copy's body from a model
 * of the source, not by sharing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
	// implementation of ITextFrame
	internal class ShapeTextFrame: ITextFrame, IConverter<OOModels.GroupedExtension>, IConverter<IList<DefaultRichTextFormat>>
	{
		private ShapeBase _shape;
		private ChartTextBox _textInternal;
		private readonly FontFormat _shapeContext;
		private readonly ChartTextDefaults _shapeTextCompletion;

		#region .ctor
		public ShapeTextFrame(ShapeBase shape, FontFormat ctx = null, ChartTextDefaults completion = null)
		{
			_shape = shape;
			_shapeContext = ctx;
			_shapeTextCompletion = completion;
		}
		#endregion

		#region ITextFrame
		/// <summary>
		/// The returned range is the body's format object, so edits through it change this frame's
		/// text directly.
		/// </summary>
		public ITextRange TextRange => TextBody.TextFormat;

		public VerticalAnchor VerticalAnchor
		{
			get => TextBody.TextFormat.Anchor;
			set => TextBody.TextFormat.Anchor = value; 
		}

		public HorizontalAnchor HorizontalAnchor
		{
			// Only a Wrap of true reads back as Center; false and unset both read as None. The
			// setter turns Wrap on only for Center, and any other anchor turns it off.
			get => (TextBody.TextFormat.Wrap == true) ? HorizontalAnchor.Center : HorizontalAnchor.None;
			set => TextBody.TextFormat.Wrap = value == HorizontalAnchor.Center; 
		}

		public ChartTextBox TextBody
		{
			get
			{
				// Created on first access with no third argument. Apply and the empty rich-text
				// Apply reset the field to null, so the next read creates a new, default body.
				if (_textInternal == null)
				{
					_textInternal = new ChartTextBox(_shape, _shapeContext, null, _shapeTextCompletion);
				}
				return _textInternal;
			}
		}

		public float MarginBottom {
			// The stored value is converted to points and rounded to five decimals, so values read
			// back after a points to EMU to points round trip still compare equal in
			// HasDefaultMargins.
			get => (float)Math.Round(FormulaUtil.EmuToPoints(TextBody.TextFormat.RightMargin.Value), 5); 
			set
			{
				// Negative values throw before anything is stored; zero is accepted.
				ValidateMargin(value);
				TextBody.TextFormat.RightMargin = Convert.ToInt32(FormulaUtil.PointsToEmu(value));
				OnMarginChanged();
			}
		}

		public float MarginLeft {
			get => (float)Math.Round(FormulaUtil.EmuToPoints(TextBody.TextFormat.TopMargin.Value), 5); 
			set
			{
				ValidateMargin(value);
				TextBody.TextFormat.TopMargin = Convert.ToInt32(FormulaUtil.PointsToEmu(value));
				OnMarginChanged();
			}
		}

		public float MarginRight {
			get => (float)Math.Round(FormulaUtil.EmuToPoints(TextBody.TextFormat.BottomMargin.Value), 5);
			set
			{
				ValidateMargin(value);
				TextBody.TextFormat.BottomMargin = Convert.ToInt32(FormulaUtil.PointsToEmu(value));
				OnMarginChanged();
			}
		}

		public float MarginTop {
			get => (float)Math.Round(FormulaUtil.EmuToPoints(TextBody.TextFormat.LeftMargin.Value), 5);
			set
			{
				ValidateMargin(value);
				TextBody.TextFormat.LeftMargin = Convert.ToInt32(FormulaUtil.PointsToEmu(value));
				OnMarginChanged();
			}
		}

		public TextDirection Direction {
			get => TextBody.TextFormat.Direction;
			set => TextBody.TextFormat.Direction = value; 
		}

		private void ValidateMargin(float val)
		{
			if (val < 0)
			{
				throw new ArgumentException(ResourceStrings.ExceptionOutOfRange2 + val.ToString());
			}
		}
		#endregion

		#region public members
		/// <summary>
		/// True only when top and bottom are both 3.6 and left and right are both 7.2, compared as
		/// exact floats after the getters' rounding.
		/// </summary>
		public bool HasDefaultMargins => MarginTop == MarginBottom && MarginBottom == 3.6f && MarginLeft == MarginRight && MarginRight == 7.2f;

		private void OnMarginChanged()
		{
			// Only group shapes propagate. Each child that is an AutoShape2 or a nested group gets
			// this group's four margins, and nested groups then pass them to their own children in
			// turn.
			if(_shape is GroupShape)
			{
				foreach(ShapeBase item in _shape.GroupItems)
				{
					if (item is AutoShape2 || item is GroupShape)
					{
						ITextFrame textframe = item.TextFrame;
						textframe.MarginLeft = _shape.TextFrame.MarginLeft;
						textframe.MarginRight = _shape.TextFrame.MarginRight;
						textframe.MarginTop = _shape.TextFrame.MarginTop;
						textframe.MarginBottom = _shape.TextFrame.MarginBottom;
						(item.TextFrame as ShapeTextFrame).OnMarginChanged();
					}
				}
			}
		}

		public void Apply(OOModels.GroupedExtension textExModel, WorkbookContext3 workbook)
		{
			// A model with neither Font nor Group, or a null model, leaves the frame with no body,
			// so a later Create returns null.
			if (textExModel != null)
			{
				if (((textExModel.Font != null) || (textExModel.Group != null)))
				{
					TextBody.Apply(textExModel, workbook);
					return;
				}
			}
			_textInternal = null;
		}

		public OOModels.GroupedExtension Create(WorkbookContext3 workbook, bool inplace = true)
		{
			if (_textInternal != null)
			{
				return _textInternal.Create(workbook, inplace);
			}
			else
			{
				return null;
			}
		}

		public void Apply(IList<DefaultRichTextFormat> paragraphs, WorkbookContext3 workbook)
		{
			// An empty list clears the body. Otherwise everything goes into one new paragraph, and
			// the first item's font becomes both the paragraph's end font and the body's default
			// font.
			if (paragraphs.Count == 0)
			{
				_textInternal = null;
				return;
			}

			var endRun = TextBody.TextFormat.AddParagraph(null, -1);
			var firstRun = paragraphs[0];
			(endRun.Font as IConverter<FontStyle2>).Apply(firstRun.Font, workbook); // copies from first run

			(TextBody.TextFormat.Font as IConverter<FontStyle2>).Apply(firstRun.Font, workbook);

			foreach (var p in paragraphs) // add a run per rich text item
			{
				var run = endRun.AddRun(p.Text, -1);
				(run.Font as IConverter<FontStyle2>).Apply(p.Font, workbook);
			}
		}

		IList<DefaultRichTextFormat> IConverter<IList<DefaultRichTextFormat>>.Create(WorkbookContext3 workbook, bool inplace)
		{
			IList<DefaultRichTextFormat> ret = new List<DefaultRichTextFormat>();
			// Only the runs of the first paragraph are read back, one DefaultRichTextFormat per
			// run. With no body or no paragraphs, the result is an empty list.
			if (_textInternal == null || _textInternal.TextFormat.Paragraphs.Count == 0)
			{
				return ret;
			}
			ITextRange paragraph = _textInternal.TextFormat.Paragraphs[0]; 
			for (int i = paragraph.Count, index = 0; index < i; index++)
			{
				var p = new DefaultRichTextFormat();
				p.Text = paragraph[index].Text;
				p.Font = (paragraph[index].Font as IConverter<FontStyle2>).Create(workbook, inplace);
				ret.Add(p);
			}
			return ret;
		}

		internal void SetText(string text)
		{
			// Has no effect when the body was never created.
			if (_textInternal != null)
			{
				_textInternal.SetLinkText(text);
			}
		}

		internal void SetTextProperties(CellReference reference)
		{
			if (_textInternal != null)
			{
				_textInternal.SetLinkRange(reference);
			}
		}

		public ShapeTextFrame CloneFor(ShapeBase shape)
		{
			// MemberwiseClone shares the readonly font context and completion references. The
			// shape is then swapped and the body cleared so that Apply can rebuild it.
			ShapeTextFrame txt = (ShapeTextFrame)MemberwiseClone();
			txt._shape = shape;
			txt._textInternal = null;

			// Create returns null when the source has no text body, and the copy then has none
			// either.
			OOModels.GroupedExtension textEx = this.Create(_shape.OwnerWorksheet.Workbook); // to copy the default font properties from the source textframe
			txt.Apply(textEx?.Clone(), (WorkbookContext3)shape.OwnerWorksheet.Workbook);

			return txt;
		}
		#endregion
	}
}
