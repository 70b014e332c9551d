using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Section wrapper class. It provides access to the section
    /// object, it controls.
    /// </summary>
    internal class ReportSection : AccessObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSection" /> class.
        /// </summary>
        /// <param name="unmanagedSectionObject">The unmanaged section object.</param>
        public ReportSection(object unmanagedSectionObject)
            :
            base(unmanagedSectionObject)
        {
        }

        #region Property Wrappers

        /// <summary>
        /// Gets the force new page.
        /// </summary>
        /// <value>The force new page.</value>
        public byte ForceNewPage
        {
            get
            {
                // Unboxed as byte, so the host must return a byte for this read to succeed.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "ForceNewPage");
            }
        }


        /// <summary>
        /// Gets a value indicating whether to repeat in next page, when section splits.
        /// </summary>
        /// <value>
        /// 	<c>true</c> to repeat section on next page, <c>false</c> otherwise.
        /// </value>
        public bool RepeatSection
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "RepeatSection");
            }
        }


        /// <summary>
        /// Gets a height of the section .
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get
            {
                // The height is converted from any numeric variant; the host's units are kept.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "Height"), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the back color.
        /// </summary>
        /// <value>The back color.</value>
        public int BackColor
        {
            get
            {
                // The colour is returned as the host's integer colour value; it is not translated
                // here.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "BackColor"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets a value indicating whether this <see cref="ReportSection" /> is kept together on one page.
        /// </summary>
        /// <value><c>true</c> if kept together; otherwise, <c>false</c>.</value>
        public bool KeepTogether
        {
            get
            {
                // The section's KeepTogether is a bool, whereas GroupLevel.KeepTogether is a byte;
                // the two must not be mixed up.
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "KeepTogether");
            }
        }


        /// <summary>
        /// Gets a value indicating whether this <see cref="ReportSection" /> can shrink.
        /// </summary>
        /// <value><c>true</c> if can shrink; otherwise, <c>false</c>.</value>
        public bool CanShrink
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "CanShrink");
            }
        }
        #endregion

        /// <summary>
        /// Opens the control collection.
        /// </summary>
        /// <returns>Returns unmanaged object reference.</returns>
        public AccessControlCollection OpenControlCollection()
        {
            // The caller owns the returned collection and should dispose it.
            return new AccessControlCollection(AccessHelper.GetProperty(UnmanagedObject, "Controls"));
        }
    }
}
