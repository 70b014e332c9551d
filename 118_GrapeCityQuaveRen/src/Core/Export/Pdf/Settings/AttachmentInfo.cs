using System;
using System.ComponentModel;
namespace GrapeCity.QuaveRen.Core.Export.Pdf.Settings
{
    /// <summary>
    /// Specifies information file attached to the document.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class AttachmentInfo
    {
        /// <summary>
        /// Both fields stay null until set, because the setters reject null but nothing assigns
        /// them at construction.
        /// </summary>
        private string _name;
        private byte[] _content;

        /// <summary>
        /// Gets and sets the file name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // An empty name is rejected as well as null, since the name is used as the
                // embedded-file key.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                _name = value;
            }
        }

        /// <summary>
        /// Gets and sets the file content.
        /// </summary>
        public byte[] Content
        {
            get
            {
                return _content;
            }

            set
            {
                // Null content is rejected, but an empty array is accepted.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _content = value;
            }
        }

        /// <summary>
        /// Gets and sets the file description.
        /// </summary>
        public string Description { get; set; }
    }
}
