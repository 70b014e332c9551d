/*
 * Holds the common parts of a drawing anchor (definition, grouped shape, geometry, connector,
 * chart, grouping and visibility) plus a link to a parent group. Clone copies each present part
 * through that part's own Clone. When the source belongs to a group, Clone also gives the copy a
 * fresh parent ShapeGroup2 whose reference points back at the copy. OneCellAnchor and
 * TwoCellAnchor call this Clone first and then copy their own markers.
 * OneCellAnchor.ToTwoCellAnchor uses CopyStateTo to move the shared parts into a new anchor.
 */
using System.Linq;
using System.ComponentModel;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class AnchoredShape
    {
        // Fields
        private ShapeDefinition definition;
        private GroupedShape group;
        private ShapeGeometry geometry;
        private ShapeConnector connector;
        private ShapeChart chart;
        private ShapeGroup2 grouping;
        private ShapeVisibility visibility;
        /// <summary>
        /// The public fields from tag through extraPayload are carried over only by Clone's
        /// member-wise copy, so the payload objects end up shared by the original and the copy.
        /// CopyStateTo leaves these fields at the target's own values.
        /// </summary>
        public string tag;
        public bool printable = true;
        public bool selectable = true;
        public bool? lockedOverride;
        public bool? visibleOverride;
        public object payload;
        public object extraPayload;
        /// <summary>
        /// After a member-wise copy the parent group object is shared with the original; Clone
        /// replaces it only when Grouping is set.
        /// </summary>
        private ShapeGroup2 parent;
        private bool flagA;
        private bool flagB;

        // Methods
        protected void CopyStateTo(AnchoredShape model)
        {
            // Copies references, not clones, so source and target share each part afterward. It
            // writes the base fields directly, so properties that subclasses hide (such as
            // TwoCellAnchor.Geometry) play no part. Tag, payloads, overrides and the two flags are
            // not touched.
            model.definition = this.definition;
            model.group = this.group;
            model.geometry = this.geometry;
            model.connector = this.connector;
            model.chart = this.chart;
            model.grouping = this.grouping;
            model.visibility = this.visibility;
            model.Parent = this.Parent;
        }

        public virtual AnchoredShape Clone()
        {
            // MemberwiseClone returns an object of this instance's runtime type, so the casts in
            // OneCellAnchor.Clone and TwoCellAnchor.Clone hold. At this point every field is still
            // shared with the original.
            AnchoredShape model = (AnchoredShape)base.MemberwiseClone();
            // Each part is replaced by its own clone only when present; a null part stays null in
            // the copy.
            if (this.definition != null)
            {
                model.definition = this.definition.Clone();
            }
            if (this.group != null)
            {
                model.group = this.group.Clone();
            }
            if (this.geometry != null)
            {
                model.geometry = this.geometry.Clone();
            }
            if (this.connector != null)
            {
                model.connector = this.connector.Clone();
            }
            if (this.chart != null)
            {
                model.chart = this.chart.Clone();
            }
            if (this.grouping != null)
            {
                model.grouping = this.grouping.Clone();
            }
            if (this.visibility != null)
            {
                model.visibility = this.visibility.Clone();
            }
            // A grouped copy gets a new ShapeGroup2 rather than a clone of the old one.
            // ShapeGroup2.Clone is shallow and would leave the copy sharing a Reference that
            // points at the original anchor. The source group's Reference must be non-null here,
            // or this block throws.
            if (model.Grouping != null)
            {
                ShapeGroup2 fFormatInfo = model.Grouping;
                ShapeGroup2 fFormatInfo2 = new ShapeGroup2();
                fFormatInfo2.Reference = new ShapeReference3();
                // Only the identifier is carried over, so the copy's reference names the same
                // group entry as the original's.
                fFormatInfo2.Reference.Identifier = fFormatInfo.Reference.Identifier;
                // The test is made on this, but model is a member-wise copy of this with the same
                // runtime type, so the casts below hold.
                if (this is OneCellAnchor)
                {
                    // The new reference points at the copy.
                    fFormatInfo2.Reference.OneCellAnchor = (OneCellAnchor)model;
                }
                else if (this is TwoCellAnchor)
                {
                    fFormatInfo2.Reference.TwoCellAnchor = (TwoCellAnchor)model;
                }
                else
                {
                    // For any other anchor type the old Reference object is reused, so the copy's
                    // new parent shares it with the original.
                    fFormatInfo2.Reference = fFormatInfo.Reference;
                }
                // The container wrapper is shared, not copied.
                fFormatInfo2.Container = fFormatInfo.Container;
                // Parent is replaced only here; without Grouping the copy keeps the original's
                // parent object.
                model.Parent = fFormatInfo2;
            }
            return model;
        }

        protected virtual void OnCloned(AnchoredShape a)
        {

        }

        public ShapeDefinition Definition
        {
            get
            {
                return this.definition;
            }
            set
            {
                this.definition = value;
            }
        }

        public GroupedShape Group
        {
            get
            {
                return this.group;
            }
            set
            {
                this.group = value;
            }
        }

        public ShapeGeometry Geometry
        {
            get
            {
                return this.geometry;
            }
            set
            {
                this.geometry = value;
            }
        }

        public ShapeConnector Connector
        {
            get
            {
                return this.connector;
            }
            set
            {
                this.connector = value;
            }
        }

        public ShapeChart Chart
        {
            get
            {
                return this.chart;
            }
            set
            {
                this.chart = value;
            }
        }

        public ShapeGroup2 Grouping
        {
            get
            {
                return this.grouping;
            }
            set
            {
                this.grouping = value;
            }
        }

        public ShapeVisibility Visibility
        {
            get
            {
                return this.visibility;
            }
            set
            {
                this.visibility = value;
            }
        }

        public bool HasParent
        {
            get
            {
                // True exactly when Parent is non-null.
                return this.Parent != null;
            }
        }

        public ShapeGroup2 Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        public bool FlagA
        {
            get
            {
                return this.flagA;
            }
            set
            {
                this.flagA = value;
            }
        }

        public bool FlagB
        {
            get
            {
                return this.flagB;
            }
            set
            {
                this.flagB = value;
            }
        }

        private protected string GetDebuggerDisplay2()
        {
            // Takes the caption from the definition's text box and falls back to the grouped
            // shape's margin caption. When both are missing, the result shows Name = ''.
            string strGroupData = this.Definition?.TextBoxInfo?.TextBox?.Caption ?? this.Group?.Margin?.Margin?.Caption;
            // Example: caption "Box" with two ShapeDefinition children captioned "A" and "B" gives
            // Name = 'Box', Grouped = {'A','B'}. A child that is not a ShapeDefinition shows as
            // '', and a missing Group or child list gives Grouped = {}. The tripled braces emit
            // one literal brace on each side of the list.
            return $"Name = '{strGroupData}', Grouped = {{{string.Join(",", this.Group?.Children?.Select(a => "'" + (a as ShapeDefinition)?.TextBoxInfo?.TextBox?.Caption + "'") ?? new string[0])}}}";
        }
    }
}
