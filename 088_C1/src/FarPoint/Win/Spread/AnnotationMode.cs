using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// What the user draws on the sheet while the control is in annotation mode (the ribbon starts
    /// modes 2, 3 and 4 by number from its Lines gallery).
    /// </summary>
    public enum AnnotationMode
    {
        /// <summary>Not in annotation mode.</summary>
        None = 0,
        Hyperlink = 1,
    }

    /// <summary>Provides data for <see cref="RalraNo.AnnotationModeEnding"/>: the mode that ends.</summary>
    public class AnnotationModeEventArgs : EventArgs
    {
        public AnnotationModeEventArgs(AnnotationMode mode)
        {
            Mode = mode;
        }

        public AnnotationMode Mode { get; }
    }

    public partial class RalraNo
    {
        /// <summary>Raised when the control leaves an annotation mode.</summary>
        public event EventHandler<AnnotationModeEventArgs> AnnotationModeEnding;

        /// <summary>The annotation mode the control is in; None when it is in none.</summary>
        public AnnotationMode AnnotationMode { get; private set; }

        /// <summary>Enters the mode, leaving the one the control is in first.</summary>
        public void StartAnnotationMode(AnnotationMode mode)
        {
            StopAnnotationMode();
            AnnotationMode = mode;
        }

        /// <summary>Leaves the annotation mode the control is in (raising AnnotationModeEnding); nothing when it is in none.</summary>
        public void StopAnnotationMode()
        {
            AnnotationMode mode = AnnotationMode;
            if (mode == AnnotationMode.None)
                return;
            AnnotationModeEnding?.Invoke(this, new AnnotationModeEventArgs(mode));
            AnnotationMode = AnnotationMode.None;
        }
    }
}
