/*
 * Kinds of change that processing an interaction can produce.
 */
namespace GrapeCity.Viewer.Common.Model.Interactivity
{
    using System;

    public enum ChangeType
    {
        None,
        Relayout,
        Repaint,
        Action
    }
}
