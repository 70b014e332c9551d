using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.PredefinedShapes;

namespace Infragistics.Documents.Excel
{
	/// <summary>The sheet or group that holds a collection of shapes.</summary>
	internal interface IWorksheetShapeOwner
	{
		/// <summary>True where the shapes lie on the sheet itself rather than inside a group.</summary>
		bool AreChildrenTopMost { get; }

		WorksheetShapeCollection Shapes { get; }

		void OnChildShapeBoundsChanged(WorksheetShape childShape, WorksheetCellAddress oldTopLeftCell, WorksheetCellAddress oldBottomRightCell, bool isNotifyOnly);

		void OnShapeAdded(WorksheetShape shape);

		void OnShapeRemoved(WorksheetShape shape);
	}

	/// <summary>An operation over each kind of shape, as each shape's Accept dispatches it.</summary>
	internal interface IWorksheetShapeVisitor<TArg, TResult>
	{
		TResult VisitDiamondShape(DiamondShape shape, TArg argument);
		TResult VisitEllipseShape(EllipseShape shape, TArg argument);
		TResult VisitHeartShape(HeartShape shape, TArg argument);
		TResult VisitIrregularSeal1Shape(IrregularSeal1Shape shape, TArg argument);
		TResult VisitIrregularSeal2Shape(IrregularSeal2Shape shape, TArg argument);
		TResult VisitLightningBoltShape(LightningBoltShape shape, TArg argument);
		TResult VisitLineShape(LineShape shape, TArg argument);
		TResult VisitPentagonShape(PentagonShape shape, TArg argument);
		TResult VisitRectangleShape(RectangleShape shape, TArg argument);
		TResult VisitRightTriangleShape(RightTriangleShape shape, TArg argument);
		TResult VisitStraightConnector1Shape(StraightConnector1Shape shape, TArg argument);
		TResult VisitUnknownShape(UnknownShape shape, TArg argument);
		TResult VisitWorksheetChart(WorksheetChart shape, TArg argument);
		TResult VisitWorksheetImage(WorksheetImage shape, TArg argument);
		TResult VisitWorksheetCellComment(WorksheetCellComment shape, TArg argument);
	}

	/// <summary>
	/// A visitor whose method for each kind of shape hands the shape to <see cref="VisitWorksheetShape"/>
	/// unless it is overridden.
	/// </summary>
	internal abstract class WorksheetShapeVisitor<TArg, TResult> : IWorksheetShapeVisitor<TArg, TResult>
	{
		public virtual TResult VisitWorksheetShape(WorksheetShape shape, TArg argument) { return default(TResult); }

		public virtual TResult VisitDiamondShape(DiamondShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitEllipseShape(EllipseShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitHeartShape(HeartShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitIrregularSeal1Shape(IrregularSeal1Shape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitIrregularSeal2Shape(IrregularSeal2Shape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitLightningBoltShape(LightningBoltShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitLineShape(LineShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitPentagonShape(PentagonShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitRectangleShape(RectangleShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitRightTriangleShape(RightTriangleShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitStraightConnector1Shape(StraightConnector1Shape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitUnknownShape(UnknownShape shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitWorksheetChart(WorksheetChart shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitWorksheetImage(WorksheetImage shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
		public virtual TResult VisitWorksheetCellComment(WorksheetCellComment shape, TArg argument) { return this.VisitWorksheetShape(shape, argument); }
	}

	/// <summary>A shape that shows an image.</summary>
	internal interface IWorksheetImage
	{
		ExcelImage Image { get; set; }

		Infragistics.Imaging.ImageFormat PreferredFormat { get; set; }
	}

	/// <summary>
	/// A formula or table that spans several cells and may not be split by a shift: its cells
	/// move together or not at all.
	/// </summary>
	internal interface IRegionBlockingValue
	{
		/// <summary>The cells the value spans; null once it spans none.</summary>
		WorksheetRegion BlockedRegion { get; }

		/// <summary>Refuses a change to part of the value's cells.</summary>
		void ThrowBlockingException();
	}

	/// <summary>The value a cell holds as one part of an <see cref="IRegionBlockingValue"/>.</summary>
	internal interface IRegionBlockingSingleCellComponent
	{
		IRegionBlockingValue OwningValue { get; }
	}

	/// <summary>An object whose formulas follow the cells they refer to when cells move.</summary>
	internal interface ISupportFormulaShifts
	{
		void ShiftFormulas(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride);

		string UndoFormulaShift(object context, string originalFormula);
	}

	/// <summary>
	/// Lets an insert or delete of rows, columns or cells take part in a cell shift: it tells
	/// which direction it moves and may do the moving itself.
	/// </summary>
	internal interface ICellShiftOperationOverride
	{
		int Count { get; }

		int Index { get; }

		bool IsRemoveOperation { get; }

		bool IsUndoOperation { get; }

		bool PerformsShift { get; }

		bool ShiftsColumns { get; }

		bool ShiftsRows { get; }

		Worksheet Worksheet { get; }

		void OnBeforeShift(CellShiftOperation shiftOperation);

		bool PerformShift(CellShiftOperation shiftOperation);
	}

	/// <summary>A change context over a range of rows or columns.</summary>
	internal interface IWorksheetRegionAddressContext
	{
		WorksheetRegionAddress GetRegionAddress();
	}

	/// <summary>A change context of a resize or hide of rows or columns.</summary>
	internal interface IWorksheetElementResizeContext
	{
		bool HasHiddenChanges { get; }
	}

	/// <summary>The owner of a cell format proxy: it is told of and may refuse each change.</summary>
	internal interface IWorksheetCellFormatProxyOwner
	{
		WorksheetCellFormatData GetAdjacentFormatForBorderResolution(WorksheetCellFormatProxy sender, CellFormatValue borderValue);

		void OnCellFormatValueChanged(WorksheetCellFormatProxy sender, CellFormatValue values, CellFormatValueChangedOptions options);

		void OnCellFormatValueChanging(WorksheetCellFormatProxy sender, CellFormatValue values);

		void VerifyFormatOptions(WorksheetCellFormatProxy sender, WorksheetCellFormatOptions formatOptions);
	}

	/// <summary>The owner of a <see cref="FormattedString"/>: it gives the default font and hears of changes.</summary>
	internal interface IFormattedStringOwner
	{
		bool AllowDefaultValues { get; }

		IWorkbookFont GetDefaultFont();

		IWorkbookFontDefaultsResolver GetFontDefaultsResolver();

		void OnFormattingChanged();

		void OnUnformattedStringChanged(FormattedString sender);
	}

	/// <summary>Fills the settings a font leaves to its default.</summary>
	internal interface IWorkbookFontDefaultsResolver
	{
		void ResolveDefaults(WorkbookFontData font);
	}

	/// <summary>A node holder of a <see cref="LoadOnDemandTree{T}"/>: the tree itself or a node.</summary>
	internal interface IBinaryTreeNodeOwner<T> where T : class
	{
	}
}
