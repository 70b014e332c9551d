/*
 * Runs the designer's edit and layout commands for report items inside one container: z-order,
 * copy, cut, paste, delete, alignment, sizing, spacing and centering. Each command handler is tied
 * by a UICommand attribute to a status method that decides whether the command is enabled.
 * Handlers read the current selection and keep only report items whose designers this container
 * designer contains. They write new Left, Top, Width or Height values through TypeDescriptor
 * property descriptors inside a designer transaction. Positions pass through Validate, which
 * clamps Left and Top to the printable page on fixed page reports and turns negative values into
 * zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using DeletePrompt = GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.DeletePrompt;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	/// <summary>
	/// Action list bound to one composite designer that must also be a ReportComponentDesigner;
	/// handlers cast to that type to get transactions, component sizes and the behavior service.
	/// </summary>
	internal class ContainerActionList : FormatActionList
	{
		/// <summary>
		/// Checked in the constructor to be a ReportComponentDesigner and never reassigned, so the
		/// later `as ReportComponentDesigner` casts always succeed.
		/// </summary>
		readonly IReportItemCompositeDesigner _designer;
		/// <summary>
		/// Spacing step used by the increase and decrease spacing commands when the report
		/// designer's minimal sizing increment comes back undefined.
		/// </summary>
		static readonly Length DefaultIncrease = new Length("0.125in");
		/// <summary>
		/// Property names passed to TypeDescriptor and matched in Validate; the page clamp in
		/// Validate applies to these two names only.
		/// </summary>
		const string Left = "Left";
		const string Top = "Top";
		/// <summary>
		/// Command group identifier shared by every UICommand attribute below; each handler pairs
		/// it with a GroupPageCommandIDs value and names its status method.
		/// </summary>
		const string StandardCommandSet = "5efc7975-14bc-11cf-9b2b-00aa00573819";
		/// <summary>
		/// Cache fields behind the lazily resolved service properties further down.
		/// </summary>
		System.ComponentModel.Design.IDesignerHost _host;
		ICoreSelectionTrackService _selectionService;
		IDataObjectService _dataObjectService;
		CoreTransactionService _transactionService;

		/// <summary>
		/// The null-conditional keeps the base argument expression itself from throwing on null;
		/// the check below then rejects a null designer or one that is not a
		/// ReportComponentDesigner.
		/// </summary>
		public ContainerActionList(IReportItemCompositeDesigner designer)
			: base(designer?.Component)
		{
			if (designer == null || !(designer is ReportComponentDesigner))
				throw new ArgumentException("Invalid report item designer", "designer");
			_designer = designer;
		}

		/// <summary>
		/// UpdateChangeZindexStatus enables this only when every selected item sits in a parent
		/// that has a container designer.
		/// </summary>
		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.BringToFront, "UpdateChangeZindexStatus")]
		protected CommandStatus OnBringToFront(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			MoveInZorder(true);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.SendToBack, "UpdateChangeZindexStatus")]
		protected CommandStatus OnSendToBack(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			MoveInZorder(false);
			return CommandStatus.NoError;
		}

		/// <summary>
		/// Copy leaves the model untouched, so no transaction is opened; SerializeSelected(false)
		/// only fills the clipboard.
		/// </summary>
		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.Copy, "UpdateCopyCutStatus")]
		protected CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			SerializeSelected(false);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.Cut, "UpdateCopyCutStatus")]
		protected CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			var designer = _designer as ReportComponentDesigner;
			if (designer == null)
				return CommandStatus.NoError;

			// The cut is committed only when SerializeSelected returns true, meaning at least one
			// item reached the clipboard and no delete was refused; otherwise EndTransaction gets
			// false.
			designer.StartTransaction();
			var commit = false;
			try
			{
				commit = SerializeSelected(true);
			}
			finally
			{
				designer.EndTransaction(commit);
			}            
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.Paste, "UpdatePasteStatus")]
		protected CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			var designer = _designer as ReportComponentDesigner;
			if (designer != null)
			{
				// isSuccess turns true whenever DeserializeClipboard returns without throwing,
				// even if nothing was pasted; DeserializeClipboard also opens its own inner
				// transaction.
				var isSuccess = false;
				designer.StartTransaction();
				try
				{
					DeserializeClipboard();
					isSuccess = true;
				}
				finally
				{
					designer.EndTransaction(isSuccess);
				}
			}
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.Delete, "UpdateOnDelete")]
		protected CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// The type pattern binds designer for the transaction; without the host or selection
			// service there is nothing to delete.
			if (!(_designer is ReportComponentDesigner designer) || DesignerHost == null || SelectionService == null)
				return CommandStatus.NoError;
			// Asks the user first with the site names of the selected components, leaving unsited
			// ones out of the prompt; a cancel ends the command before anything changes.
			if (DeletePrompt.CheckIfUserCancelledDeletion((from c in SelectionService.GetSelectedComponents().Cast<IComponent>()
			                                               where c.Site != null
			                                               select c.Site.Name).ToArray()))
				return CommandStatus.NoError;

			var wasDeleted = false;

			// May be null; it is handed to Utils.CanDeleteComponent as is.
			var masterContentService = GetService(typeof(IMasterContentService)) as IMasterContentService;

			designer.StartTransaction();
			try
			{
				// An item is removed only if it passes CanDeleteComponent, its designer belongs to
				// this container, and the container's Delete succeeds. DestroyRecursively then
				// tears down that item and its children.
				foreach (var item in SelectionService.GetSelectedComponents().OfType<ReportItem>().Where(item => Utils.CanDeleteComponent(masterContentService, item)))
				{
					if (DesignerHost.GetDesigner(item) is ReportItemDesigner selectedItemDesigner && _designer.Contains(selectedItemDesigner) && _designer.Delete(item))
					{
						wasDeleted = true;
						Utils.DestroyRecursively(DesignerHost, item);
					}
				}
			}
			finally
			{
				designer.EndTransaction();
			}

			// After a delete, the selection moves to whatever GetComponentForSelection picks,
			// which may be null when no active item remains.
			if (wasDeleted)
			{
				IComponent componentForSelection = GetComponentForSelection();
				SelectionService.SetSelectedComponents(new[] { componentForSelection }, System.ComponentModel.Design.SelectionTypes.Replace);
			}
			else
			{
				// Nothing inside was deleted. If the container itself is the only selection and
				// may be deleted, it is removed through its parent's container designer inside the
				// parent's transaction.
				ReportItem proxy = _designer.Component as ReportItem;
				if (SelectionService.SelectionCount == 1 && SelectionService.PrimarySelection == proxy && Utils.CanDeleteComponent(masterContentService, proxy))
				{                    
					IComponent parent = proxy.Parent;
					var parentDesigner = DesignerHost.GetDesigner(parent) as IReportItemContainerDesigner;
					var parentContainerDesigner = parentDesigner as ReportComponentDesigner;
					if (parentContainerDesigner != null)
					{
						parentContainerDesigner.StartTransaction();
					}
					try
					{
						// Returning here still runs the finally; parentContainerDesigner comes
						// from parentDesigner, so it is null too and no transaction was started.
						if (parentDesigner == null)
							return CommandStatus.CreateExecutionError("Cannot delete item with no parent container designer");
						parentDesigner.Delete(proxy);
						Utils.DestroyRecursively(DesignerHost, proxy);
					}
					finally
					{
						if (parentContainerDesigner != null)
						{
							parentContainerDesigner.EndTransaction();
						}
					}
				}
			}

			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.AlignBottom, "UpdateOnAlign")]
		protected CommandStatus OnAlignBottom(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Bottoms align to the primary selection. GetBottom returns its Top+Height, and
			// SetBottom subtracts each item's own Height before Top is written. Example: a primary
			// at Top 1in with Height 0.5in gives 1.5in, so an item 0.25in tall gets Top 1.25in.
			Format(Top, GetBottom, SetBottom);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.AlignTop, "UpdateOnAlign")]
		protected CommandStatus OnAlignTop(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Top and left alignment copy the primary's value unchanged through Self; the primary
			// is rewritten with its own value.
			Format(Top, GetTop, Self);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.AlignLeft, "UpdateOnAlign")]
		protected CommandStatus OnAlignLeft(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			Format(Left, GetLeft, Self);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.AlignRight, "UpdateOnAlign")]
		protected CommandStatus OnAlignRight(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// The right edge is the primary's Left+Width; SetRight writes each item's Left as that
			// edge minus the item's Width.
			Format(Left, GetRight, SetRight);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.AlignMiddles, "UpdateOnAlign")]
		protected CommandStatus OnAlignMiddles(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// The middle is the primary's Top plus half its Height, halved in twips and kept in
			// the original unit. Each item's Top becomes that middle minus half its own Height.
			// Example: a primary at Top 720 with Height 400 twips gives 920, so an item 200 tall
			// gets Top 820.
			Format(Top, GetMiddle, SetMiddle);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.AlignCenter, "UpdateOnAlign")]
		protected CommandStatus OnAlignCenter(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Horizontal counterpart of middles: the primary's Left + Width/2, minus half of each
			// item's width.
			Format(Left, GetCenter, SetCenter);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.SizeToWidth, "UpdateOnAlign")]
		protected CommandStatus OnSizeToWidth(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Every item takes the primary's Width, clamped per item by RestrictWidth to its
			// designer's maximal and minimal size; Validate only zeroes negatives here because its
			// page clamp covers Left and Top only.
			Format(nameof(ReportItem.Width), GetWidth, RestrictWidth);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.SizeToHeight, "UpdateOnAlign")]
		protected CommandStatus OnSizeToHeight(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			Format(nameof(ReportItem.Height), GetHeight, RestrictHeight);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.ControlSize, "UpdateOnAlign")]
		protected CommandStatus OnControlSize(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			// Needs at least two selected components and a report item as primary. The primary's
			// Width and Height are then written as the "ComponentSize" shadow property of each
			// selected item held by this designer, the primary included.
			var designer = _designer as ReportComponentDesigner;
			if (DesignerHost == null || SelectionService == null || designer == null)
				return CommandStatus.NoError;

			var items = SelectionService.GetSelectedComponents();
			if (items.Count <= 1)
			{
				Trace.TraceError("Invalid selection");
				return CommandStatus.NoError;
			}

			var referenceItem = SelectionService.PrimarySelection as ReportItem;
			if (referenceItem == null)
				return CommandStatus.NoError;

			var size = new DesignSize(referenceItem.Width, referenceItem.Height);

			designer.StartTransaction();
			try
			{
				foreach (var item in items.OfType<ReportItem>())
				{
					if (DesignerHost.GetDesigner(item) is ReportItemDesigner itemDesigner && _designer.Contains(itemDesigner))
						itemDesigner.SetShadowProperty("ComponentSize", size);
				}
			}
			finally
			{
				designer.EndTransaction();
			}

			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.MakeHSpaceEqual, "UpdateOnAlign")]
		protected CommandStatus OnMakeHorizontalSpaceEqual(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Sorts the items by Left, computes one equal gap and lays the items out from left to
			// right; the four-argument Format performs the walk.
			Format(Left, GetEqualHorizontalSpace, RestrictLeft, UpdateHorizontalSpace);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.MakeVSpaceEqual, "UpdateOnAlign")]
		protected CommandStatus OnMakeVerticalSpaceEqual(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Vertical twin of equal horizontal spacing, using Top and Height.
			Format(Top, GetEqualVerticalSpace, RestrictTop, UpdateVerticalSpace);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.MakeVSpaceIncrease, "UpdateOnAlign")]
		protected CommandStatus OnMakeVerticalSpaceIncrease(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Moves items one step (GetSpaceEnum's increment) away from the anchor along Y. The
			// anchor is the item at index 0, which is the primary when it is in the list, and it
			// is never written.
			Format(Top, GetSpaceEnum, IncreaseVerticalSpace, Self);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.MakeHSpaceIncrease, "UpdateOnAlign")]
		protected CommandStatus OnMakeHorizontalSpaceIncrease(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			Format(Left, GetSpaceEnum, IncreaseHorizontalSpace, Self);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.MakeVSpaceDecrease, "UpdateOnAlign")]
		protected CommandStatus OnMakeVerticalSpaceDecrease(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Moves items one step toward the anchor along Y; items level with the anchor keep
			// their Top.
			Format(Top, GetSpaceEnum, DecreaseVerticalSpace, Self);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.MakeHSpaceDecrease, "UpdateOnAlign")]
		protected CommandStatus OnMakeHorizontalSpaceDecrease(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			Format(Left, GetSpaceEnum, DecreaseHorizontalSpace, Self);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.RemoveHSpace, "UpdateOnAlign")]
		protected CommandStatus OnRemoveHorizontalSpace(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Uses the same walk as equal spacing, but RemoveHorizontalSpace ignores the gap. Each
			// item's Left becomes the previous item's Left+Width, so the items abut.
			Format(Left, GetEqualHorizontalSpace, RestrictLeft, RemoveHorizontalSpace);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.RemoveVSpace, "UpdateOnAlign")]
		protected CommandStatus OnRemoveVerticalSpace(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Vertical twin of removing horizontal space: each item's Top becomes the previous
			// item's Top+Height.
			Format(Top, GetEqualVerticalSpace, RestrictTop, RemoveVerticalSpace);
			return CommandStatus.NoError;
		}

		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.CenterHorizontally, "UpdateOnCenter")]
		protected CommandStatus OnCenterHorizontally(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			var designer = _designer as ReportComponentDesigner;
			if (DesignerHost == null || SelectionService == null || designer == null)
				return CommandStatus.NoError;

			if (SelectionService.GetSelectedComponents().Count < 1)
			{
				Trace.TraceError("Invalid selection");
				return CommandStatus.NoError;
			}

			var referenceItem = SelectionService.PrimarySelection as ReportItem;
			if (referenceItem == null)
				return CommandStatus.NoError;

			designer.StartTransaction();
			try
			{
				// Only items held by this designer, sorted by LocationLeftComparer; the loop finds
				// the group's outer left and right edges in twips, with -1 meaning not set yet.
				var items = GetSortedItems(LocationLeftComparer.Instance);
				if (items == null || items.Count == 0)
					return CommandStatus.NoError;

				float minLocation = -1, maxEdge = -1;
				foreach (var item in items)
				{
					if (minLocation < 0 || minLocation > item.Left.ToTwips())
						minLocation = item.Left.ToTwips();

					var itemRight = item.Left.ToTwips() + item.Width.ToTwips();
					if (maxEdge < 0 || maxEdge < itemRight)
						maxEdge = itemRight;
				}

				var totalWidth = maxEdge - minLocation;
				if (totalWidth < 0)
					return CommandStatus.NoError;

				// Computes the shift that centers the group in the container width, measured from
				// items[0]. Example: a 1440-twip container and a group spanning 100 to 500 (400
				// wide) with items[0].Left at 100 give (1440-400)/2 - 100 = 420, so the group's
				// left edge lands at 520.
				var componentWidth = GetComponentSize().Width;
				var deltaPos = Length.FromTwips((componentWidth.ToTwips() - totalWidth) / 2 - items[0].Left.ToTwips(),
				                                componentWidth.OriginalUnit);

				// Every item gets the same delta, so gaps inside the group are kept unless
				// Validate clamps an item.
				var isIndependent = Utils.IsFplReport(designer.Component);
				foreach (var item in items)
				{
					var left = TypeDescriptor.GetProperties(item.GetType())[Left];
					// Returning inside the try still runs the finally, which ends the transaction
					// with the values already set.
					if (left == null)
						return CommandStatus.NoError;

					left.SetValue(item, Validate(item, item.Left + deltaPos, Left, isIndependent));
				}
			}
			finally
			{
				designer.EndTransaction();
			}

			return CommandStatus.NoError;
		}

		/// <summary>
		/// Vertical twin of OnCenterHorizontally: it uses Top, Height and the component height, and
		/// sorts with LocationTopComparer.
		/// </summary>
		[UICommand(StandardCommandSet, (int)GroupPageCommandIDs.CenterVertically, "UpdateOnCenter")]
		protected CommandStatus OnCenterVertically(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;

			var designer = _designer as ReportComponentDesigner;
			if (DesignerHost == null || SelectionService == null || designer == null)
				return CommandStatus.NoError;

			if (SelectionService.GetSelectedComponents().Count < 1)
			{
				Trace.TraceError("Invalid selection");
				return CommandStatus.NoError;
			}

			var referenceItem = SelectionService.PrimarySelection as ReportItem;
			if (referenceItem == null)
				return CommandStatus.NoError;

			designer.StartTransaction();
			try
			{
				var items = GetSortedItems(LocationTopComparer.Instance);
				if (items == null || items.Count == 0)
					return CommandStatus.NoError;

				float minLocation = -1, maxEdge = -1;
				foreach (var item in items)
				{
					if (minLocation < 0 || minLocation > item.Top.ToTwips())
						minLocation = item.Top.ToTwips();

					var itemBottom = item.Top.ToTwips() + item.Height.ToTwips();
					if (maxEdge < 0 || maxEdge < itemBottom)
						maxEdge = itemBottom;
				}

				var totalHeight = maxEdge - minLocation;
				if (totalHeight < 0)
					return CommandStatus.NoError;

				var componentHeight = GetComponentSize().Height;
				var deltaPos = Length.FromTwips((componentHeight.ToTwips() - totalHeight) / 2 - items[0].Top.ToTwips(),
				                                componentHeight.OriginalUnit);

				var isIndependent = Utils.IsFplReport(designer.Component);
				foreach (var item in items)
				{
					var top = TypeDescriptor.GetProperties(item.GetType())[Top];
					if (top == null)
						return CommandStatus.NoError;

					top.SetValue(item, Validate(item, item.Top + deltaPos, Top, isIndependent));
				}
			}
			finally
			{
				designer.EndTransaction();
			}

			return CommandStatus.NoError;
		}

		/// <summary>
		/// Area the selection is centered in; virtual so a subclass can supply a different size,
		/// and an empty DesignSize when the designer cast fails.
		/// </summary>
		protected virtual DesignSize GetComponentSize()
		{
			var designer = _designer as ReportComponentDesigner;
			return designer == null ? new DesignSize() : new DesignSize(designer.ComponentWidth, designer.ComponentHeight);
		}

		/// <summary>
		/// Enabled only when two or more components are selected and the primary selection is not
		/// this container; the same rule gates every align, size and spacing command.
		/// </summary>
		CommandState UpdateOnAlign(int cookie)
		{
			var isEnabled = false;
			if (_designer != null && SelectionService != null && SelectionService.SelectionCount > 1 && SelectionService.PrimarySelection != Component)
				isEnabled = true;
			return new CommandState(true, isEnabled);
		}

		/// <summary>
		/// Enabled when every selected component passes CanDeleteComponent and none of them is this
		/// container's own component.
		/// </summary>
		CommandState UpdateOnDelete(int cookie)
		{
			var isEnabled = false;
			if (SelectionService != null && SelectionService.SelectionCount > 0)
			{
				var masterContentService = GetService(typeof(IMasterContentService)) as IMasterContentService;
				isEnabled = SelectionService.GetSelectedComponents()
					.Cast<object>()
					.All(item => Utils.CanDeleteComponent(masterContentService, item) && item != _designer.Component);
			}
			return new CommandState(true, isEnabled);
		}

		/// <summary>
		/// Centering accepts a single selection, but every selected component must be a report item
		/// and the primary must not be the container.
		/// </summary>
		CommandState UpdateOnCenter(int cookie)
		{
			var isEnabled = false;
			if (SelectionService != null && SelectionService.SelectionCount > 0 && SelectionService.PrimarySelection != Component)
			{
				isEnabled = true;
				foreach (var item in SelectionService.GetSelectedComponents())
				{
					if (!(item is ReportItem))
					{
						isEnabled = false;
						break;
					}
				}
			}
			return new CommandState(true, isEnabled);
		}

		/// <summary>
		/// Copy and cut require every selected component to pass CanCutCopyComponent and the
		/// primary not to be this container.
		/// </summary>
		CommandState UpdateCopyCutStatus(int cookie)
		{
			bool isEnabled = false;
			if (SelectionService != null && SelectionService.SelectionCount > 0 && SelectionService.PrimarySelection != Component)
			{
				var masterContentService = GetService(typeof(IMasterContentService)) as IMasterContentService;
				isEnabled = SelectionService.GetSelectedComponents().Cast<object>().All(item => Utils.CanCutCopyComponent(masterContentService, item));
			}
			return new CommandState(true, isEnabled);
		}

		/// <summary>
		/// Each selected component must be a report item whose parent's designer is a container
		/// designer; the first one that fails disables the command.
		/// </summary>
		CommandState UpdateChangeZindexStatus(int cookie)
		{
			var isEnabled = false;
			if (SelectionService != null && SelectionService.SelectionCount > 0 && DesignerHost != null)
			{
				isEnabled = true;
				foreach (var selectedComponent in SelectionService.GetSelectedComponents())
				{
					if (!(selectedComponent is ReportItem item && item.Parent != null && DesignerHost.GetDesigner(item.Parent) is IReportItemContainerDesigner))
					{
						isEnabled = false;
						break;
					}
				}
			}
			return new CommandState(true, isEnabled);
		}

		/// <summary>
		/// Paste is enabled from the clipboard's content category alone, without deserializing
		/// anything.
		/// </summary>
		CommandState UpdatePasteStatus(int cookie)
		{
			var isEnabled = DataObjectService != null && DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(), DataObjectNavigator.Category.ReportItem);
			return new CommandState(true, isEnabled);
		}

		/// <summary>
		/// The first non-null lookup result is cached in the field; a null result is not stored, so
		/// the lookup repeats on the next access.
		/// </summary>
		protected System.ComponentModel.Design.IDesignerHost DesignerHost => _host ?? (_host = GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost);
		protected ICoreSelectionTrackService SelectionService => _selectionService ?? (_selectionService = GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService);
		protected IDataObjectService DataObjectService => _dataObjectService ?? (_dataObjectService = GetService(typeof(IDataObjectService)) as IDataObjectService);
		protected CoreTransactionService TransactionService => _transactionService ?? (_transactionService = GetService(typeof(CoreTransactionService)) as CoreTransactionService);

		/// <summary>
		/// Groups the selected report items by parent so each container reorders its own children
		/// in one MoveItems call; items without a parent are skipped. The whole move runs in one
		/// transaction, committed when any group moved and cancelled otherwise. Without a
		/// transaction service, the changes run with no transaction.
		/// </summary>
		void MoveInZorder(bool front)
		{
			if (SelectionService == null || SelectionService.SelectionCount == 0 || DesignerHost == null)
			{
				return;
			}

			// Keyed by parent container; each value is the DesignerSelection that collects that
			// parent's selected items.
			var propList = new Hashtable();
			var objList = SelectionService.GetSelectedComponents();

			System.ComponentModel.Design.DesignerTransaction ds = null;
			if (TransactionService != null)
				ds = TransactionService.CreateTransaction(Guid.NewGuid().ToString());

			var commit = false;

			try
			{
				foreach (var item in from item in objList.OfType<ReportItem>() where item.Parent != null select item)
				{
					var designerSelection = propList[item.Parent] as DesignerSelection;
					if (designerSelection == null)
					{
						designerSelection = new DesignerSelection(item.Parent);
						propList.Add(item.Parent, designerSelection);
					}

					designerSelection.SelectedItems.Add(item);
				}

				foreach (DesignerSelection designerSelection in propList.Values)
				{
					if (MoveDesignerItems(designerSelection, front))
						commit = true;
				}
			}
			finally
			{
				// Cancel runs when no group moved, or when an exception escaped before any move
				// set commit.
				if (ds != null && commit)
					ds.Commit();
				else if (ds != null)
					ds.Cancel();
			}
		}

		/// <summary>
		/// Pairs one parent container with its selected items, in the order the selection service
		/// enumerated them.
		/// </summary>
		sealed class DesignerSelection
		{
			public DesignerSelection(IReportComponentContainer container)
			{
				Container = container;
				SelectedItems = new List<ReportItem>();
			}

			public IReportComponentContainer Container { get; private set; }
			public List<ReportItem> SelectedItems { get; private set; }
		}

		/// <summary>
		/// Moves the group's items to the front or back of their container through
		/// ReportItemDesignerCollection. On success it invalidates this designer's glyph bounds so
		/// the view repaints. Returns false for a null group or container.
		/// </summary>
		bool MoveDesignerItems(DesignerSelection designerSelection, bool front)
		{
			if (designerSelection == null || designerSelection.Container == null)
				return false;

			var moveItems = false;

			var designer = _designer as ReportComponentDesigner;
			if (designer != null)
			{
				moveItems = ReportItemDesignerCollection.MoveItems(designerSelection.Container as IRdlContainer, designerSelection.SelectedItems, front);

				if (moveItems && designer.BehaviorService != null)
					designer.BehaviorService.Invalidate(designer.ControlGlyph.Bounds);
			}

			return moveItems;
		}

		/// <summary>
		/// Keeps report items whose designers this container contains, then sorts them when a
		/// comparer is given; otherwise the input order is kept.
		/// </summary>
		protected IList<ReportItem> GetSortedItems(IComparer<ReportItem> comparer, ICollection items)
		{
			var list = new List<ReportItem>();
			foreach (var item in items.OfType<ReportItem>())
			{
				if (DesignerHost.GetDesigner(item) is ReportItemDesigner designer && _designer.Contains(designer))
					list.Add(item);
			}

			if (comparer != null)
				list.Sort(comparer);

			return list;
		}

		/// <summary>
		/// Applies the same filter and sort to the current selection; callers check
		/// SelectionService for null first.
		/// </summary>
		IList<ReportItem> GetSortedItems(IComparer<ReportItem> comparer)
		{
			return GetSortedItems(comparer, SelectionService.GetSelectedComponents());
		}

		/// <summary>
		/// Orders the primary selection before every other item and treats all other pairs as
		/// equal, so the spacing anchor lands at index 0. List.Sort is not stable, so the order
		/// among the other items is not preserved. The primary is captured at construction, so a
		/// new comparer is made per command.
		/// </summary>
		sealed class SelectionComaparer : IComparer<ReportItem>
		{
			private readonly object _selectedItem;
			public SelectionComaparer(System.ComponentModel.Design.ISelectionService SelectionService)
			{
				_selectedItem = SelectionService.PrimarySelection;
			}

			public int Compare(ReportItem x, ReportItem y)
			{
				if (x.Equals(y))
					return 0;

				if (x == _selectedItem)
					return -1;

				if (y == _selectedItem)
					return 1;

				return 0;
			}
		}

		/// <summary>
		/// Serializes the selected report items that pass CanCutCopyComponent into one collection,
		/// marks the primary and puts the collection on the clipboard. With
		/// deleteAfterSerialization, each item is deleted right after it is serialized and the
		/// selection moves to GetComponentForSelection. A refused delete returns false at once, and
		/// nothing reaches the clipboard. Returns true only when at least one item was collected.
		/// </summary>
		bool SerializeSelected(bool deleteAfterSerialization)
		{
			if (SelectionService == null)
				return false;
			var data = new SerializedReportItemCollection();
			var masterContentService = GetService(typeof(IMasterContentService)) as IMasterContentService;
			foreach (var item in SelectionService.GetSelectedComponents().OfType<ReportItem>().Where(item => Utils.CanCutCopyComponent(masterContentService, item)))
			{
				var sitem = new SerializedReportItem(item);
				data.Add(sitem);

				if (item == SelectionService.PrimarySelection)
					data.PrimarySelection = sitem;

				if (deleteAfterSerialization)
				{
					if (!_designer.Delete(item))
						return false;
					Utils.DestroyRecursively(DesignerHost, item);
					IComponent componentForSelection = GetComponentForSelection();
					SelectionService.SetSelectedComponents(new[] { componentForSelection }, System.ComponentModel.Design.SelectionTypes.Replace);
				}
			}

			if (data.Count == 0)
				return false;

			// With copy set to false, Clipboard.SetDataObject does not keep the data after this
			// application exits.
			Clipboard.SetDataObject(data, false);
			return true;
		}

		/// <summary>
		/// Chooses what to select after items are removed. The first choice is a direct child
		/// designer's active component, then the last active item in a composite designer's
		/// container glyphs, then the page or the container itself.
		/// </summary>
		IComponent GetComponentForSelection()
		{
			if (_designer is IReportItemContainerDesigner containerDesigner && containerDesigner.Designers != null && containerDesigner.Designers.Count > 0)
			{
				// FirstOrDefault yields null when no child component counts as active.
				return containerDesigner.Designers.OfType<ReportItemDesigner>().Select(y => y.Component).FirstOrDefault(x => Utils.IsActiveItem(x as ReportItem));
			}

			if (_designer is CompositeReportItemDesignerBase compDesigner)
			{
				// Gathers active items from every container glyph and takes the last one. With
				// none, a fixed page designer selects its active page descriptor and any other
				// composite designer selects its own component.
				var allItems = (from g in compDesigner.ContainerGlyphs.OfType<ContainerGlyph>() from item in g.Container.ReportItems where Utils.IsActiveItem(item) select item).ToList();

				var count = allItems.Count;
				return count > 0 ? allItems[count - 1] : (compDesigner is FixedPageDesigner designer ? (IComponent)designer.ActivePageDescriptor : compDesigner.Component);
			}

			// Falls back to the designer's own component, or null when it is not an active report
			// item.
			return Utils.IsActiveItem(_designer.Component as ReportItem) ? _designer.Component : null;
		}

		void DeserializeClipboard()
		{
			var designer = _designer as ReportComponentDesigner; // designer cast
			if (designer == null)
				return;

			var container = _designer.Component as IRdlContainer;//component cast
			if (container == null)
				return;

			// A category check runs first; the navigator then confirms the payload type before its
			// data is used.
			if (DataObjectService == null || !DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(), DataObjectNavigator.Category.ReportItem))
				return;

			var navigator = DataObjectService.GetDataObjectNavigator(Clipboard.GetDataObject());
			if (navigator == null || navigator.ObjectType != typeof(SerializedReportItemCollection))
				return;

			if (!(navigator.SerializedData is SerializedReportItemCollection data))
				return;

			var isModified = false;
			designer.StartTransaction();

			// Validation is suppressed while items are added and positioned, and the earlier value
			// is restored in finally.
			var suppressValidation = designer.SuppressValidation;
			designer.SuppressValidation = true;
			var ri = new List<ReportItem>();
			try
			{
				ReportItem proxy = null;
				var index = 0;
				for (var i = 0; i < data.Count; i++)
				{
					var sitem = data[i];
					// Deserialize receives the container as target; proxy is recorded before the
					// null check, so a primary that fails to deserialize leaves proxy null.
					var item = sitem.Deserialize(container);
					if (sitem == data.PrimarySelection)
						proxy = item;
					if (item == null)
						continue;
					// One content placeholder that this designer cannot accept clears the whole
					// list, so nothing is positioned or selected and EndTransaction receives
					// false.
					if (DesignerHost.GetDesigner(item) is ContentPlaceHolderDesigner && !Utils.CanAcceptContentPlaceHolders(DesignerHost, designer))
					{
						ri.Clear();
						break;
					}
					ri.Add(item);
				}
				// index stays 0 when there is no primary to locate among the pasted items.
				if (proxy != null)
					index = ri.IndexOf(proxy);
				if (ri.Count > 0)
				{
					PositionItems(ri, index, null);
					designer.BehaviorService.Invalidate(designer.ControlGlyph.Bounds);
					// Selects all pasted items, then issues a MouseDown selection of the pasted
					// primary alone.
					SelectionService.SetSelectedComponents(ri, System.ComponentModel.Design.SelectionTypes.Replace);
					SelectionService.SetSelectedComponents(new[] { proxy }, System.ComponentModel.Design.SelectionTypes.MouseDown);
					isModified = true;
				}
			}
			finally
			{
				designer.SuppressValidation = suppressValidation;
				designer.EndTransaction(isModified);
			}

			if (!isModified)
				return;

			// Grows the container so every pasted item fits. The loop takes the furthest right and
			// bottom edges in twips, using the fixed size where one applies. Example: items at
			// (0,0) sized 1440x720 and at (2000,100) sized 500x500 need 2500 by 720 twips.
			var containerDesigner = _designer as ReportItemContainerDesigner; // container designer cast
			if (containerDesigner == null || containerDesigner.Designers == null)
				return;
			var size = new SizeF();
			foreach (var item in ri)
			{
				var itemSize = Utils.IsFixedSizeApplicable(item)
					? Utils.GetFixedSize(item, new DesignSize(item.Width, item.Height))
					: new DesignSize(item.Width, item.Height);
				size = new SizeF(Math.Max(size.Width, item.Left.ToTwips() + itemSize.Width.ToTwips()),
				                 Math.Max(size.Height, item.Top.ToTwips() + itemSize.Height.ToTwips()));
			}

			var requiredSize = new DesignSize(
				Length.FromTwips(size.Width, designer.ComponentWidth.OriginalUnit),
				Length.FromTwips(size.Height, designer.ComponentHeight.OriginalUnit));
			// Bounds are ensured from the origin to the required size, expressed in the
			// container's own units.
			containerDesigner.Designers.EnsureBounds(DesignPoint.Empty, requiredSize);
		}

		/// <summary>
		/// Moves the items as one block to a free spot. Paster.Paste receives their rectangles, the
		/// primary index, the container area, the other children as obstacles and the grid spacing
		/// as minimum step. It returns one offset, which is added to every item's Left and Top
		/// through Validate.
		/// </summary>
		public void PositionItems(ICollection<ReportItem> items, int primarySelectionIndex, Glyph glyph)
		{
			var designer = _designer as ReportComponentDesigner;
			if (designer == null)
				return;

			var paste = items.Select(item => ItemToRectangleF(item));
			var containerChildren = GetContainerChildren(glyph);

			// Children not among the pasted items become obstacles; Except compares them by
			// equality with the pasted set.
			var obs = containerChildren.Except(items).Select(item => ItemToRectangleF(item));
			var min = designer.ReportDesigner.GridSpacing.ToTwips();
			var containerSize = designer.GetVisibleArea();
			// The visible area is preferred; GetContainerSize is the fallback when it is empty.
			if (containerSize.IsEmpty)
				containerSize = GetContainerSize(glyph);
			var delta = Paster.Paste(paste, primarySelectionIndex, containerSize, obs, new SizeF(min, min), 0f);
			var dx = Length.FromTwips(delta.Width, designer.ComponentWidth.OriginalUnit);
			var dy = Length.FromTwips(delta.Height, designer.ComponentHeight.OriginalUnit);

			var isIndependent = Utils.IsFplReport(designer.Component);
			foreach (var item in items.Where(item => item != null))
			{
				var properties = TypeDescriptor.GetProperties(item.GetType());

				var left = properties[Left];
				if (left != null)
					left.SetValue(item, Validate(item, item.Left + dx, Left, isIndependent));

				var top = properties[Top];
				if (top != null)
				{
					var value = Validate(item, item.Top + dy, Top, isIndependent);
					top.SetValue(item, value);
				}
			}
		}

		/// <summary>
		/// Converts to twips so every rectangle handed to Paster shares one unit.
		/// </summary>
		static RectangleF ItemToRectangleF(ReportItem item)
		{
			return new RectangleF(item.Left.ToTwips(), item.Top.ToTwips(), item.Width.ToTwips(), item.Height.ToTwips());
		}

		/// <summary>
		/// Fallback paste area, the component's full size in twips; the glyph parameter exists for
		/// overrides.
		/// </summary>
		protected virtual SizeF GetContainerSize(Glyph glyph)
		{
			var designer = _designer as ReportComponentDesigner;
			return designer == null ? SizeF.Empty : new SizeF(designer.ComponentWidth.ToTwips(), designer.ComponentHeight.ToTwips());
		}

		/// <summary>
		/// Children the pasted items must avoid; empty when the component is not a component
		/// container.
		/// </summary>
		protected virtual IEnumerable<ReportItem> GetContainerChildren(Glyph glyph)
		{
			var designer = _designer as ReportComponentDesigner;
			if (designer == null)
				return new ReportItem[0];

			var container = designer.Component as IReportComponentContainer;
			return container == null ? new ReportItem[0] : container.Components.OfType<ReportItem>();
		}

		/// <summary>
		/// The reference getters read the primary selection; a primary that is not a report item
		/// yields default, and Format stops if the value it gets IsUndefined.
		/// </summary>
		Length GetBottom()
		{
			var signleSelection = SelectionService.PrimarySelection as ReportItem;
			return signleSelection != null ? signleSelection.Top + signleSelection.Height : default;
		}

		Length GetTop()
		{
			var singleSelection = SelectionService.PrimarySelection as ReportItem;
			return singleSelection != null ? singleSelection.Top : default;
		}

		Length GetLeft()
		{
			var singleSelection = SelectionService.PrimarySelection as ReportItem;
			return singleSelection != null ? singleSelection.Left : default;
		}

		Length GetRight()
		{
			var singleSelection = SelectionService.PrimarySelection as ReportItem;
			return singleSelection != null ? singleSelection.Left + singleSelection.Width : default;
		}

		Length GetMiddle()
		{
			var singleSelection = SelectionService.PrimarySelection as ReportItem;
			return singleSelection != null ? singleSelection.Top + Length.FromTwips(singleSelection.Height.ToTwips() / 2, singleSelection.Height.OriginalUnit) : default;
		}

		Length GetCenter()
		{
			var singleSelection = SelectionService.PrimarySelection as ReportItem;
			return singleSelection != null ? singleSelection.Left + Length.FromTwips(singleSelection.Width.ToTwips() / 2, singleSelection.Width.OriginalUnit) : default;

		}

		Length GetWidth()
		{
			var singleSelection = SelectionService.PrimarySelection as ReportItem;
			return singleSelection != null ? singleSelection.Width : default;
		}

		Length GetHeight()
		{
			var singleSelection = SelectionService.PrimarySelection as ReportItem;
			return singleSelection != null ? singleSelection.Height : default;
		}

		/// <summary>
		/// Sorts the contained items by Left and derives one gap: the span from the first Left to
		/// the last Left, minus every width except the last, divided by count-1 and never below
		/// zero. Example: Lefts 0, 300 and 500 with widths of 100 each give (500-0-200)/2 = 150
		/// twips. Fewer than two items return an empty list, which stops Format.
		/// </summary>
		IList<ReportItem> GetEqualHorizontalSpace(out Length newValue)
		{
			newValue = default;
			var sortedItems = GetSortedItems(LocationLeftComparer.Instance);
			if (sortedItems.Count <= 1)
				return new ReportItem[0];

			float totalWidth = 0;
			for (var i = 0; i < sortedItems.Count; i++)
			{
				if (i != sortedItems.Count - 1)
					totalWidth += sortedItems[i].Width.ToTwips();
			}
			var equalSpace = sortedItems[sortedItems.Count - 1].Left.ToTwips() - sortedItems[0].Left.ToTwips() - totalWidth;

			newValue = Length.FromTwips(Math.Max(0, equalSpace / (sortedItems.Count - 1)), sortedItems[0].Left.OriginalUnit);

			return sortedItems;
		}

		/// <summary>
		/// Vertical twin of GetEqualHorizontalSpace, using Top and Height.
		/// </summary>
		IList<ReportItem> GetEqualVerticalSpace(out Length newValue)
		{
			newValue = default;
			var sortedItems = GetSortedItems(LocationTopComparer.Instance);
			if (sortedItems.Count <= 1)
				return new ReportItem[0];

			float totalHeight = 0;
			for (var i = 0; i < sortedItems.Count; i++)
			{
				if (i != sortedItems.Count - 1)
					totalHeight += sortedItems[i].Height.ToTwips();
			}
			var equalSpace = sortedItems[sortedItems.Count - 1].Top.ToTwips() - sortedItems[0].Top.ToTwips() - totalHeight;

			newValue = Length.FromTwips(Math.Max(0, equalSpace / (sortedItems.Count - 1)), sortedItems[0].Top.OriginalUnit);

			return sortedItems;
		}

		/// <summary>
		/// Step for spacing increase and decrease: the report designer's minimal sizing increment,
		/// or DefaultIncrease when that is undefined. Items come back with the primary first so it
		/// serves as anchor.
		/// </summary>
		IList<ReportItem> GetSpaceEnum(out Length newValue)
		{
			// delta choice
			var designer = _designer as ReportComponentDesigner;
			newValue = designer != null ? designer.ReportDesigner.MinimalSizingIncrement : (Length)(string)null;
			if (newValue.IsUndefined)
				newValue = DefaultIncrease;

			return GetSortedItems(new SelectionComaparer(SelectionService));
		}

		/// <summary>
		/// Next item's Left in the equal-space walk: this item's right edge plus the gap. Format
		/// calls it after the item was moved, so it uses the item's new Left.
		/// </summary>
		static Length UpdateHorizontalSpace(ReportItem item, Length newValue)
		{
			return item == null ? new Length() : newValue + item.Left + item.Width;
		}

		static Length UpdateVerticalSpace(ReportItem item, Length newValue)
		{
			return item == null ? new Length() : newValue + item.Top + item.Height;
		}

		static Length SetBottom(ReportItem item, Length newValue)
		{
			return item == null ? new Length() : newValue - item.Height;
		}

		static Length SetRight(ReportItem item, Length newValue)
		{
			return item == null ? new Length() : newValue - item.Width;
		}

		static Length SetMiddle(ReportItem item, Length newValue)
		{
			return item == null ? new Length() : newValue - Length.FromTwips(item.Height.ToTwips() / 2, item.Height.OriginalUnit);
		}

		static Length SetCenter(ReportItem item, Length newValue)
		{
			return item == null ? new Length() : newValue - Length.FromTwips(item.Width.ToTwips() / 2, item.Width.OriginalUnit);
		}

		/// <summary>
		/// Returns the value unchanged. As the spacing walk's adjuster, it keeps sum equal to the
		/// step for every item.
		/// </summary>
		static Length Self(ReportItem item, Length newValue)
		{
			return newValue;
		}

		/// <summary>
		/// Applies the new width with the item's current height to the designer's maximal size and
		/// then its minimal size; the minimal size is applied last, so it wins on conflict.
		/// </summary>
		Length RestrictWidth(ReportItem item, Length newValue)
		{
			var designer = DesignerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
				return newValue;
			var itemSize = new DesignSize(newValue, item.Height);
			itemSize = Utils.RestrictAtMaxSize(designer, itemSize, designer.MaximalSize);
			itemSize = Utils.RestrictAtMinSize(itemSize, designer.MinimalSize);

			return itemSize.Width;
		}

		Length RestrictHeight(ReportItem item, Length newValue)
		{
			var designer = DesignerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
				return newValue;

			var itemSize = new DesignSize(item.Width, newValue);
			itemSize = Utils.RestrictAtMaxSize(designer, itemSize, designer.MaximalSize);
			itemSize = Utils.RestrictAtMinSize(itemSize, designer.MinimalSize);

			return itemSize.Height;
		}

		/// <summary>
		/// Caps the new Left at the designer's maximal location; the lower bound is left to
		/// Validate.
		/// </summary>
		Length RestrictLeft(ReportItem itemAnchor, ReportItem item, Length newValue)
		{
			var designer = DesignerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
				return newValue;

			var itemPoint = new DesignPoint(newValue, item.Top);
			itemPoint = Utils.RestrictAtMaxLocation(itemPoint, designer.MaximalLocation);

			return itemPoint.Left;
		}

		Length RestrictTop(ReportItem itemAnchor, ReportItem item, Length newValue)
		{
			var designer = DesignerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
				return newValue;

			var itemPoint = new DesignPoint(item.Left, newValue);
			itemPoint = Utils.RestrictAtMaxLocation(itemPoint, designer.MaximalLocation);

			return itemPoint.Top;
		}

		/// <summary>
		/// Items above the anchor move up by the step and all others, level ones included, move
		/// down; the result is capped at the maximal location. Example with a 180-twip step and the
		/// anchor at Top 500: an item at 1000 goes to 1180, and one at 200 goes to 20.
		/// </summary>
		Length IncreaseVerticalSpace(ReportItem itemAnchor, ReportItem item, Length newValue)
		{
			if (itemAnchor == null || item == null)
				return new Length();

			var result = item.Top < itemAnchor.Top ? Length.Subtract(item.Top, newValue) : item.Top + newValue;

			var designer = DesignerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
				return result;

			var itemPoint = new DesignPoint(item.Left, result);
			itemPoint = Utils.RestrictAtMaxLocation(itemPoint, designer.MaximalLocation);

			return itemPoint.Top;
		}

		Length IncreaseHorizontalSpace(ReportItem itemAnchor, ReportItem item, Length newValue)
		{
			if (itemAnchor == null || item == null)
				return new Length();

			var result = item.Left < itemAnchor.Left ? Length.Subtract(item.Left, newValue) : item.Left + newValue;

			var designer = DesignerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
				return result;

			var itemPoint = new DesignPoint(result, item.Top);
			itemPoint = Utils.RestrictAtMaxLocation(itemPoint, designer.MaximalLocation);

			return itemPoint.Left;
		}

		/// <summary>
		/// Items level with the anchor keep their Top; items above move down by the step and items
		/// below move up, capped at the maximal location.
		/// </summary>
		Length DecreaseVerticalSpace(ReportItem itemAnchor, ReportItem item, Length newValue)
		{
			if (itemAnchor == null || item == null)
				return new Length();
			if (item.Top == itemAnchor.Top)
				return item.Top;

			var result = item.Top < itemAnchor.Top ? item.Top + newValue : Length.Subtract(item.Top, newValue);

			var designer = DesignerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
				return result;

			var itemPoint = new DesignPoint(item.Left, result);
			itemPoint = Utils.RestrictAtMaxLocation(itemPoint, designer.MaximalLocation);

			return itemPoint.Top;
		}

		Length DecreaseHorizontalSpace(ReportItem itemAnchor, ReportItem item, Length newValue)
		{
			if (itemAnchor == null || item == null)
				return new Length();
			if (item.Left == itemAnchor.Left)
				return item.Left;

			var result = item.Left < itemAnchor.Left ? item.Left + newValue : Length.Subtract(item.Left, newValue);

			var designer = DesignerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
				return result;

			var itemPoint = new DesignPoint(result, item.Top);
			itemPoint = Utils.RestrictAtMaxLocation(itemPoint, designer.MaximalLocation);

			return itemPoint.Left;
		}

		/// <summary>
		/// Ignores the gap, so the next item starts exactly at this item's right edge.
		/// </summary>
		static Length RemoveHorizontalSpace(ReportItem item, Length newValue)
		{
			return item == null ? new Length() : item.Left + item.Width;
		}

		static Length RemoveVerticalSpace(ReportItem item, Length newValue)
		{
			return item == null ? new Length() : item.Top + item.Height;
		}

		/// <summary>
		/// On fixed page reports, Left and Top are capped so the item fits inside the page minus
		/// its margins. Afterwards any negative value becomes the culture's zero length, or
		/// Length.Zero without a component designer.
		/// </summary>
		Length Validate(ReportItem item, Length suggestedValue, string propertyName, bool isFplReport)
		{
			if (isFplReport)
			{
				// validate fixed page report item bounds
				var reportDesigner = GetReportDesigner();
				switch (propertyName)
				{
					case Left:
						// Example: an 8.5in page with 1in left and right margins and a 2in wide
						// item allows a Left of at most 4.5in.
						var maxX = reportDesigner.PageSizeInternal.Width - reportDesigner.Margins.Left - reportDesigner.Margins.Right - item.Width;
						if (suggestedValue > maxX)
							suggestedValue = maxX;
						break;

					case Top:
						var maxY = reportDesigner.PageSizeInternal.Height - reportDesigner.Margins.Top - reportDesigner.Margins.Bottom - item.Height;
						if (suggestedValue > maxY)
							suggestedValue = maxY;
						break;
				}
			}

			// can't go below 0 -> cut it off
			if (suggestedValue.ToTwips() < 0)
			{
				Trace.TraceWarning("Adjusting negative length value");
				var designer = _designer as ReportComponentDesigner;
				return designer == null ? Length.Zero : designer.DesignerCultureService.ZeroLength;
			}

			return suggestedValue;
		}

		/// <summary>
		/// Reaches the report designer through the root PageReport; returns null when the root is
		/// not a PageReport.
		/// </summary>
		ReportDesigner GetReportDesigner()
		{
			var page = DesignerHost.RootComponent as PageReport;
			return page == null ? null : DesignerHost.GetDesigner(page.Report) as ReportDesigner;
		}

		/// <summary>
		/// Callback shapes for the Format overloads. Adjusters map an item and a value to the value
		/// written, and incrementers also receive the anchor. Getters supply one reference value,
		/// and sorters return the items together with a shared value.
		/// </summary>
		delegate Length GetAdjustedValueCallback(ReportItem item, Length newValue);

		delegate Length GetIncrementedValueCallback(ReportItem itemAnchor, ReportItem item, Length newValue);

		delegate Length GetNewValueCallback();

		delegate IList<ReportItem> GetSortedCollectionCallback(out Length newValue);

		/// <summary>
		/// Reads one reference value, then writes the adjusted and validated value to propertyName
		/// on each selected report item held by this designer, inside one transaction. Needs at
		/// least two selected components; an undefined value stops it before the transaction
		/// starts.
		/// </summary>
		void Format(string propertyName, GetNewValueCallback newValueCallback, GetAdjustedValueCallback getAdjustedValueCallback)
		{
			var designer = _designer as ReportComponentDesigner;
			if (DesignerHost == null || SelectionService == null || designer == null)
				return;

			var items = SelectionService.GetSelectedComponents();
			if (items.Count <= 1)
			{
				Trace.TraceError("Invalid selection");
				return;
			}

			var newValue = newValueCallback.Invoke();
			if (newValue.IsUndefined)
				return;

			designer.StartTransaction();
			try
			{
				var isIndependent = Utils.IsFplReport(designer.Component);
				foreach (var item in items.OfType<ReportItem>())
				{
					if (DesignerHost.GetDesigner(item) is ReportItemDesigner designerItem && _designer.Contains(designerItem))
					{
						PropertyDescriptor pd;
						if ((pd = TypeDescriptor.GetProperties(item.GetType())[propertyName]) != null)
							pd.SetValue(item, Validate(item, getAdjustedValueCallback.Invoke(item, newValue), propertyName, isIndependent));
					}
				}
			}
			finally
			{
				designer.EndTransaction();
			}
		}

		/// <summary>
		/// Walks the sorted items in order. Index 0 is the anchor and is never written. Each later
		/// item gets incrementCallback(anchor, item, sum), validated, and sum is then recomputed by
		/// adjustedValueCallback. A missing property descriptor ends the walk early and keeps the
		/// earlier writes.
		/// </summary>
		void Format(string propertyName, GetSortedCollectionCallback newValueCallback, GetIncrementedValueCallback incrementCallback, GetAdjustedValueCallback adjustedValueCallback)
		{
			var designer = _designer as ReportComponentDesigner;
			if (DesignerHost == null || SelectionService == null || designer == null)
				return;

			if (SelectionService.GetSelectedComponents().Count <= 1)
			{
				Trace.TraceError("Invalid selection");
				return;
			}

			var sum = new Length();

			var sortedCollection = newValueCallback.Invoke(out var newValue);
			if (newValue.IsUndefined)
				return;
			if (sortedCollection == null || sortedCollection.Count == 0)
				return;

			designer.StartTransaction();
			try
			{
				var isIndependent = Utils.IsFplReport(designer.Component);
				for (var i = 0; i < sortedCollection.Count; i++)
				{
					var pd = TypeDescriptor.GetProperties(sortedCollection[i].GetType())[propertyName];
					if (pd == null)
						return;

					if (i > 0)
						pd.SetValue(sortedCollection[i], Validate(sortedCollection[i], incrementCallback.Invoke(sortedCollection[0], sortedCollection[i], sum), propertyName, isIndependent));

					// Runs after the write, so the equal-space adjusters use the item's updated
					// position when placing the next one.
					sum = adjustedValueCallback.Invoke(sortedCollection[i], newValue);
				}
			}
			finally
			{
				designer.EndTransaction();
			}
		}
	}
}
