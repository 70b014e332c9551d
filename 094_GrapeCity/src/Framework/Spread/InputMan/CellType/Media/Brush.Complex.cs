/*
 * Base for the brush descriptions in this media namespace, each carrying an optional Transform.
 * Both Clone and the ICloneable form go through the one virtual DeepwiseClone, so a subclass
 * override there changes both.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    [TypeConverter(typeof(BrushConverter))]
    internal abstract class Brush : ICloneable
    {
        #region Non Public Fields

        private Transform _transform;

        #endregion

        #region Public Properties

        public Transform Transform
        {
            get { return _transform; }
            set { _transform = value; }
        }
        #endregion

        #region Non Public Methods

        protected virtual object DeepwiseClone()
        {
            // MemberwiseClone copies every field as it stands, so the transform is cloned next to
            // keep the copy from sharing it with the original; a null transform stays null.
            var clone = (Brush)MemberwiseClone();

            if (_transform != null)
                clone._transform = _transform.Clone();

            return clone;
        }

        object ICloneable.Clone()
        {
            return DeepwiseClone();
        }
        #endregion
        #region Methods

        public Brush Clone()
        {
            return (Brush)DeepwiseClone();
        }
        public override string ToString()
        {
            base.ToString();
            return GetType().Name;
        }
        #endregion
    }
}
