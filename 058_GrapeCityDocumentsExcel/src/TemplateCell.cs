/*
 * A node in a graph of template cells: it carries a position and size, spans, extents, a value and
 * binding paths, and can name up to two parents, left and right, each with a role. Naming a parent
 * records the child in that parent's Links list, and moving, locking, container assignment and
 * extent calculation all walk those Links recursively. Less common data lives in a SheetModel
 * created on first use; getters read the field so they never create it, and setters skip creating
 * it only when assigning null to a cell without one. Derive and Clone make copies linked to the
 * source through Origin and move or copy its dependents onto the copy.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class TemplateCell : IEquatable<TemplateCell>
    {
        /// <summary>
        /// Row and Column start at -1, Width, Height and both spans at 1; MoveBy and ResizeBy
        /// change the first four.
        /// </summary>
        public int Row = -1;

        public int Column = -1;

        public int Width = 1;

        public int Height = 1;

        public int ParentIndex = -1;

        public int ItemIndex = -1;

        public int SeriesIndex = -1;

        public int RowSpan = 1;

        public int ColumnSpan = 1;

        public string Name;

        public string Label;

        public string Source;

        public object Value;

        public bool IsEmpty;

        /// <summary>
        /// Extent joins the cell's own rectangle in CombinedExtent and CombinedExtentForLayout and
        /// is shifted by MoveBy; Clone copies it, Derive does not.
        /// </summary>
        public CellRange4 Extent;

        public CellRange4 ExtentOverride;

        /// <summary>
        /// Set by Derive and Clone to the source cell; RootNode follows this chain and
        /// IsResizeLocked consults its end.
        /// </summary>
        public TemplateCell Origin;

        public string Key;

        public string Tag;

        public BindingPathList Bindings;

        public List<TemplateCell> Children = new List<TemplateCell>();

        public LayoutBox Layout
        {
            get
            {
                return this.layout;
            }
            set
            {
                this.layout = value;
            }
        }

        /// <summary>
        /// Backs both LeftParent and LeftParentLink; the two setters differ in how they keep the
        /// parents' Links lists.
        /// </summary>
        private TemplateCell leftParent;

        private FormulaContext leftRole;

        private TemplateCell rightParent;

        private FormulaContext rightRole;

        private CellRange4 combinedExtent;

        /// <summary>
        /// Tests for a model without creating one, unlike Model, whose getter allocates on first
        /// read.
        /// </summary>
        private bool HasModel
        {
            get
            {
                return this.model != null;
            }
        }

        public bool KeepOnClone
        {
            get
            {
                return this.keepOnClone;
            }
            set
            {
                this.keepOnClone = value;
            }
        }

        /// <summary>
        /// Creates the model on first access, so even a read through Model allocates; checks that
        /// must not allocate use HasModel or the model field.
        /// </summary>
        private SheetModel Model
        {
            get
            {
                if (this.model == null)
                {
                    this.model = new SheetModel();
                }
                return this.model;
            }
        }

        public TemplateCell LeftParent
        {
            get
            {
                return this.leftParent;
            }
            // Appends this cell to the new parent's Links on every assignment, with no duplicate
            // check and without removing it from a previous parent; Derive and Clone rely on this
            // after taking the cell out of the old list themselves.
            private set
            {
                this.leftParent = value;
                if (this.leftParent != null)
                {
                    SheetModel parentModel = this.leftParent.Model;
                    if (parentModel.Links == null)
                    {
                        parentModel.Links = new List<TemplateCell>();
                    }

                    ((List<TemplateCell>)parentModel.Links).Add(this);
                }
            }
        }

        public TemplateCell LeftParentLink
        {
            get
            {
                return this.leftParent;
            }
            // The old parent's Links loses this cell only when the new value is null; switching
            // straight to another parent leaves the old entry. The new parent's Links gains this
            // cell only if it isn't already there.
            private set
            {
                if (value == null && this.leftParent != null)
                {
                    SheetModel parentModel = this.leftParent.Model;
                    if (parentModel.Links != null)
                    {
                        ((List<TemplateCell>)parentModel.Links).Remove(this);
                    }
                }
                this.leftParent = value;
                if (this.leftParent != null)
                {
                    SheetModel newParentModel = this.leftParent.Model;
                    if (newParentModel.Links == null)
                    {
                        newParentModel.Links = new List<TemplateCell>();
                        ((List<TemplateCell>)newParentModel.Links).Add(this);
                    }
                    else
                    {
                        bool found = false;
                        foreach (TemplateCell link in newParentModel.Links)
                        {
                            if (link != this)
                            {
                                continue;
                            }
                            found = true;
                            break;
                        }
                        if (!found)
                        {
                            ((List<TemplateCell>)newParentModel.Links).Add(this);
                        }
                    }
                }
            }
        }

        public FormulaContext LeftRole
        {
            get
            {
                return this.leftRole;
            }
        }

        /// <summary>
        /// Goes through LeftParentLink, so calling it twice with the same parent leaves one entry
        /// in that parent's Links.
        /// </summary>
        public void SetLeft(TemplateCell parent, FormulaContext role)
        {
            this.LeftParentLink = parent;
            this.leftRole = role;
        }

        public TemplateCell RightParent
        {
            get
            {
                return this.rightParent;
            }
            // Mirrors LeftParent for the right side.
            private set
            {
                this.rightParent = value;
                if (this.rightParent != null)
                {
                    SheetModel parentModel = this.rightParent.Model;
                    if (parentModel.Links == null)
                    {
                        parentModel.Links = new List<TemplateCell>();
                    }

                    ((List<TemplateCell>)parentModel.Links).Add(this);
                }
            }
        }

        public TemplateCell RightParentLink
        {
            get
            {
                return this.rightParent;
            }
            // Mirrors LeftParentLink for the right side.
            private set
            {
                if (value == null && this.rightParent != null)
                {
                    SheetModel parentModel = this.rightParent.Model;
                    if (parentModel.Links != null)
                    {
                        ((List<TemplateCell>)parentModel.Links).Remove(this);
                    }
                }
                this.rightParent = value;
                if (this.rightParent != null)
                {
                    SheetModel newParentModel = this.rightParent.Model;
                    if (newParentModel.Links == null)
                    {
                        newParentModel.Links = new List<TemplateCell>();
                        ((List<TemplateCell>)newParentModel.Links).Add(this);
                    }
                    else
                    {
                        bool found = false;
                        foreach (TemplateCell link in newParentModel.Links)
                        {
                            if (link != this)
                            {
                                continue;
                            }
                            found = true;
                            break;
                        }
                        if (!found)
                        {
                            ((List<TemplateCell>)newParentModel.Links).Add(this);
                        }
                    }
                }
            }
        }

        public FormulaContext RightRole
        {
            get
            {
                return this.rightRole;
            }
        }

        public void SetRight(TemplateCell parent, FormulaContext role)
        {
            this.RightParentLink = parent;
            this.rightRole = role;
        }

        /// <summary>
        /// Recomputed on every read: starts from the cell's own rectangle, or empty for a Root
        /// cell, grows it by each dependent's CombinedExtent, recursively, and finally by Extent.
        /// The result is also written to the combinedExtent field.
        /// </summary>
        public CellRange4 CombinedExtent
        {
            get
            {
                if (this.TemplateKind == ExpressionKind.Root)
                {
                    this.combinedExtent = CellRange4.Empty;
                }
                else
                {
                    combinedExtent = new CellRange4(Row, Column, Width, Height);
                }
                if (this.HasModel && this.Model.Links != null)
                {
                    foreach (TemplateCell link in this.Model.Links)
                    {
                        // An empty running extent is replaced by the dependent's; otherwise the
                        // dependent's extent is passed to ExpandToInclude even when empty, unlike
                        // CombinedExtentForLayout, which skips empty ones.
                        if (this.combinedExtent.IsEmpty)
                        {
                            this.combinedExtent = link.CombinedExtent;
                        }
                        else
                        {
                            this.combinedExtent.ExpandToInclude(link.CombinedExtent);
                        }
                    }
                }
                if (!Extent.IsEmpty)
                {
                    if (this.combinedExtent.IsEmpty)
                    {
                        this.combinedExtent = Extent;
                    }
                    else
                    {
                        this.combinedExtent.ExpandToInclude(Extent);
                    }
                }
                return this.combinedExtent;
            }
        }

        /// <summary>
        /// Like CombinedExtent but for layout, with these cases: Root starts empty; a forced layout
        /// returns empty at once without visiting dependents, which is the state Derive leaves new
        /// cells in; an Overwrite layout or one with a Source returns empty for a cell that has an
        /// Origin, and otherwise uses RowSpan and ColumnSpan in the places Width and Height take in
        /// the default case.
        /// </summary>
        public CellRange4 CombinedExtentForLayout
        {
            get
            {
                CellRange4 extent;
                if (this.TemplateKind == ExpressionKind.Root)
                {
                    extent = CellRange4.Empty;
                }
                else if (this.HasModel && this.Model.Layout != null && this.Model.Layout.IsForced)
                {
                    return CellRange4.Empty;
                }
                else if (this.HasModel && this.Model.Layout != null && (this.Model.Layout.Mode == PasteMode.Overwrite || this.Model.Layout.Source != null))
                {
                    if (this.Origin != null)
                    {
                        return CellRange4.Empty;
                    }
                    extent = new CellRange4(Row, Column, RowSpan, ColumnSpan);
                }
                else
                {
                    extent = new CellRange4(Row, Column, Width, Height);
                }
                if (this.HasModel && this.Model.Links != null)
                {
                    foreach (TemplateCell link in this.Model.Links)
                    {
                        CellRange4 linkExtent = link.CombinedExtentForLayout;
                        if (extent.IsEmpty)
                        {
                            extent = linkExtent;
                        }
                        else if (!linkExtent.IsEmpty)
                        {
                            extent.ExpandToInclude(linkExtent);
                        }
                    }
                }
                // Extent counts only when the layout has no Source.
                if (!Extent.IsEmpty)
                {
                    if (!this.HasModel || this.Model.Layout == null || this.Model.Layout.Source == null)
                    {
                        if (extent.IsEmpty)
                        {
                            extent = Extent;
                        }
                        else
                        {
                            extent.ExpandToInclude(Extent);
                        }
                    }
                }
                return extent;
            }
        }

        /// <summary>
        /// Stored as the model's Root. Assigning null to a cell without a model does nothing, so no
        /// model is created; any other assignment is pushed to every dependent, recursively.
        /// </summary>
        public TemplateCell Container
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Root;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Root = value;
                if (this.Model.Links != null)
                {
                    foreach (TemplateCell link in this.Model.Links)
                    {
                        link.Container = value;
                    }
                }
            }
        }

        private bool keepOnClone;

        /// <summary>
        /// A struct: calls on this field change it in place, and assigning it copies every flag and
        /// packed field at once, as Clone does.
        /// </summary>
        private TemplateFlags flags;

        /// <summary>
        /// Setting true affects only this cell; setting false also clears the lock on every
        /// dependent that still has it, recursively. Clone sets this flag on both the source and
        /// the copy.
        /// </summary>
        public bool IsCloneLocked
        {
            get
            {
                return this.flags.IsSet(ObjectFlags.LockClone);
            }
            set
            {
                this.flags.Assign(ObjectFlags.LockClone, value);
                if (!value && this.HasModel && this.Model.Links != null)
                {
                    foreach (TemplateCell link in this.Model.Links)
                    {
                        if (link.IsCloneLocked == value)
                        {
                            continue;
                        }
                        link.IsCloneLocked = value;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on a change: writes both LockResize and LockResizeForDerived to the new value
        /// and pushes it to every dependent. With this set on the end of an Origin chain, that
        /// cell's LockResize decides IsResizeLocked for all copies made from it.
        /// </summary>
        public bool IsResizeForDerivedLocked
        {
            get
            {
                return this.flags.IsSet(ObjectFlags.LockResizeForDerived);
            }
            set
            {
                if (this.flags.IsSet(ObjectFlags.LockResizeForDerived) != value)
                {
                    this.flags.Assign(ObjectFlags.LockResize, value);
                    this.flags.Assign(ObjectFlags.LockResizeForDerived, value);
                    if (this.HasModel && this.Model.Links != null)
                    {
                        foreach (TemplateCell link in this.Model.Links)
                        {
                            link.IsResizeForDerivedLocked = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows Origin until a cell without one; a cell that was neither cloned nor derived is
        /// its own root. Example: A.Clone() gives B and B.Derive() gives C, so C.RootNode is A.
        /// </summary>
        public TemplateCell RootNode
        {
            get
            {
                TemplateCell node = this;
                while (node.Origin != null)
                {
                    node = node.Origin;
                }
                return node;
            }
        }

        /// <summary>
        /// Reads the root's LockResize instead of this cell's own when the root has
        /// LockResizeForDerived; the setter still writes only this cell's flag, then pushes a
        /// change to each dependent.
        /// </summary>
        public bool IsResizeLocked
        {
            get
            {
                TemplateCell root = this.RootNode;
                if (root != null && root.flags.IsSet(ObjectFlags.LockResizeForDerived))
                {
                    return root.flags.IsSet(ObjectFlags.LockResize);
                }
                else
                {
                    return this.flags.IsSet(ObjectFlags.LockResize);
                }
            }
            set
            {
                if (this.flags.IsSet(ObjectFlags.LockResize) != value)
                {
                    this.flags.Assign(ObjectFlags.LockResize, value);
                    if (this.HasModel && this.Model.Links != null)
                    {
                        foreach (TemplateCell link in this.Model.Links)
                        {
                            link.IsResizeLocked = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a change is applied and pushed to every dependent, recursively; MoveBy sets this
        /// flag itself.
        /// </summary>
        public bool IsOffsetLocked
        {
            get
            {
                return this.flags.IsSet(ObjectFlags.LockOffset);
            }
            set
            {
                if (this.flags.IsSet(ObjectFlags.LockOffset) != value)
                {
                    this.flags.Assign(ObjectFlags.LockOffset, value);
                    if (this.HasModel && this.Model.Links != null)
                    {
                        foreach (TemplateCell link in this.Model.Links)
                        {
                            link.IsOffsetLocked = value;
                        }
                    }
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this.flags.IsSet(ObjectFlags.IsExpanded);
            }
            set
            {
                this.flags.Assign(ObjectFlags.IsExpanded, value);
            }
        }

        public bool IsInlineTemplate
        {
            get
            {
                return this.flags.IsSet(ObjectFlags.IsInlineTemplate);
            }
            set
            {
                this.flags.Assign(ObjectFlags.IsInlineTemplate, value);
            }
        }

        public bool IsMergedCell
        {
            get
            {
                return this.flags.IsSet(ObjectFlags.MergedCell);
            }
            set
            {
                this.flags.Assign(ObjectFlags.MergedCell, value);
            }
        }

        public bool ShouldSkipMerge
        {
            get
            {
                return this.flags.IsSet(ObjectFlags.ShouldSkipMerge);
            }
            set
            {
                this.flags.Assign(ObjectFlags.ShouldSkipMerge, value);
            }
        }

        public bool IsPagebreak
        {
            get
            {
                return this.flags.IsSet(ObjectFlags.Pagebreak);
            }
            set
            {
                this.flags.Assign(ObjectFlags.Pagebreak, value);
            }
        }

        /// <summary>
        /// Kept as a single bit: any value other than Formula is stored as Value.
        /// </summary>
        public CellContentKind ValueKind
        {
            get
            {
                if (!this.flags.IsSet(ObjectFlags.ValueTypeIsFormula))
                {
                    return CellContentKind.Value;
                }
                return CellContentKind.Formula;
            }
            set
            {
                this.flags.Assign(ObjectFlags.ValueTypeIsFormula, value == CellContentKind.Formula);
            }
        }

        /// <summary>
        /// This and the next five properties live in packed bit fields of flags: two bits each,
        /// except TemplateKind, which has four.
        /// </summary>
        public DataRegionType Alignment
        {
            get
            {
                return this.flags.Alignment;
            }
            set
            {
                this.flags.Alignment = value;
            }
        }

        public SortOrder3 Wrapping
        {
            get
            {
                return this.flags.Wrapping;
            }
            set
            {
                this.flags.Wrapping = value;
            }
        }

        public Direction2 Direction
        {
            get
            {
                return this.flags.Direction;
            }
            set
            {
                this.flags.Direction = value;
            }
        }

        public ExpressionKind TemplateKind
        {
            get
            {
                return this.flags.TemplateKind;
            }
            set
            {
                this.flags.TemplateKind = value;
            }
        }

        public CustomizeMode HorizontalMode
        {
            get
            {
                return this.flags.HorizontalMode;
            }
            set
            {
                this.flags.HorizontalMode = value;
            }
        }

        public CustomizeMode VerticalMode
        {
            get
            {
                return this.flags.VerticalMode;
            }
            set
            {
                this.flags.VerticalMode = value;
            }
        }

        /// <summary>
        /// Lists the copies made of this cell: Clone appends each new clone to this list, creating
        /// it if needed.
        /// </summary>
        public List<TemplateCell> Subnodes
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Nodes;
            }
        }

        /// <summary>
        /// The cells that named this cell as a left or right parent; this is the Links list that
        /// MoveBy, the lock setters, Container and the extent properties walk.
        /// </summary>
        public List<TemplateCell> Dependents
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Links;
            }
        }

        /// <summary>
        /// This and the following model-backed properties share one pattern: the getter reads the
        /// model field and returns null without a model, and the setter ignores null only when no
        /// model exists, so on a cell with a model null is stored.
        /// </summary>
        public string Caption
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Name;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Name = value;
            }
        }

        public TemplateCell Template
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Parent;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Parent = value;
            }
        }

        public List<object> Operands
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Values;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Values = value;
            }
        }

        public FormulaContext2 Binding
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Options;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Options = value;
            }
        }

        public object Payload
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Tag;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Tag = value;
            }
        }

        public LayoutOptions Formatting
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Style;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Style = value;
            }
        }

        public ViewState Borders
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Format;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Format = value;
            }
        }

        public BindingState Derivation
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Layout;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Layout = value;
            }
        }

        public ElementStyle Layer
        {
            get
            {
                if (this.model == null)
                {
                    return null;
                }
                return this.model.Context;
            }
            set
            {
                if (this.model == null && value == null)
                {
                    return;
                }

                this.Model.Context = value;
            }
        }

        private LayoutBox layout;

        private SheetModel model;

        /// <summary>
        /// Moves the cell once: the offset lock is set before anything changes, so a cell reached
        /// again through the links, or a later call, is left alone until IsOffsetLocked is cleared
        /// or SetLocks unlocks it. Example: MoveBy(2, 1) on a cell at Row 5, Column 3 puts it at
        /// Row 7, Column 4.
        /// </summary>
        public void MoveBy(int rowOffset, int columnOffset, bool moveLinks = true, bool moveExtents = true)
        {
            if (!this.IsOffsetLocked)
            {
                this.flags.Set(ObjectFlags.LockOffset);
                this.Row += rowOffset;
                this.Column += columnOffset;
                if (moveExtents)
                {
                    if (!Extent.IsEmpty)
                    {
                        // Offset takes the column delta first and the row delta second.
                        Extent.Offset(columnOffset, rowOffset);
                    }
                    if (this.HasModel && this.Model.Layout != null && !this.Model.Layout.Bounds.IsEmpty)
                    {
                        this.Model.Layout.Bounds.Offset(columnOffset, rowOffset);
                    }
                }
                if (moveLinks && this.HasModel && this.Model.Links != null)
                {
                    foreach (TemplateCell link in this.Model.Links)
                    {
                        // Dependents get moveLinks but not moveExtents, so their extents and
                        // bounds always move with them.
                        link.MoveBy(rowOffset, columnOffset, moveLinks);
                    }
                }
            }
        }

        /// <summary>
        /// Resizes once, like MoveBy: IsResizeLocked may consult the Origin chain's root, and a
        /// successful call locks this cell. Example: Width 3 with ResizeBy(2, 0) becomes 5, and a
        /// second call changes nothing.
        /// </summary>
        public void ResizeBy(int widthDelta, int heightDelta)
        {
            if (!this.IsResizeLocked)
            {
                this.flags.Set(ObjectFlags.LockResize);
                this.Width += widthDelta;
                this.Height += heightDelta;
            }
        }

        /// <summary>
        /// Writes both locks directly, with no change check and no push through the individual
        /// setters; unlocking resize also clears IsResizeForDerivedLocked, which reaches dependents
        /// on its own. With recursive set, the same values go to every dependent.
        /// </summary>
        public void SetLocks(bool lockOffset, bool lockResize, bool recursive)
        {
            this.flags.Assign(ObjectFlags.LockOffset, lockOffset);
            this.flags.Assign(ObjectFlags.LockResize, lockResize);
            if (!lockResize)
            {
                this.IsResizeForDerivedLocked = false;
            }
            if (recursive && this.HasModel && this.Model.Links != null)
            {
                foreach (TemplateCell link in this.Model.Links)
                {
                    link.SetLocks(lockOffset, lockResize, recursive);
                }
            }
        }

        /// <summary>
        /// Equality is reference identity, so List.Remove and Contains on lists of cells find the
        /// exact instance.
        /// </summary>
        public bool Equals(TemplateCell other)
        {
            return this == other;
        }

        /// <summary>
        /// Makes a copy whose layout starts forced, so CombinedExtentForLayout ignores it, and
        /// which records this cell as Origin and shares its parents, container, position, size,
        /// modes, indexes, spans and expand and merge flags; Name, Value, Key, Bindings and Extent
        /// are not copied. Dependents are derived recursively and moved onto the copy.
        /// </summary>
        public TemplateCell Derive()
        {
            TemplateCell derived = new TemplateCell();
            derived.Model.Layout = new BindingState(derived);
            derived.Model.Layout.IsForced = true;
            derived.Origin = this;
            derived.HorizontalMode = this.HorizontalMode;
            derived.VerticalMode = this.VerticalMode;
            derived.Row = this.Row;
            derived.Column = this.Column;
            derived.Width = this.Width;
            derived.Height = this.Height;
            derived.flags.Assign(ObjectFlags.IsExpanded, this.flags.IsSet(ObjectFlags.IsExpanded));
            derived.LeftParent = this.LeftParent;
            derived.RightParent = this.RightParent;
            // Each recursive Derive appends its copy to this cell's Links through the parent
            // setter, so the copy is removed again and re-parented to derived; walking backwards
            // keeps those appended entries out of the loop. Example: A with dependent B:
            // B.Derive() gives B' and A.Links becomes [B, B'], Remove leaves [B], and B' is
            // attached to A', so A'.Links is [B'].
            if (this.Model.Links != null)
            {
                List<TemplateCell> links = this.Model.Links;
                for (int i = links.Count - 1; i >= 0; i--)
                {
                    TemplateCell derivedLink = links[i].Derive();
                    links.Remove(derivedLink);
                    // A copy whose left parent isn't this cell is taken to hang from it on the
                    // right.
                    if (derivedLink.LeftParent == this)
                    {
                        derivedLink.LeftParent = derived;
                    }
                    else
                    {
                        derivedLink.RightParent = derived;
                    }
                }
            }
            // Assigned after the dependents are moved, so the container reaches them through the
            // copy's Links.
            derived.Container = this.Container;
            derived.ItemIndex = this.ItemIndex;
            derived.SeriesIndex = this.SeriesIndex;
            derived.RowSpan = this.RowSpan;
            derived.ColumnSpan = this.ColumnSpan;
            derived.flags.Assign(ObjectFlags.MergedCell, this.flags.IsSet(ObjectFlags.MergedCell));
            derived.flags.Assign(ObjectFlags.ShouldSkipMerge, this.flags.IsSet(ObjectFlags.ShouldSkipMerge));
            return derived;
        }

        /// <summary>
        /// Makes a copy that shares this cell's LayoutBox, Value and model references, gets the
        /// result of Bindings.Clone() and its own BindingState, and is recorded in this cell's
        /// Nodes. Dependents follow the copy: a clone-locked dependent moves over as is unless it
        /// has copies of its own, in which case it stays; any other dependent is cloned recursively
        /// and that clone moves over.
        /// </summary>
        public TemplateCell Clone()
        {
            TemplateCell clone = new TemplateCell();
            clone.Origin = this;
            clone.Layout = this.Layout;
            // Reading Model here creates the source's model if missing, since the clone is
            // recorded in its Nodes.
            SheetModel sourceModel = this.Model;
            if (sourceModel.Nodes == null)
            {
                sourceModel.Nodes = new List<TemplateCell>();
            }

            ((List<TemplateCell>)sourceModel.Nodes).Add(clone);
            clone.Name = this.Name;
            clone.Row = this.Row;
            clone.Column = this.Column;
            clone.Width = this.Width;
            clone.Height = this.Height;
            clone.Extent = this.Extent;
            clone.Key = this.Key;
            clone.Tag = this.Tag;
            clone.IsEmpty = this.IsEmpty;
            if (this.Bindings != null)
            {
                clone.Bindings = this.Bindings.Clone();
            }
            clone.Value = this.Value;
            clone.KeepOnClone = this.KeepOnClone;
            clone.flags.Assign(ObjectFlags.IsExpanded, this.flags.IsSet(ObjectFlags.IsExpanded));
            // Each model field is copied only when set, so these lines create no model on the
            // clone for a null value.
            if (sourceModel.Tag != null)
            {
                clone.Model.Tag = sourceModel.Tag;
            }
            if (sourceModel.Parent != null)
            {
                clone.Model.Parent = sourceModel.Parent;
            }
            if (sourceModel.Name != null)
            {
                clone.Model.Name = sourceModel.Name;
            }
            clone.LeftParent = this.LeftParent;
            clone.RightParent = this.RightParent;
            // Both cells are marked clone-locked before the dependents are walked; a dependent
            // cloned below is then locked too and has a Nodes list, so a later Clone of this cell
            // leaves it in place.
            this.flags.Set(ObjectFlags.LockClone);
            clone.flags.Set(ObjectFlags.LockClone);
            List<TemplateCell> links = sourceModel.Links;
            if (links != null)
            {
                for (int i = links.Count - 1; i >= 0; i--)
                {
                    TemplateCell moved;
                    TemplateCell link = links[i];
                    if (link.IsCloneLocked)
                    {
                        if (link.HasModel && link.Model.Nodes != null)
                        {
                            continue;
                        }
                        moved = link;
                    }
                    else
                    {
                        moved = link.Clone();
                    }
                    // A recursive Clone has just appended its copy to this cell's Links through
                    // the parent setter, so it is usually last and removed by index; a moved
                    // locked dependent is found with Remove.
                    int last = links.Count - 1;
                    if (last >= 0)
                    {
                        if (links[last] == moved)
                        {
                            links.RemoveAt(last);
                        }
                        else
                        {
                            links.Remove(moved);
                        }
                    }
                    // As in Derive, a dependent not attached on the left is re-parented on the
                    // right.
                    if (moved.LeftParent == this)
                    {
                        moved.LeftParent = clone;
                    }
                    else
                    {
                        moved.RightParent = clone;
                    }
                }
            }
            clone.Container = this.Container;
            // Replaces all of the clone's flags and packed fields with the source's, which by now
            // include LockClone.
            clone.flags = this.flags;
            clone.ItemIndex = this.ItemIndex;
            clone.SeriesIndex = this.SeriesIndex;
            clone.RowSpan = this.RowSpan;
            clone.ColumnSpan = this.ColumnSpan;
            if (sourceModel.Values != null)
            {
                clone.Model.Values = sourceModel.Values;
            }
            if (sourceModel.Options != null)
            {
                clone.Model.Options = sourceModel.Options;
            }
            if (sourceModel.Style != null)
            {
                clone.Model.Style = sourceModel.Style;
            }
            if (sourceModel.Format != null)
            {
                clone.Model.Format = sourceModel.Format;
            }
            if (sourceModel.Context != null)
            {
                clone.Model.Context = sourceModel.Context;
            }
            BindingState sourceState = sourceModel.Layout;
            if (sourceState != null)
            {
                // The clone gets its own BindingState with the source's forced state, mode and
                // bounds, then takes the source's Source through Propagate; for Overwrite,
                // Propagate is also called on the source state with the source cell and on the
                // clone's state with the clone.
                clone.Model.Layout = new BindingState(clone)
                {
                    IsForced = sourceState.IsForced,
                    Mode = sourceState.Mode,
                    Bounds = sourceState.Bounds
                };
                clone.Model.Layout.Propagate(sourceState.Source, false);
                if (sourceState.Mode == PasteMode.Overwrite)
                {
                    sourceState.Propagate(this, true);
                    clone.Model.Layout.Propagate(clone, true);
                }
            }
            return clone;
        }
    }
}
