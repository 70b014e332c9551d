/*
 * Internal control hooks for flexible sizing, page-cut decisions, rendering between start and end
 * positions on a canvas, binary quick save and load, identity cookies and bound values.
 */
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Controls {
    internal interface IControlInternal {
        void SetStyleSheet(MivoVia.StyleSheet styleSheet);
        bool SupportsFlexSize();
        /// <summary>
        /// FlexSize and CalcCut take ref arguments that they may adjust, and each returns a bool.
        /// </summary>
        bool FlexSize(ref SizeF size);
        bool CalcCut(ref float pos);
        bool CanCut(float pos);
        void Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos);
        void QuickSave(BinaryWriter binWriter);
        void QuickLoad(BinaryReader binReader);
        void NewIdentity(int cookie);
        void DisposeIdentity(int cookie);
        void SetDefaultBoundValue(object val);
        void SetSecondaryBoundValue(object val);
        void CompensateForBorder();
    }
}
