using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Flags default to false except ChartEngine, which the constructor turns on; Legacy() turns on
    /// the old-behaviour set.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class CompatibleFeatures
    {
        private bool _modernUI;
        private bool _chartEngine;
        private bool _shapeEngine;
        private bool _clipboard;
        private bool _cellOverflow;
        private bool _autoCreateHyperlink;
        private bool _richText;
        private bool _richTextEdit;
        private bool _autoRowHeight;
        private bool _legacyProtect;

        internal CompatibleFeatures()
        {
            _chartEngine = true;
        }
        /// <summary>
        /// Only sets flags to true; flags not listed here keep whatever value they already had.
        /// </summary>
        internal void Legacy()
        {
            _shapeEngine = true;
            _clipboard = true;
            _legacyProtect = true;
            _chartEngine = true;
            _cellOverflow = true;
        }
        public bool ChartEngine
        {
            get
            {
                return _chartEngine;
            }
            set
            {
                _chartEngine = value;
            }
        }
        public bool ShapeEngine
        {
            get
            {
                return _shapeEngine;
            }
            set
            {
                _shapeEngine = value;
            }
        }
        public bool Clipboard
        {
            get
            {
                return _clipboard;
            }
            set
            {
                _clipboard = value;
            }
        }
        public bool CellOverflow
        {
            get
            {
                return _cellOverflow;
            }
            set
            {
                _cellOverflow = value;
            }
        }
        public bool AutoCreateHyperlink
        {
            get
            {
                return _autoCreateHyperlink;
            }
            set
            {
                _autoCreateHyperlink = value;
            }
        }
        public bool RichText
        {
            get
            {
                return _richText;
            }
            set
            {
                _richText = value;
            }
        }
        public bool RichTextEdit
        {
            get
            {
                return _richTextEdit;
            }
            set
            {
                _richTextEdit = value;
            }
        }
        public bool AutoRowHeight
        {
            get
            {
                return _autoRowHeight;
            }
            set
            {
                _autoRowHeight = value;
            }
        }
        public bool LegacyProtect
        {
            get
            {
                return _legacyProtect;
            }
            set
            {
                _legacyProtect = value;
            }
        }
        /// <summary>
        /// Setting this to either true or false also turns ChartEngine off, so set ChartEngine
        /// after this if it must stay on.
        /// </summary>
        public bool IsModernControl
        {
            get
            {
                return _modernUI;
            }
            set
            {
                _modernUI = value;
                ChartEngine = false;
            }
        }

        /// <summary>
        /// Copies the feature flags except IsModernControl and LegacyProtect, so a clone keeps both
        /// at their default of false.
        /// </summary>
        public void CopyFrom(CompatibleFeatures other)
        {
            ShapeEngine = other.ShapeEngine;
            Clipboard = other.Clipboard;
            CellOverflow = other.CellOverflow;
            AutoRowHeight = other.AutoRowHeight;
            AutoCreateHyperlink = other.AutoCreateHyperlink;
            RichText = other.RichText;
            RichTextEdit = other.RichTextEdit;
            // ChartEngine is copied last, so the copy takes the other instance's value even though
            // the constructor set it to true.
            ChartEngine = other.ChartEngine;
        }

        public CompatibleFeatures Clone()
        {
            var copy = new CompatibleFeatures();
            copy.CopyFrom(this);
            return copy;
        }
    }

}
