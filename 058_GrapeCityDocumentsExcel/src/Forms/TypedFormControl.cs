/*
 * Generic base that gives each control typed copy, cut and duplicate operations. Each new control
 * goes through CreateInstance, which adds a TControl to a collection with this control's Width,
 * Height and Context. The caller then reports the new control to the collection layout. Duplicate
 * and CreateCopy offset the copy by 12 on both axes. Cut moves this control itself through the
 * virtual MoveTo.
 */
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Forms
{
	/// <summary>
	/// IControl接口实现类的基类。
	/// </summary>
	/// <typeparam name="TControl">要实现的控件类型。</typeparam>
	/// <typeparam name="TInterface">控件要实现的接口。</typeparam>
	internal abstract class TypedFormControl<TControl, TInterface> : BaseFormControl, IControl<TInterface>, IControl where TControl : TypedFormControl<TControl, TInterface>, TInterface, new() where TInterface : IControl<TInterface>
	{
		public TInterface Copy(double left, double top)
		{
			// Copy places the new control exactly at the given position, with no row or column
			// shift.
			TControl copy = this.CreateInstance(Collection, left, top);
			Collection.Layout.OnControlAdded(copy);
			return copy;
		}

		public TControl CreateInstance(FormControlCollection target, double left, double top)
		{
			// Counts the worksheet's shapes and discards the result, so the Shapes collection is
			// enumerated before the new shape is created.
			this.EnsureShapesLoaded();
			Shape.Create(null, true);
			// The new control shares this control's Context and takes its current Width and
			// Height.
			return target.AddControl<TControl>(left, top, Width, Height, Context);
		}

		private void EnsureShapesLoaded()
		{
			Enumerable.Count<IShape>(Collection.Worksheet.Shapes);
		}

		public override BaseFormControl CreateAt(FormControlCollection target, double left, double top, int rowShift, int columnShift)
		{
			TControl created = this.CreateInstance(target, left, top);
			// The shape is shifted by the row and column offsets before the layout is told about
			// the new control.
			created.Shape.OffsetBy(rowShift, columnShift);
			created.Collection.Layout.OnControlAdded(created);
			return created;
		}

		public TInterface Cut(double left, double top)
		{
			// Cut does not copy. It moves this control and returns it, so group boxes and option
			// buttons also update the layout through their MoveTo overrides.
			return MoveTo(left, top);
		}

		/// <summary>
		/// 将此控件的位置移动到给定的位置。
		/// </summary>
		/// <param name="left">控件移动后的横坐标。</param>
		/// <param name="top">控件移动后的纵坐标。</param>
		/// <returns>类型为<typeparamref name="TControl" />移动后对原始控件本体的引用。</returns>
		protected virtual TControl MoveTo(double left, double top)
		{
			Left = left;
			Top = top;
			return (TControl)this;
		}

		public TInterface Duplicate()
		{
			return this.DuplicateCore();
		}

		private TControl DuplicateCore()
		{
			// Adds 12.0 to both coordinates, so a control at Left 100 and Top 50 is duplicated at
			// 112 and 62.
			TControl copy = this.CreateInstance(Collection, Left + 12.0, Top + 12.0);
			Collection.Layout.OnControlAdded(copy);
			return copy;
		}

		public override BaseFormControl CreateCopy()
		{
			// Like Duplicate, this adds a new control to the same collection rather than returning
			// a detached copy.
			return this.DuplicateCore();
		}
	}
}
