/*
 * Holds the settings for a GS1 composite component, namely its type and its string value. Type and
 * Value raise NotifyChangeValue only when they change. ToString lists whichever of the two is set.
 * When applied to a BarEngine, only the type is forwarded, together with a column count that
 * GetCompositeColumn derives from the engine's current CodeType.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.Documents.Barcode
{
    public class GS1CompositeOptions : BarCodeOptionsBase
    {
        private const GS1CompositeType DEFCOMPOSITETYPE = GS1CompositeType.None;

        private GS1CompositeType _compositeType;
        internal const char PaddingChar = '\u2000';
        private string _compositeValue = "";

        public GS1CompositeOptions()
        {
        }

        /// <summary>
        /// A null value is stored as "". This keeps ShouldSerializeValue and ToString working with
        /// a string.
        /// </summary>
        internal GS1CompositeOptions(GS1CompositeType type, string value) : this()
        {
            _compositeType = type;
            _compositeValue = value ?? "";
        }

        protected bool ShouldSerializeValue()
        {
            return !String.IsNullOrEmpty(_compositeValue);
        }

        protected void ResetValue()
        {
            _compositeValue = "";
        }

        /// <summary>
        /// Returns true when either the type is not None or a non-empty value is present.
        /// </summary>
        public bool ShouldSerialize()
        {
            return _compositeType != DEFCOMPOSITETYPE ||
                ShouldSerializeValue();
        }

        public void Reset()
        {
            _compositeType = DEFCOMPOSITETYPE;
            ResetValue();
        }

        [DefaultValue(DEFCOMPOSITETYPE)]
        public GS1CompositeType Type
        {
            get { return _compositeType; }
            set
            {
                if (_compositeType != value)
                {
                    _compositeType = value;
                    NotifyChangeValue();
                }
            }
        }

        public string Value
        {
            get { return _compositeValue; }
            set
            {
                // The comparison is by string content. This setter stores null as given, whereas
                // the internal constructor maps null to "".
                if (_compositeValue != value)
                {
                    _compositeValue = value;
                    NotifyChangeValue();
                }
            }
        }

        /// <summary>
        /// Produces "Type=X, Value=Y" with each pair present only when set. The value is inserted
        /// verbatim, so a comma inside it appears unchanged in the output.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if (_compositeType != DEFCOMPOSITETYPE)
                sb.Append(", " + "Type" + "=" + _compositeType);
            if (!String.IsNullOrEmpty(_compositeValue))
                sb.Append(", " + "Value" + "=" + _compositeValue);
            if (sb.Length > 2)
                return sb.ToString().Substring(2);
            return "";
        }

        public override object Clone()
        {
            var options = new GS1CompositeOptions();
            options.AssignFrom(this);
            return options;
        }

        public override void AssignFrom(BarCodeOptionsBase source)
        {
            var opt = source as GS1CompositeOptions;
            if (opt == null)
                return;
            _compositeType = opt._compositeType;
            _compositeValue = opt._compositeValue;
            NotifyChangeValue();
        }

        /// <summary>
        /// The engine's CodeType must already be set before this call, because the column count is
        /// computed from it. Value itself is not passed to the engine here.
        /// </summary>
        internal override void ApplyToEngine(BarEngine engine)
        {
            if (engine == null)
                return;
            engine.GS1CompositeType = Type;
            engine.GS1CompositeColumn = GetCompositeColumn((CodeType)engine.CodeType);
        }

        /// <summary>
        /// Maps a code type to a column count. For example, RSSLimited gives 3, the two stacked
        /// RSS14 types give 2, and the RSS14, truncated and expanded types give 4. Every other code
        /// type gives 0.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static int GetCompositeColumn(CodeType codeType)
        {
            switch (codeType)
            {
                case CodeType.RSS14Stacked:
                case CodeType.RSS14StackedOmnidirectional:
                    return 2;
                case CodeType.RSSLimited:
                    return 3;
                case CodeType.RSS14:
                case CodeType.RSS14Truncated:
                case CodeType.RSSExpanded:
                case CodeType.RSSExpandedStacked:
                    return 4;
                default:
                    return 0;
            }
        }
    }
}
