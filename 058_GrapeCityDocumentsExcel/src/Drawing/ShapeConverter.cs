/*
 * Maps public shape wrappers to the native shape objects they wrap, and back. ToNativeShape tests
 * the wrapper's class and returns the object it wraps. ToShape tests the native class and asks
 * ExtensionFactory for the matching wrapper. Both methods check the classes in a fixed order and
 * fall through to null when no case matches.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal static class ShapeConverter
    {
        public static ShapeBase ToNativeShape(IShape shape)
        {
            if (shape is AutoShape3)
                return ((AutoShape3)shape).AutoShapeData;
            if (shape is ChartShape2)
                return ((ChartShape2)shape).Core;
            if (shape is AutoShapeConnector)
                return ((AutoShapeConnector)shape).Core;
            if (shape is CommentShape2)
                return ((CommentShape2)shape).Core;
            if (shape is GroupShape2)
                return ((GroupShape2)shape).Core;
            if (shape is PictureShape3)
                return ((PictureShape3)shape).Core;
            // SlicerShape exposes its native object as Model, not Core.
            if (shape is SlicerShape)
                return ((SlicerShape)shape).Model;
            // A null shape also ends here, since every is test fails on null.
            return null;
        }

        /// <summary>
        /// The first matching test picks the wrapper, so the order matters wherever one native
        /// class derives from another.
        /// </summary>
        public static IShape ToShape(ShapeBase shape)
        {
            if (shape is AutoShape2)
                return ExtensionFactory.GetOrCreateExtensionStatic<AutoShape3>(shape);
            if (shape is ChartShape)
                return ExtensionFactory.GetOrCreateExtensionStatic<ChartShape2>(shape);
            if (shape is ConnectorShape)
                return ExtensionFactory.GetOrCreateExtensionStatic<AutoShapeConnector>(shape);
            if (shape is CommentShape)
                return ExtensionFactory.GetOrCreateExtensionStatic<CommentShape2>(shape);
            if (shape is ThreadedCommentShape)
                return ExtensionFactory.GetOrCreateExtensionStatic<ThreadedCommentShape2>(shape);
            if (shape is GroupShape)
                return ExtensionFactory.GetOrCreateExtensionStatic<GroupShape2>(shape);
            // PictureShape gets a PictureShape3 wrapper, while PictureShape2 gets the separate
            // PictureShape4 wrapper.
            if (shape is PictureShape)
                return ExtensionFactory.GetOrCreateExtensionStatic<PictureShape3>(shape);
            if (shape is PictureShape2)
                return ExtensionFactory.GetOrCreateExtensionStatic<PictureShape4>(shape);
            if (shape is GroupModel)
                return ExtensionFactory.GetOrCreateExtensionStatic<SlicerShape>(shape);
            if (shape is FormControlShape)
                return ExtensionFactory.GetOrCreateExtensionStatic<FormControlShape2>(shape);
            // Null input and unlisted native classes both return null.
            return null;
        }
    }
}
