/*
 * Static helpers for the report designer's surface behaviors. They order the selected controls,
 * run edits inside designer transactions, decide whether a section accepts a control type on drop
 * or paste, build drag and rubber-band rectangles, and show or hide ruler highlights. The class
 * has no fields, so each call works only on the host, selection or surface passed to it. The
 * transaction helpers cancel and report any exception through IUIService rather than rethrowing
 * it. They run a follow-up action only when the commit succeeded.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
    using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
    using GrapeCity.QuaveRen.SectionReportModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Rectangle = System.Drawing.Rectangle;
    using SectionType = GrapeCity.QuaveRen.Document.Section.SectionType;
    using GrapeCity.QuaveRen.Design.ArDesigner.Designers;

    internal static class BehaviorsImpl
    {
        /// <summary>
        /// Picks the first selected IControlItem that the selection reports as primary and passes
        /// it on. When there is none, null is passed and the list keeps its selection order.
        /// </summary>
        public static IEnumerable<IControlItem> PrepareSelectionList(IDesignerHost host, SelectionServiceAdapter selection, bool updateSelection)
        {
            IControlItem primaryControl = selection.SelectedItems
                .Select(item => item as IControlItem)
                .FirstOrDefault(controlItem => controlItem != null && selection.IsPrimary(controlItem));
            return PrepareSelectionList(host, selection, primaryControl, updateSelection);
        }

        public static IEnumerable<IControlItem> PrepareSelectionList(IDesignerHost host, SelectionServiceAdapter selection, IControlItem primaryControl, bool updateSelection)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }
            var controlList = new List<IControlItem>();
            // Keeps only controls whose report item has a ReportControlDesigner in the host; any
            // other selected object is left out of the result.
            foreach (var item in selection.SelectedItems)
            {
                var controlItem = item as IControlItem;
                if (controlItem != null)
                {
                    var designer = host.GetDesigner(controlItem.ReportItem) as ReportControlDesigner;
                    if (designer != null)
                    {
                        // Activatable designers are closed before the item is listed, so callers
                        // act on controls that are not in an active editing state.
                        if (designer is ISupportsActivation supportsActivationDesigner)
                        {
                            supportsActivationDesigner.CloseDesigner();
                        }
                        controlList.Add(controlItem);
                    }
                }
            }
            if (updateSelection)
            {
                // Replacing the selection with the filtered list deselects every object dropped
                // above.
                selection.SetSelected(controlList, SelectionTypes.Replace);
            }

            // Moves the primary control to the front, so selection [A, B, C] with B primary
            // returns [B, A, C]. A primary control that was filtered out is ignored.
            if (primaryControl != null && controlList.Contains(primaryControl))
            {
                controlList.Remove(primaryControl);
                controlList.Insert(0, primaryControl);
            }
            return controlList.AsReadOnly();
        }

        internal static void SetProperty<T>(object obj, string propertyName, T newValue)
        {
            // Goes through the property descriptor rather than the property itself. An unknown
            // name gives a null descriptor and so a NullReferenceException.
            TypeDescriptor.GetProperties(obj)[propertyName].SetValue(obj, newValue);
        }

        public static void ShowRulersHighlight(SectionSurface sectionSurface, RectangleF bounds)
        {
            if (sectionSurface == null)
            {
                throw new ArgumentNullException("sectionSurface");
            }

            if (sectionSurface.DesignSurfaceView.DesignerView is ReportDesignerView reportDesignerView
                && sectionSurface.DesignSurfaceView.Report != null)
            {
                // The section's index tells each ruler which band the coordinates belong to. Top
                // and height go to the vertical ruler, left and width to the horizontal one.
                // Nothing is shown unless the view is a ReportDesignerView with a report.
                int sectionIndex = sectionSurface.DesignSurfaceView.Report.Sections.IndexOf(sectionSurface.Section);
                reportDesignerView.VerticalRuler?.ShowHighlight(sectionIndex, bounds.Top, bounds.Height);
                reportDesignerView.HorizontalRuler?.ShowHighlight(sectionIndex, bounds.Left, bounds.Width);
            }
        }

        public static void HideRulersHighlight(DesignSurfaceView hostControl)
        {
            if (hostControl == null)
            {
                throw new ArgumentNullException("hostControl");
            }
            // Clears the highlights that ShowRulersHighlight sets; other view types are left
            // alone.
            if (hostControl.DesignerView is ReportDesignerView reportDesignerView)
            {
                if (reportDesignerView.HorizontalRuler != null)
                {
                    reportDesignerView.HorizontalRuler.HideHighlight();

                }
                if (reportDesignerView.VerticalRuler != null)
                {
                    reportDesignerView.VerticalRuler.HideHighlight();
                }
            }
        }

        public static Rectangle GetBoundingRectangle(Point start, Point end)
        {
            // Normalises two corners whatever the drag direction. For example, start (10,40) and
            // end (4,20) give X 4, Y 20, width 6 and height 20.
            return new Rectangle(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Abs(end.X - start.X), Math.Abs(end.Y - start.Y));
        }

        public static RectangleF GetBoundingRectangle(PointF start, PointF end)
        {
            return new RectangleF(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Abs(end.X - start.X), Math.Abs(end.Y - start.Y));
        }

        public static Rectangle GetDragDelayRect(Point mousePosition)
        {
            // Adds one to the system drag size and halves it with integer division. With a 4x4
            // drag size this gives 5x5, an inflate of 2 each way, and a 4x4 rectangle centred on
            // the mouse.
            Size size = System.Windows.Forms.SystemInformation.DragSize + new Size(1, 1);
            var dragRect = new Rectangle(mousePosition, new Size(0, 0));

            dragRect.Inflate(size.Width / 2, size.Height / 2);
            return dragRect;
        }


        /// <summary>
        /// Calls to either overload are compiled out unless DEBUG_BEHAVIORS is defined where they
        /// are called; this overload does nothing anyway.
        /// </summary>
        [Conditional("DEBUG_BEHAVIORS")]
        internal static void LogStr(string str)
        {
        }

        [Conditional("DEBUG_BEHAVIORS")]
        internal static void LogStr(string str, string filename)
        {
            // FileMode.Append creates the file when it is missing and adds one line at its end.
            FileStream fs = new FileStream(filename, FileMode.Append);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(str);
            sw.Close();
            fs.Close();
        }

        public static void DoTransaction(IDesignerHost host, string transactionName, Action<object> action)
        {
            // Same as the four-argument overload with no follow-up action.
            DoTransaction(host, transactionName, action, null);
        }

        public static void DoTransaction(IDesignerHost host, string transactionName, Action<object> transactingAction, Action<object> postTransactionAction)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            if (string.IsNullOrEmpty(transactionName))
            {
                throw new ArgumentNullException("transactionName");
            }

            if (transactingAction == null)
            {
                throw new ArgumentNullException("action");
            }

            // The flag lets the follow-up run only after a successful commit. It runs outside the
            // using block, once the transaction has been disposed.
            bool committed = false;
            using (var transaction = host.CreateTransaction(transactionName))
            {
                try
                {
                    // Both delegates are always called with a null argument.
                    transactingAction(null);
                    transaction.Commit();
                    committed = true;
                }
                catch (Exception ex)
                {
                    // On failure the work is rolled back and the error is shown when an IUIService
                    // is available. The exception is swallowed, so the caller cannot tell that it
                    // failed.
                    transaction.Cancel();

                    var uiService = host.GetService(typeof(IUIService)) as IUIService;
                    if (uiService != null)
                    {
                        uiService.ShowError(ex);
                    }
                }
            }
            if (postTransactionAction != null && committed)
            {
                postTransactionAction(null);
            }
        }

        /// <summary>
        /// Like DoTransaction, except the action's return value decides the outcome. True commits;
        /// false cancels quietly with no error shown. An exception still cancels and is reported,
        /// and the follow-up runs only after a commit.
        /// </summary>
        public static void DoWrappedTransaction(IDesignerHost host, string transactionName, Predicate<object> action, Action<object> postTransactionAction)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            if (string.IsNullOrEmpty(transactionName))
            {
                throw new ArgumentNullException("transactionName");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            bool committed = false;
            using (var transaction = host.CreateTransaction(transactionName))
            {
                try
                {
                    if (action(null))
                    {
                        transaction.Commit();
                        committed = true;
                    }
                    else
                    {
                        transaction.Cancel();
                    }
                }
                catch (Exception ex)
                {
                    transaction.Cancel();

                    var uiService = host.GetService(typeof(IUIService)) as IUIService;
                    if (uiService != null)
                    {
                        uiService.ShowError(ex);
                    }
                }
            }
            if (postTransactionAction != null && committed)
            {
                postTransactionAction(null);
            }
        }

        internal static bool AcceptItem(ISectionItem section, Type controlType)
        {
            // Tests against the section's underlying report section.
            return AcceptItem(section.ReportItem, controlType);
        }

        internal static bool AcceptItem(Section section, ARControl control)
        {
            // A null section or control is treated as not accepted rather than as an error.
            if (section == null || control == null)
            {
                return false;
            }
            return AcceptItem(section, control.GetType());
        }

        internal static bool AcceptItem(Section section, Type controlType)
        {
            if (section == null || controlType == null)
            {
                return false;
            }

            // IsSubclassOf leaves out the CrossSectionControl type itself and matches only derived
            // types. These are refused in Detail sections; every other type is accepted anywhere.
            if (controlType.IsSubclassOf(typeof(CrossSectionControl)))
            {
                return !(section.Type == SectionType.Detail);
            }
            return true;
        }

        internal static bool AcceptItemByPaste(Section section, ARControl control)
        {
            return AcceptItemByPaste(section, control.GetType());
        }

        internal static bool AcceptItemByPaste(Section section, Type controlType)
        {
            if (section == null || controlType == null)
            {
                return false;
            }

            // Pasting is stricter than dropping. A cross-section control type is accepted only
            // into a group header, report header or page header, so pasting one into a Detail or
            // PageFooter returns false. Other types are always accepted.
            bool result = (section.Type == SectionType.GroupHeader || section.Type == SectionType.ReportHeader
                    || section.Type == SectionType.PageHeader);

            if (controlType.IsSubclassOf(typeof(CrossSectionControl)))
            {
                return result;
            }
            return true;
        }

        public static SizeF GetDefaultControlSize(ToolboxItem toolboxItem)
        {
            SizeF size = SizeF.Empty;
            // Resolves the control type from the toolbox item's type name and assembly name. A
            // type that cannot be resolved raises an exception rather than falling back.
            Type type = System.Type.GetType(string.Format("{0},{1}", toolboxItem.TypeName, toolboxItem.AssemblyName));
            if (type == null)
            {
                throw new Exception("Unknown control");
            }

            var atrs = TypeDescriptor.GetAttributes(type);
            if (atrs[typeof(GrapeCity.QuaveRen.Controls.Design.DefaultSizeAttribute)] is GrapeCity.QuaveRen.Controls.Design.DefaultSizeAttribute sizeAttribute)
            {
                size = sizeAttribute.Size;
            }
            // A missing attribute, or one whose size is empty, falls back to a width of 1 and a
            // height of 0.2.
            if (size == SizeF.Empty)
            {
                size = new SizeF(1, 0.2f);
            }
            return size;
        }

        public static Type GetToolboxItemType(ToolboxItem toolboxItem, IDesignerHost host)
        {
            if (toolboxItem == null)
            {
                throw new ArgumentNullException("toolboxItem");
            }
            // Tries the assembly-qualified name first and creates no instance when that resolves.
            Type type = Type.GetType(string.Format("{0},{1}", toolboxItem.TypeName, toolboxItem.AssemblyName.FullName));
            if (type == null)
            {
                // Falls back to creating the item's components and taking the first one's type;
                // that instance is only probed and then disposed. Errors are swallowed, so if only
                // Dispose throws, the type is still returned. Null comes back when neither route
                // yields a type.
                System.ComponentModel.IComponent[] components = toolboxItem.CreateComponents(host);
                if (components != null && components.Length > 0)
                {
                    try
                    {
                        type = components[0].GetType();
                        components[0].Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return type;
        }

        public static bool IsResize(HitTestPoints hitTest)
        {
            // Any hit-test value other than the section surface or the move area counts as a
            // resize, so a newly added HitTestPoints value would be treated as a resize handle.
            return hitTest != HitTestPoints.SectionSurface && hitTest != HitTestPoints.HitMove;
        }
    }
}
