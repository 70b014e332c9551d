using GrapeCity.QuaveRen.Extensibility.Layout;
using System.Collections.Generic;
using System;

namespace GrapeCity.QuaveRen.FormattedText
{
    /// <summary>
    /// Represents the status of a laid out box.
    /// </summary>
    /// <remarks>
    /// BoxStatus represents contents of a box that were rendered so far.
    /// 
    /// If a box contains child boxes (e.g. border box contains box with text), the child state should contain the status of the child box.
    /// </remarks>
    internal class BoxStatus : ICloneable
    {
        private int _maxPosition;
        private int _startPosition;
        private int _endPosition;
        private BoxLayoutStatus _layoutStatus;
        private List<BoxStatus> _childBoxStates;

        internal BoxStatus(int startPosition, int endPosition, int maxPosition, BoxLayoutStatus status)
        {
            _maxPosition = maxPosition;
            _endPosition = endPosition;
            _startPosition = startPosition;
            _layoutStatus = status;
        }

        internal int MaxPosition
        {
            get { return _maxPosition; }
        }

        internal int EndPosition
        {
            get { return _endPosition; }
            set { _endPosition = value; }
        }

        internal int StartPosition
        {
            get { return _startPosition; }
            set { _startPosition = value; }
        }

        internal BoxLayoutStatus LayoutStatus
        {
            get { return _layoutStatus; }
            set { this._layoutStatus = value; }
        }

        /// <summary>
        /// Created when first read, so reading ChildStates on a leaf allocates an empty list; use
        /// HasChildren to test without allocating.
        /// </summary>
        internal List<BoxStatus> ChildStates
        {
            get
            {
                if (_childBoxStates == null)
                    _childBoxStates = new List<BoxStatus>();
                return _childBoxStates;
            }
        }

        internal bool HasChildren
        {
            get
            {
                return _childBoxStates != null && _childBoxStates.Count > 0;
            }
        }

        #region Cloneable Members

        /// <summary>
        /// Deep copy: child states are cloned recursively, so changing the clone's positions or
        /// children leaves the original unchanged. LayoutStatus is copied by assignment.
        /// </summary>
        public object Clone()
        {
            BoxStatus status = new BoxStatus(_startPosition, _endPosition, _maxPosition, _layoutStatus);
            if (HasChildren)
            {
                foreach (BoxStatus childStatus in _childBoxStates)
                    status.ChildStates.Add((BoxStatus)childStatus.Clone());
            }
            return status;
        }

        #endregion
    }
}
