/*
 * Does for a slice action what the apply-parameters designer does for its action. The action
 * designer exposes a Slicers property that wraps the model's slicer collection, and that
 * collection makes one DesignSlicer for each Slicer.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common
{
    internal class DesignSliceAction : ItemDesignerBase<SliceAction>
    {
        public DesignSliceAction(SliceAction component) : base(component)
        {
            // Null is rejected before component.Slicers is read below.
            if (component == null)
                throw new ArgumentNullException(nameof(component));

            Slicers = new DesignSliceActionSlicersCollection(component.Slicers);

            AddProperty(this, x => x.Slicers);
        }

        /// <summary>
        /// Gets the collection of slicer designers.
        /// </summary>
        public DesignSliceActionSlicersCollection Slicers { get; }
    }

    internal class DesignSliceActionSlicersCollection : DesignCollection<Slicer, DesignSlicer>
    {
        public DesignSliceActionSlicersCollection(SlicersCollection slicers)
        {
            Initialize(slicers);
        }
        public override DesignSlicer CreateDesigner(Slicer item)
        {
            return new DesignSlicer(item);
        }
    }
}
