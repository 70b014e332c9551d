/*
 * Keeps a worksheet's form controls in step across three stores: the drawing shape list, a VML
 * drawing and an "x14" controls part. Alongside these it holds the ControlState records and the
 * ShapeBinding links that tie one control's pieces together. AddControl and RemoveControl add or
 * remove one binding's shape, VML shape, control item, state and link. SyncGroupedControls
 * rebuilds the links by matching each control item, through its numeric id, to a top-level shape
 * and a VML shape. Ids with no top-level shape are logged and then removed from all three stores.
 * Callers fill ControlsByName before syncing.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Forms;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using ControlItem = GrapeCity.Documents.Excel.Drawing.ControlItem; // two imported namespaces hold this name: the one this file means
using ShapeBinding = GrapeCity.Documents.Excel.Forms.ShapeBinding; // two imported namespaces hold this name: the one this file means
using TwoCellAnchor = GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
	internal class ControlsSynchronizer : IShapeContainer, IControlsHost
	{
		public ControlsSynchronizer(Worksheet4 worksheet)
		{
			// Starts from the ShapeItems list of the worksheet's drawing objects; VmlDrawing and
			// ControlsPart start null and are created on the first add.
			this.Shapes = ((DrawingContext)worksheet).DrawingObjects.ShapeItems;
		}

		public VmlDrawing2 VmlDrawing
		{
			get
			{
				return this.vmlDrawing;
			}
			set
			{
				this.vmlDrawing = value;
			}
		}

		public IList<AnchoredShape> Shapes
		{
			get
			{
				return this.shapes;
			}
			set
			{
				this.shapes = value;
			}
		}

		public ItemGroup ControlsPart
		{
			get
			{
				return this.controlsPart;
			}
			set
			{
				this.controlsPart = value;
			}
		}

		/// <summary>
		/// Filled by callers; SyncGroupedControls links only items whose Label is a key here.
		/// </summary>
		public Dictionary<string, ControlState> ControlsByName
		{
			get
			{
				return this.controlsByName;
			}
		}

		public List<ControlState> Controls
		{
			get
			{
				return this.controls;
			}
		}

		public List<ShapeBinding> ControlLinks
		{
			get
			{
				return this.controlLinks;
			}
		}

		/// <summary>
		/// Puts the binding's pieces into all three stores, then records its state and link;
		/// RemoveControl undoes the same steps in the same order.
		/// </summary>
		public void AddControl(ShapeBinding binding)
		{
			this.AddShape(binding.ModelShape);
			this.AddVmlShape(binding.VmlShape);
			this.AddControlItem(binding.ClientAnchor);
			this.Controls.Add(binding.ControlState);
			this.ControlLinks.Add(binding);
		}

		private void AddShape(AnchoredShape shape)
		{
			if (this.Shapes == null)
			{
				this.Shapes = new List<AnchoredShape>();
			}
			IList<AnchoredShape> shapeList = this.Shapes;
			// Each added shape gets a fresh ShapeGroup2 parent whose reference, tagged "a14",
			// points back at the shape as a two-cell or one-cell anchor; any other anchor kind is
			// left without one.
			ShapeGroup2 parent = new ShapeGroup2();
			shape.Parent = parent;
			shapeList.Add(shape);
			ShapeReference3 reference = new ShapeReference3
			{
				Identifier = "a14"
			};
			parent.Reference = reference;
			parent.Container = new ShapeWrapper();
			if (shape is TwoCellAnchor)
			{
				reference.TwoCellAnchor = (TwoCellAnchor)shape;
				return;
			}
			if (shape is OneCellAnchor)
			{
				reference.OneCellAnchor = (OneCellAnchor)shape;
			}
		}

		private void AddVmlShape(VmlShape shape)
		{
			if (this.VmlDrawing == null)
			{
				this.VmlDrawing = new VmlDrawing2();
			}
			VmlDrawing2 drawing = this.VmlDrawing;
			VmlDrawing3 group = null;
			// Reuses the first group of kind ControlVmlDrawing and creates and appends one only
			// when none exists, so every VML shape added here lands in the same group.
			foreach (VmlDrawing3 candidate in drawing.ShapeGroups)
			{
				if (candidate.DrawingKind == VmlDrawingKind.ControlVmlDrawing)
				{
					group = candidate;
					break;
				}
			}
			if (group == null)
			{
				group = new VmlDrawing3();
				group.DrawingKind = VmlDrawingKind.ControlVmlDrawing;
				drawing.ShapeGroups.Add(group);
			}
			group.Shapes.Add(shape);
		}

		private void AddControlItem(ControlItem item)
		{
			if (this.ControlsPart == null)
			{
				this.ControlsPart = new ItemGroup();
			}
			ItemGroup part = this.ControlsPart;
			// Builds any missing link of the chain ControlsPart, WrappedGroup, First,
			// WrappedItems, then appends a new pair holding the item; both the group and the pair
			// are tagged "x14".
			if (part.WrappedGroup == null)
			{
				part.WrappedGroup = new RelationPair<ItemCollection>();
			}
			RelationPair<ItemCollection> wrappedGroup = part.WrappedGroup;
			wrappedGroup.Id = "x14";
			if (wrappedGroup.First == null)
			{
				wrappedGroup.First = new ItemCollection();
			}
			ItemCollection collection = wrappedGroup.First;
			if (collection.WrappedItems == null)
			{
				collection.WrappedItems = new List<RelationPair<ControlItem>>();
			}
			IList<RelationPair<ControlItem>> wrappedItems = collection.WrappedItems;
			RelationPair<ControlItem> pair = new RelationPair<ControlItem>();
			wrappedItems.Add(pair);
			pair.Id = "x14";
			pair.First = item;
		}

		/// <summary>
		/// Rebuilds ControlLinks from the controls part. If the controls part, shape list or VML
		/// drawing is missing, it returns before clearing and leaves the existing links in place.
		/// </summary>
		public void SyncGroupedControls()
		{
			if (this.ControlsPart == null)
			{
				return;
			}
			Dictionary<int, AnchoredShape> shapesById = this.BuildIdToShapeMap();
			if (shapesById == null)
			{
				return;
			}
			Dictionary<string, int> idsByName = this.BuildNameToIdMap();
			if (idsByName == null)
			{
				return;
			}
			Dictionary<int, VmlShape> vmlShapesById = this.BuildIdToVmlShapeMap(idsByName);
			if (vmlShapesById == null)
			{
				return;
			}
			this.ControlLinks.Clear();
			HashSet<int> unsupportedIds = new HashSet<int>();
			// Selected items and items whose Label has no ControlState are skipped. An item whose
			// ItemValue id has no entry in the top-level shape map is logged and queued for
			// removal; one with a shape but no VML shape is kept but gets no link.
			foreach (ControlItem item in this.ControlsPart)
			{
				ControlState state;
				if (!item.IsSelected && this.ControlsByName.TryGetValue(item.Label, out state))
				{
					int id = item.ItemValue;
					AnchoredShape shape;
					if (!shapesById.TryGetValue(id, out shape))
					{
						ControlsSynchronizer.Logger.LogWarning("Failed to load a grouped control (Id='" + id.ToString() + "'), which is not supported in this version. Please contact support to create a feature request for grouping Form controls.", new object[0]);
						unsupportedIds.Add(item.ItemValue);
					}
					else
					{
						VmlShape vmlShape;
						if (vmlShapesById.TryGetValue(id, out vmlShape))
						{
							this.ControlLinks.Add(new ShapeBinding(vmlShape, shape, state, item));
						}
					}
				}
			}
			// VmlDrawing is non-null here, because the VML map could only be built from it.
			this.RemoveUnsupportedControls(unsupportedIds, vmlShapesById);
		}

		/// <summary>
		/// Removes the queued ids from the controls part, then the shape list, then the VML groups,
		/// in that order.
		/// </summary>
		private void RemoveUnsupportedControls(HashSet<int> ids, Dictionary<int, VmlShape> vmlShapesById)
		{
			this.ControlsPart.RemoveItems(ids);
			ControlsSynchronizer.RemoveFromShapes(ids, this.Shapes);
			ControlsSynchronizer.RemoveVmlShapes(ids, this.VmlDrawing.ShapeGroups, vmlShapesById);
		}

		/// <summary>
		/// Removes, from every group and not only the control groups, the VML shape that the map
		/// gave for each queued id; ids without a VML shape are skipped.
		/// </summary>
		private static void RemoveVmlShapes(HashSet<int> ids, List<VmlDrawing3> groups, Dictionary<int, VmlShape> vmlShapesById)
		{
			foreach (int id in ids)
			{
				VmlShape vmlShape;
				if (vmlShapesById.TryGetValue(id, out vmlShape))
				{
					foreach (VmlDrawing3 group in groups)
					{
						group.Shapes.Remove(vmlShape);
					}
				}
			}
		}

		/// <summary>
		/// Walks the top-level list backward so that RemoveAt(i) does not shift shapes not yet
		/// visited. Only shapes with a parent and a group are examined. A group with no child list
		/// is dropped whole, and a group emptied by pruning is dropped too.
		/// </summary>
		private static void RemoveFromShapes(HashSet<int> ids, IList<AnchoredShape> shapeList)
		{
			for (int i = shapeList.Count - 1; i >= 0; i--)
			{
				AnchoredShape shape = shapeList[i];
				if (shape.Parent != null)
				{
					GroupedShape group = shape.Group;
					if (group != null)
					{
						List<ShapeBase3> children = group.Children;
						if (children == null)
						{
							shapeList.Remove(shape);
						}
						else
						{
							ControlsSynchronizer.RemoveFromChildren(ids, children, 0);
							if (children.Count == 0)
							{
								shapeList.RemoveAt(i);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Prunes recursively and allows nesting down to depth 16; anything deeper throws
		/// FormatException. A shape definition is removed when its text box Dpi is a queued id. A
		/// nested group is removed when it has no child list or when pruning leaves it empty.
		/// Example: a group holding two queued controls loses both children and is then removed by
		/// its caller.
		/// </summary>
		private static void RemoveFromChildren(HashSet<int> ids, List<ShapeBase3> children, int depth)
		{
			if (depth > 16)
			{
				throw new FormatException("Internal error: Inner GroupObject is too deep.");
			}
			for (int i = children.Count - 1; i >= 0; i--)
			{
				ShapeBase3 child = children[i];
				ShapeDefinition definition;
				if ((definition = (child as ShapeDefinition)) != null)
				{
					ShapeTextBox textBoxInfo = definition.TextBoxInfo;
					if (textBoxInfo != null)
					{
						ImageOptions textBox = textBoxInfo.TextBox;
						if (textBox != null)
						{
							int id = textBox.Dpi;
							if (ids.Contains(id))
							{
								children.RemoveAt(i);
							}
						}
					}
				}
				else
				{
					GroupedShape group;
					if ((group = (child as GroupedShape)) != null)
					{
						List<ShapeBase3> innerChildren = group.Children;
						if (innerChildren == null)
						{
							children.RemoveAt(i);
						}
						else
						{
							ControlsSynchronizer.RemoveFromChildren(ids, innerChildren, depth + 1);
							if (innerChildren.Count == 0)
							{
								children.RemoveAt(i);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps the text of every OoTextModel in a text box's Color items to that text box's Dpi,
		/// the id used by the other maps; when two shapes share a text, the later one wins. Returns
		/// null only when there is no shape list.
		/// </summary>
		private Dictionary<string, int> BuildNameToIdMap()
		{
			if (this.Shapes == null)
			{
				return null;
			}
			Dictionary<string, int> result = new Dictionary<string, int>();
			foreach (AnchoredShape shape in this.Shapes)
			{
				ImageOptions textBox = shape?.Definition?.TextBoxInfo?.TextBox;
				if (textBox != null)
				{
					ShapeItemList itemList = textBox.Color;
					if (itemList != null)
					{
						foreach (OoModelBase model in itemList.Items)
						{
							OoTextModel textModel;
							if ((textModel = (model as OoTextModel)) != null && textModel.Text != null)
							{
								result[textModel.Text] = textBox.Dpi;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Keys each top-level shape by its text box Dpi; shapes without a text box are skipped,
		/// and a repeated id keeps the later shape.
		/// </summary>
		private Dictionary<int, AnchoredShape> BuildIdToShapeMap()
		{
			if (this.Shapes == null)
			{
				return null;
			}
			Dictionary<int, AnchoredShape> dictionary = new Dictionary<int, AnchoredShape>();
			foreach (AnchoredShape shape in this.Shapes)
			{
				if (shape != null && shape.Definition != null && shape.Definition.TextBoxInfo != null && shape.Definition.TextBoxInfo.TextBox != null)
				{
					int id = shape.Definition.TextBoxInfo.TextBox.Dpi;
					dictionary[id] = shape;
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Only groups of kind ControlVmlDrawing are read. A VML shape is keyed by looking up its
		/// Name, or its Id when Name is null, in the name map. Failing that, a "_x0000_s" prefix is
		/// stripped and the rest parsed, so "_x0000_s1025" is keyed 1025.
		/// </summary>
		private Dictionary<int, VmlShape> BuildIdToVmlShapeMap(Dictionary<string, int> idsByName)
		{
			if (this.VmlDrawing == null)
			{
				return null;
			}
			Dictionary<int, VmlShape> dictionary = new Dictionary<int, VmlShape>();
			foreach (VmlDrawing3 group in this.VmlDrawing.ShapeGroups)
			{
				if (group.DrawingKind == VmlDrawingKind.ControlVmlDrawing)
				{
					foreach (VmlShape vmlShape in group.Shapes)
					{
						string text = vmlShape.Name;
						if (text == null)
						{
							text = vmlShape.Id;
						}
						int key;
						if (text != null && idsByName.TryGetValue(text, out key))
						{
							dictionary[key] = vmlShape;
						}
						else if (text != null && text.StartsWith("_x0000_s") && int.TryParse(text.Substring("_x0000_s".Length), out key))
						{
							dictionary[key] = vmlShape;
						}
					}
				}
			}
			return dictionary;
		}

		public void RemoveControl(ShapeBinding binding)
		{
			this.RemoveShape(binding.ModelShape);
			this.RemoveVmlShape(binding.VmlShape);
			this.RemoveControlItem(binding.ClientAnchor);
			this.Controls.Remove(binding.ControlState);
			this.ControlLinks.Remove(binding);
		}

		/// <summary>
		/// Looks in both the wrapped collection and the plain Group collection, since an item may
		/// sit in either.
		/// </summary>
		private void RemoveControlItem(ControlItem item)
		{
			if (this.ControlsPart == null)
			{
				return;
			}
			ItemGroup part = this.ControlsPart;
			RelationPair<ItemCollection> wrappedGroup = part.WrappedGroup;
			if (wrappedGroup != null)
			{
				ItemCollection collection = wrappedGroup.First;
				ControlsSynchronizer.RemoveItemFrom(item, collection);
			}
			ItemCollection group = part.Group;
			if (group != null)
			{
				ControlsSynchronizer.RemoveItemFrom(item, group);
			}
		}

		/// <summary>
		/// Scans both the Items list and the wrapped pairs backward and removes every entry
		/// matching the item, so duplicates are removed too.
		/// </summary>
		private static void RemoveItemFrom(ControlItem item, ItemCollection collection)
		{
			IList<ControlItem> items = collection.Items;
			if (items != null)
			{
				for (int i = items.Count - 1; i >= 0; i--)
				{
					if (items[i] == item)
					{
						items.RemoveAt(i);
					}
				}
			}
			IList<RelationPair<ControlItem>> wrappedItems = collection.WrappedItems;
			if (wrappedItems != null)
			{
				for (int j = wrappedItems.Count - 1; j >= 0; j--)
				{
					if (wrappedItems[j].First == item)
					{
						wrappedItems.RemoveAt(j);
					}
				}
			}
		}

		/// <summary>
		/// Searches only the first control VML group, which is where AddVmlShape puts shapes.
		/// </summary>
		private void RemoveVmlShape(VmlShape shape)
		{
			if (this.VmlDrawing == null)
			{
				return;
			}
			VmlDrawing2 drawing = this.VmlDrawing;
			VmlDrawing3 group = null;
			foreach (VmlDrawing3 candidate in drawing.ShapeGroups)
			{
				if (candidate.DrawingKind == VmlDrawingKind.ControlVmlDrawing)
				{
					group = candidate;
					break;
				}
			}
			if (group == null)
			{
				return;
			}
			group.Shapes.Remove(shape);
		}

		/// <summary>
		/// Removes only from the top-level list; shapes nested inside groups are not searched.
		/// </summary>
		private void RemoveShape(AnchoredShape shape)
		{
			if (this.Shapes == null)
			{
				return;
			}
			this.Shapes.Remove(shape);
		}

		private VmlDrawing2 vmlDrawing;

		private IList<AnchoredShape> shapes;

		private ItemGroup controlsPart;

		private readonly Dictionary<string, ControlState> controlsByName = new Dictionary<string, ControlState>();

		private readonly List<ControlState> controls = new List<ControlState>();

		private readonly List<ShapeBinding> controlLinks = new List<ShapeBinding>();

		private static readonly ILogger Logger = LogHelper.GetLogger<ControlsSynchronizer>();
	}
}
