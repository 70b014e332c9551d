/*
 * Typed image-map area collection that stores areas in the base class's List and casts them back
 * on read.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;


namespace GrapeCity.QuaveRen.Rendering
{
    internal sealed class ImageMapAreaCollectionImp : ImageMapAreaCollection
    {

        public ImageMapAreaCollectionImp() { }

        public override IImageMapArea this[int index]
        {
            // The cast assumes every stored item is an IImageMapArea, as Add and the setter only
            // store that type.
            get { return (IImageMapArea)List[index]; }
            set { List[index] = value; }
        }

        public override int Add(IImageMapArea imageMapArea)
        {
            return List.Add(imageMapArea);
        }

    }
}
