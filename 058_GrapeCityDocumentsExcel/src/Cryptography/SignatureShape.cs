using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Cryptography
{
    /// <summary>
    /// Represents the signature line properties.
    /// </summary>
    internal class SignatureShape
    {
        private readonly SignatureCollection _container;
        private PictureShape2 _shape;
        private SignatureInfo _info;
        private bool _isSigned = false;

        internal SignatureCollection Container => _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureShape"/> class.
        /// </summary>
        /// <param name="container">The <see cref="SignatureCollection"/> object the new instance will belong to.</param>
        /// <param name="shape">The signature line shape.</param>
        public SignatureShape(SignatureCollection container, PictureShape2 shape)
        {
            _container = container;
            _shape = shape;
        }

        /// <summary>
        /// The signature line shape.
        /// </summary>
        public PictureShape2 Shape
        {
            get
            {
                return _shape;
            }
            set
            {
                _shape = value;
            }
        }

        /// <summary>
        /// The client data of the signature line shape.
        /// </summary>
        public ShapeIdentity2 ShapeDetails
        {
            get
            {
                if (_shape == null)
                    return null;
                return _shape.ClientData;
            }
        }

        /// <summary>
        /// Gets whether the signature line has an associated shape.
        /// </summary>
        public bool HasShape
        {
            get
            {
                return Shape != null;
            }
        }

        /// <summary>
        /// Gets whether the signature line holds a signature that is not in the container's export list.
        /// </summary>
        public bool IsPending
        {
            get
            {
                var container = Container;
                if (container == null)
                    return false;
                return Signature != null && !container.SignaturesToExport.Contains(this);
            }
        }

        /// <summary>
        /// Gets the signature info.
        /// </summary>
        public SignatureInfo Signature
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
            }
        }

        public bool IsSigned
        {
            get
            {
                return _isSigned;
            }
            set
            {
                _isSigned = value;
            }
        }

        /// <summary>
        /// Removes this signature line.
        /// </summary>
        internal void Delete()
        {
            if(HasShape)
                Shape.OwnerSheet.Shapes.RemoveShape(Shape);
            _info = null;
            _container.Remove(this);
            _container.SignaturesToSave.Remove(this);
        }

        /// <summary>
        /// Attaches the signature info to this signature line.
        /// </summary>
        internal void Attach(SignatureInfo signInfo)
        {
            _info = signInfo;
            _container.SignaturesToSave.Add(this);
        }

        /// <summary>
        /// Moves this signature line from the signatures to save to the signatures to export.
        /// </summary>
        internal void Commit()
        {
            if (!IsPending)
                throw new InvalidOperationException(ResourceStrings.SignatureAttemptsToDeleteNotSigned2);

            _container.SignaturesToSave.Remove(this);
            _container.SignaturesToExport.Add(this);
            if (!HasShape)
                _container.Remove(this);
        }
    }
}
