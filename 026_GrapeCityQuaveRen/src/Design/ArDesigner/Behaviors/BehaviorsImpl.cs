/*
 * Shared helpers for designer behaviors. PrepareSelectionList reduces the current selection to
 * report controls that have report designers, closes any active in-place designers, and puts the
 * primary control first. This gives drag and resize code a working set in a known order.
 * Transaction helpers wrap a change in a named designer transaction: they commit on success,
 * cancel and report errors to the user on failure, and run a follow-up step only after a commit.
 * The rest are geometry helpers for rectangles, ruler highlights and drag thresholds, rules on
 * which control types a section accepts, and ways to resolve a toolbox item's type and default
 * size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.IO;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.SectionReportModel;
using Section = GrapeCity.QuaveRen.SectionReportModel.Section;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal static class BehaviorsImpl
	{
		public static IEnumerable<IControlItem> PrepareSelectionList(IDesignerHost host, SelectionServiceAdapter selection, IControlItem primaryControl, bool updateSelection)
		{
			if (host == null)
				throw new ArgumentNullException("host");

			var newSelection = new List<IControlItem>();
			// Keeps only control items whose component has a ReportControlDesigner; other selected
			// objects are dropped from the result.
			foreach (var item in selection.SelectedItems)
			{
				var ci = item as IControlItem;
				if (ci == null)
					continue;

                var designer = host.GetDesigner((IComponent)ci.ReportItem) as ReportControlDesigner;
				if (designer == null)
					continue;

                // Designers that support activation are closed before the operation, so no control
                // stays in in-place editing while the selection is moved or changed.
                if (designer is ISupportsActivation)
                    ((ISupportsActivation)designer).CloseDesigner();

				newSelection.Add(ci);
			}

			// If requested, the filtered list replaces the designer selection, so items that were
			// dropped are also deselected.
			if (updateSelection)
				selection.SetSelected(newSelection, SelectionTypes.Replace);

			// Moves the primary control to the front; for example, [x, p, y] with primary p
			// becomes [p, x, y]. If the primary control was filtered out, the order is left
			// unchanged.
			if (primaryControl != null && newSelection.Contains(primaryControl))
			{
				newSelection.Remove(primaryControl);
				newSelection.Insert(0, primaryControl);
			}

			// Returned as a read-only wrapper so callers cannot change the list.
			return newSelection.AsReadOnly();
		}

		public static IEnumerable<IControlItem> PrepareSelectionList(IDesignerHost host, SelectionServiceAdapter selection, bool updateSelection)
		{
			// The first selected control item that the selection service reports as primary, or
			// null if there is none.
			var primaryControl = selection.SelectedItems
				.Select(item => item as IControlItem)
				.FirstOrDefault(controlItem => controlItem != null && selection.IsPrimary(controlItem));

			return PrepareSelectionList(host, selection, primaryControl, updateSelection);
		}

		internal static void SetProperty<T>(object obj, string propertyName, T newValue)
		{
			// update the value
			PropertyDescriptor property = TypeDescriptor.GetProperties(obj)[propertyName];
			// Sets the value through the component's property descriptor rather than by direct
			// assignment, so the descriptor's own set logic runs.
			property.SetValue(obj, newValue);
		}

		public static void ShowRulersHighlight(SectionSurface sectionSurface, RectangleF bounds)
		{
			if (sectionSurface == null)
				throw new ArgumentNullException("sectionSurface");

			var hostControl = sectionSurface.DesignSurfaceView;
			var view = hostControl.DesignerView;
			if (view == null || hostControl.Report == null)
				return;

			// The section's index in the report tells the rulers which section band the
			// highlighted offsets belong to.
			int sctIidx = hostControl.Report.Sections.IndexOf(sectionSurface.Section);

			// The vertical ruler uses the top and height of the bounds; the horizontal ruler below
			// uses the left and width.
			if (view.VerticalRuler != null)
				view.VerticalRuler.ShowHighlight(sctIidx, bounds.Top, bounds.Height);

			if (view.HorizontalRuler != null)
				view.HorizontalRuler.ShowHighlight(sctIidx, bounds.Left, bounds.Width);
		}

		public static void HideRulersHighlight(DesignSurfaceView hostControl)
		{
			if (hostControl == null)
				throw new ArgumentNullException("hostControl");

			var view = hostControl.DesignerView;
			if (view == null)
				return;

			if (view.HorizontalRuler != null)
				view.HorizontalRuler.HideHighlight();

			if (view.VerticalRuler != null)
				view.VerticalRuler.HideHighlight();
		}

		/// <summary>
		/// Normalizes two corners dragged in any direction. For example, start (10,40) and end
		/// (4,5) give X=4, Y=5, Width=6, Height=35.
		/// </summary>
		public static Rectangle GetBoundingRectangle(Point start, Point end)
		{
			Rectangle rect = Rectangle.Empty;
			rect.X = Math.Min(start.X, end.X);
			rect.Y = Math.Min(start.Y, end.Y);
			rect.Width = Math.Abs(end.X - start.X);
			rect.Height = Math.Abs(end.Y - start.Y);
			return rect;
		}

		public static RectangleF GetBoundingRectangle(PointF start, PointF end)
		{
			RectangleF rect = Rectangle.Empty;
			rect.X = Math.Min(start.X, end.X);
			rect.Y = Math.Min(start.Y, end.Y);
			rect.Width = Math.Abs(end.X - start.X);
			rect.Height = Math.Abs(end.Y - start.Y);
			return rect;
		}

		/// <summary>
		/// Builds a rectangle centred on the point, about the size of the system drag threshold.
		/// For example, DragSize 4x4 becomes 5x5, integer halving gives 2, and the result spans
		/// from (x-2, y-2) with size 4x4.
		/// </summary>
		public static Rectangle GetDragDelayRect(Point mousePosition)
		{
			Rectangle rect = new Rectangle(mousePosition, Size.Empty);
			var size = SystemInformation.DragSize + new Size(1, 1);
			rect.Inflate(size.Width / 2, size.Height / 2);
			return rect;
		}

		/// <summary>
		/// Because of Conditional, calls to both LogStr overloads, and the evaluation of their
		/// arguments, are removed unless DEBUG_BEHAVIORS is defined.
		/// </summary>
		[Conditional("DEBUG_BEHAVIORS")]
		internal static void LogStr(string str)
		{
		}

		[Conditional("DEBUG_BEHAVIORS")]
		internal static void LogStr(string str, string filename)
		{
			FileStream fs = new FileStream(filename, FileMode.Append);
			StreamWriter writer = new StreamWriter(fs);
			writer.WriteLine(str);
			writer.Close();
			fs.Close();
		}

		#region Transactions

		/// <summary>
		/// Same as the overload below with no follow-up action.
		/// </summary>
		public static void DoTransaction(IDesignerHost host, string transactionName, Action<object> action)
		{
			DoTransaction(host, transactionName, action, null);
		}

		public static void DoTransaction(IDesignerHost host, string transactionName, Action<object> transactingAction, Action<object> postTransactionAction)
		{
			if (host == null)
				throw new ArgumentNullException("host");

			if (string.IsNullOrEmpty(transactionName))
				throw new ArgumentNullException("transactionName");

			if (transactingAction == null)
				throw new ArgumentNullException("action");

			bool transactionSuccess = false;
			// Disposing the transaction ends it if it was neither committed nor cancelled.
			using (DesignerTransaction tran = host.CreateTransaction(transactionName))
			{
				try
				{
					// The action receives null; it is a parameterless step typed as
					// Action<object>.
					transactingAction(null);
					tran.Commit();
					transactionSuccess = true;
				}
				catch (Exception er)
				{
					// Any exception rolls back the whole transaction and is shown through
					// IUIService when that service is available; it is not rethrown to the caller.
					tran.Cancel();
					IUIService istUI = host.GetService(typeof(IUIService)) as IUIService;
					if (istUI != null)
						istUI.ShowError(er);
				}
			}
			// The follow-up runs outside the transaction and only after a successful commit, so
			// its own changes are not part of the undo unit.
			if (postTransactionAction != null && transactionSuccess)
			{
				postTransactionAction(null);
			}
		}

		/// <summary>
		/// Like DoTransaction, but the action returns whether to keep its changes: false cancels
		/// the transaction without an error message and skips the follow-up.
		/// </summary>
		public static void DoWrappedTransaction(IDesignerHost host, string transactionName, Predicate<object> action, Action<object> postTransactionAction)
		{
			if (host == null)
				throw new ArgumentNullException("host");

			if (string.IsNullOrEmpty(transactionName))
				throw new ArgumentNullException("transactionName");

			if (action == null)
				throw new ArgumentNullException("action");

			bool transactionSuccess = false;
			using (DesignerTransaction tran = host.CreateTransaction(transactionName))
			{
				try
				{
					if (action(null))
					{
						tran.Commit();
						transactionSuccess = true;
					}
					else
					{
						tran.Cancel();
					}
				}
				catch (Exception er)
				{
					tran.Cancel();
					IUIService istUI = host.GetService(typeof(IUIService)) as IUIService;
					if (istUI != null)
						istUI.ShowError(er);
				}
			}
			if (postTransactionAction != null && transactionSuccess)
			{
				postTransactionAction(null);
			}
		}
		#endregion

		#region Acceptance

		/// <summary>
		/// Checks the section's underlying report section.
		/// </summary>
		internal static bool AcceptItem(ISectionItem section, Type controlType)
		{
			return AcceptItem(section.ReportItem, controlType);
		}

		internal static bool AcceptItem(Section section, ARControl control)
		{
			if (section == null || control == null)
				return false;

			return AcceptItem(section, control.GetType());
		}

        internal static bool AcceptItem(Section section, Type controlType)
        {
            if (section == null || controlType == null)
                return false;

            // Accepts every control type except subclasses of CrossSectionControl placed in a
            // Detail section. IsSubclassOf is false for CrossSectionControl itself, so the base
            // type is accepted anywhere.
            return !(controlType.IsSubclassOf(typeof(CrossSectionControl)) && section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.Detail);
        }

        internal static bool AcceptItemByPaste(Section section, ARControl control)
        {
            return AcceptItemByPaste(section, control.GetType());
        }

        /// <summary>
        /// Pasting is stricter than placing: a cross-section control is accepted only into a group,
        /// report or page header, while any other type is accepted into any section.
        /// </summary>
        internal static bool AcceptItemByPaste(Section section, Type controlType)
        {
            if (section == null || controlType == null)
            {
                return false;
            }
            bool isCrossSectionControl = controlType.IsSubclassOf(typeof(CrossSectionControl));
            bool isHeaderSection = (section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.GroupHeader
                                    || section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.ReportHeader
                                    || section.Type == GrapeCity.QuaveRen.Document.Section.SectionType.PageHeader);

            return !isCrossSectionControl || isHeaderSection;
        }
		#endregion

		#region CrossSectionControlBehavior
		public static SizeF GetDefaultControlSize(ToolboxItem toolboxItem)
		{
			SizeF sz = SizeF.Empty;

			// Resolves the type from the toolbox item's type name and assembly name; if it cannot
			// be resolved, an exception is thrown.
			Type type = Type.GetType(String.Format("{0},{1}", toolboxItem.TypeName, toolboxItem.AssemblyName));
			if (type == null)
				throw new Exception("Unknown control");

			var defaultSizeAttribute = TypeDescriptor.GetAttributes(type)[typeof(QuaveRen.Controls.Design.DefaultSizeAttribute)] as QuaveRen.Controls.Design.DefaultSizeAttribute;
			if (defaultSizeAttribute != null)
				sz = defaultSizeAttribute.Size;

			// If there is no DefaultSizeAttribute or it gives an empty size, the fixed fallback of
			// 1 by 0.2 is used.
			if (sz == SizeF.Empty)
				sz = new SizeF(1, 0.2f);

			return sz;
		}

		/// <summary>
		/// Every hit point other than none or the move area counts as a resize handle.
		/// </summary>
		public static bool IsResize(this HitTestPoints hitTest)
		{
			return hitTest != HitTestPoints.HitNull && hitTest != HitTestPoints.HitMove;
		}

		public static Type GetToolboxItemType(ToolboxItem toolboxItem, IDesignerHost host)
		{
			if (toolboxItem == null)
				throw new ArgumentNullException("toolboxItem");

			// Tries to resolve the type from its name first, which avoids creating a component.
			Type toolboxItemType = Type.GetType(string.Format("{0},{1}", toolboxItem.TypeName, toolboxItem.AssemblyName.FullName));
			if (toolboxItemType == null)
			{
				// If the name cannot be resolved, the type is taken from the first component the
				// toolbox item creates, and that component is then disposed. Exceptions here are
				// ignored, and the result is null if neither approach gives a type.
				var result = toolboxItem.CreateComponents(host);
				if (result != null && result.Length > 0)
				{
					try
					{
						toolboxItemType = result[0].GetType();
						result[0].Dispose();
					}
					catch (Exception)
					{
					}
				}
			}
			return toolboxItemType;
		}
		#endregion
	}
}
