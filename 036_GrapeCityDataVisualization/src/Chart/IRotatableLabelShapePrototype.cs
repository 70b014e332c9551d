/*
 * A label shape prototype that takes a rotation angle and a junction layouter; _position accepts
 * an optional BELROVANPosition and returns one.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRotatableLabelShapePrototype: ILabelShapePrototype, IShapePrototype
    {
        void _setAngle(double angle);

        void _setJunctionLayouter(IJunctionLayouter junctionlayouter);

        BELROVANPosition _position(BELROVANPosition? value = null);
    }
}
