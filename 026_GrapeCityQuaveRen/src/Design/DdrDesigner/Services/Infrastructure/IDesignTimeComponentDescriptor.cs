using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    /// <summary>
    /// The design time component descriptor should be implemented by all descriptors
    /// that are representors of runtime components. This class merely defines whether
    /// members should be streamed at designtime, or whether they are for runtime
    /// purposes only.
    /// </summary>
    internal interface IDesignTimeComponentDescriptor
    {
        /// <summary>
        /// Returns whether a specific component member is for designtime or runtime usage.
        /// </summary>
        bool IsDesignTimeOnly(MemberDescriptor memberInfo);
    }
}
