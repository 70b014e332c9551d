using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a render item to notify end of ReportItem.
    /// </summary>
    public class ControlInfoEnd : CanvasItem
    {
        #region Constructors/Fanalizers

        internal ControlInfoEnd() : base(CanvasType.ControlInfoEnd)
        {
        }

        #endregion

        #region Public/private methods

        /// <summary>
        /// Clone the <see cref="ControlInfoEnd">ControlInfoEnd</see> into a new instance
        /// </summary>
        /// <returns>A new <see cref="ControlInfoEnd">ControlInfoEnd</see> instance in the exact same state as the original</returns>
        public override CanvasItem Clone()
        {
            return new ControlInfoEnd();
        }

        /// <summary>
        /// Returns a string representation for this <see cref="ControlInfoEnd">ControlInfoEnd</see> instance
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}", base.ToString());
        }

        internal static ControlInfoEnd CreateRead(BinaryReader reader, short fileVersion)
        {
            return new ControlInfoEnd();
        }

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
        }

        #endregion
    }
}
