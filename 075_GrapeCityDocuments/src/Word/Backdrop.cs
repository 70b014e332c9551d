using GrapeCity.Documents.Core;
namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies the data which applies to the drawing and handling of the scene behind a 3-D anchored picture, 
    /// shape, or text box object.
    /// <remarks>
    /// Outside of a DrawingML package, this property is called DrawingML backdrop location. Backdrop is displayed 
    /// behind the scene, which is composed of 3D drawings. 
    /// </remarks>
    /// </summary>
    public class Backdrop : FormattingBag
    {
        private Point3D _anchor;
        private Vector3D _normalVector;
        private Vector3D _upVector;


        internal Backdrop(IFormattingSource2 doc, string rootKey)
         : base(doc, rootKey)
        {
        }

        internal Backdrop(IFormattingSource2 doc, string rootKey, Backdrop src)
            : this(doc, rootKey)
        {
            // Copies the source's formatting into the formatting source passed as doc. This
            // constructor keeps no other state.
            src.CopyFormattingsTo(doc);
        }

        /// <summary>
        /// Specifies coordinates of the anchor point which defines the scene in which the backdrop is displayed. 
        /// </summary>
        public Point3D Anchor
        {
            get
            {
                if (_anchor == null)
                {
                    // The anchor uses RootKey itself, while the two vectors use RootKey joined
                    // with their own names.
                    _anchor = new Point3D(Store, RootKey);
                }
                return _anchor;
            }
        }

        /// <summary>
        /// Specifies direction of the normal vector of the backdrop. 
        /// </summary>
        public Vector3D NormalVector
        {
            get
            {
                if (_normalVector == null)
                    _normalVector = new Vector3D(Store, ConcateKeys(RootKey, "NormalVector"));
                return _normalVector;
            }
        }

        /// <summary>
        /// Specifies the direction which is perceived as the 'up' direction while viewing the scene.
        /// </summary>
        public Vector3D UpVector
        {
            get
            {
                if (_upVector == null)
                    _upVector = new Vector3D(Store, ConcateKeys(RootKey, "UpVector"));
                return _upVector;
            }
        }
        #region internal
        internal bool HasDirectValues
        {
            // Reading this creates and caches all three child objects.
            get { return Anchor.HasValue || NormalVector.HasValue || UpVector.HasValue; }
        }

        internal AdjustValueCollection ExtensionList
        {
            get { return GetPropertyFormatting<AdjustValueCollection>(null, "ExtensionList"); }
            set { SetPropertyFormatting(value, "ExtensionList"); }
        }
        #endregion
        #region public
        /// <summary>
        /// Resets the backdrop to defaults.
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }

        protected internal override void FixInheritedValues()
        {
            // Delegates to the three children, since the backdrop has no values of its own to fix
            // here.
            Anchor.FixInheritedValues();
            NormalVector.FixInheritedValues();
            UpVector.FixInheritedValues();
        }
        #endregion
    }
}
