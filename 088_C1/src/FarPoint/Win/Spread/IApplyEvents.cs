using System;

namespace FarPoint.Win.Spread
{
    /// <summary>A form that applies its changes to a grid and tells before and after (the designer listens).</summary>
    public interface IApplyEvents
    {
        event EventHandler Applying;
        event EventHandler Applied;
    }
}
