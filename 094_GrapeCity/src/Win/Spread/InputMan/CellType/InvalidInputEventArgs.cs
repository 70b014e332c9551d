/*
 * Turns an InvalidStatus flag set into read-only booleans that describe why input was rejected.
 * InvalidFormat maps to HasInvalidChar and LengthLimit to MeetsLengthLimit. With
 * LessThanLowerBound set, BelowMinValue and ValueOutOfRange are true and ExceedMaxValue is false.
 * The parameterless constructor leaves every flag false.
 */
using System;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class InvalidInputEventArgs : EventArgs
    {
        private bool _hasInvalidChar;
        private bool _meetsLengthLimit;
        private bool _lessThanLowerBound;
        private bool _greaterThanUpperBound;

        internal InvalidInputEventArgs()
        {
        }

        internal InvalidInputEventArgs(InvalidStatus status)
        {
            // Each flag is tested on its own, so several can be true together.
            _hasInvalidChar = (status & InvalidStatus.InvalidFormat) != 0;
            _meetsLengthLimit = (status & InvalidStatus.LengthLimit) != 0;
            _lessThanLowerBound = (status & InvalidStatus.LessThanLowerBound) != 0;
            _greaterThanUpperBound = (status & InvalidStatus.GreaterThanUpperBound) != 0;
        }

        public bool HasInvalidChar => _hasInvalidChar;

        public bool MeetsLengthLimit => _meetsLengthLimit;

        public bool ValueOutOfRange => _greaterThanUpperBound || _lessThanLowerBound;

        public bool BelowMinValue => _lessThanLowerBound;

        public bool ExceedMaxValue => _greaterThanUpperBound;
    }
}
