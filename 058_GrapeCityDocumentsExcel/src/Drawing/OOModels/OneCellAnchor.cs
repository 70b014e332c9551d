/*
 * An anchor tied to one cell through a single AnchorMarker, plus an OoLongRangeC value. Its Group
 * and Connector hide the AnchoredShape properties of the same names. ToTwoCellAnchor builds a
 * matching TwoCellAnchor and rewires the shared group reference to it. Clone copies the marker and
 * the range after the base copy.
 */
using System.Diagnostics;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    class OneCellAnchor : AnchoredShape
    {
        private AnchorMarker group;
        private OoLongRangeC connector;

        // Properties
        public AnchorMarker Group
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

        public OoLongRangeC Connector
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

        public TwoCellAnchor ToTwoCellAnchor()
        {
            TwoCellAnchor model = new TwoCellAnchor();
            // The new anchor shares, rather than copies, the base parts and the parent.
            base.CopyStateTo(model);
            // The first marker is this anchor's own marker object. The second marker below is a
            // separate copy with equal values: for example, column 3 at offset 0 lands in both.
            model.Geometry = this.Group;
            AnchorMarker marker = new AnchorMarker();
            marker.ColIndex = this.Group.ColIndex;
            marker.ColOffset = this.Group.ColOffset;
            marker.RowIndex = this.Group.RowIndex;
            marker.RowOffset = this.Group.RowOffset;
            model.Chart = marker;
            // Parent came over through CopyStateTo, so this is the same reference object this
            // anchor's parent holds. After the swap it names the new anchor and no longer this
            // one.
            ShapeReference3 j = model.Parent?.Reference;
            if(j != null)
            {
                j.OneCellAnchor = null;
                j.TwoCellAnchor = model;
            }
            return model;
        }

        public override AnchoredShape Clone()
        {
            OneCellAnchor model = (OneCellAnchor)base.Clone();
            // Group and Connector must be non-null here; a null one throws NullReferenceException.
            model.group = this.group.Clone();
            model.connector = this.connector.Clone();
            return model;
        }
    }
}
