/*
 * Carries the whole steps one roller tick moved along each axis. The sign of each count gives the
 * direction, and either count may be zero while the other is not.
 */
using System;

namespace GrapeCity.Win.Views
{
    class RollEventArgs : EventArgs
    {
        public RollEventArgs(int horizontalRollSteps, int verticalRollSteps)
        {
            _horizontalRollSteps = horizontalRollSteps;
            _verticalRollSteps = verticalRollSteps;
        }

        public int HorizontalRollSteps
        {
            get
            {
                return _horizontalRollSteps;
            }
        }

        public int VerticalRollSteps
        {
            get
            {
                return _verticalRollSteps;
            }
        }

        private readonly int _horizontalRollSteps;
        private readonly int _verticalRollSteps;

    }

}
