using System;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// The border effect of a square, circle or polygon annotation (the /BE dictionary: /S /C for
    /// cloudy or /S /S for none, and /I, the intensity from 0 to 2). Reads and writes the owner's
    /// dictionary and calls the change callback after each change.
    /// </summary>
    internal class BorderEffect
    {
        private static readonly PdfName s_Cloudy = new PdfName("C");
        private static readonly PdfName s_Solid = new PdfName("S");

        private readonly AnnotationBase m_Owner;
        private readonly Action m_Changed;

        internal BorderEffect(AnnotationBase owner, Action changed)
        {
            m_Owner = owner;
            m_Changed = changed;
        }

        private IPdfDict Dict => m_Owner.PdfDict.TryGet(PdfName.Std.BE, out IPdfDict d, false) ? d : null;

        private IPdfDict GetOrCreateDict()
        {
            var d = Dict;
            if (d == null)
            {
                d = new PdfDict();
                m_Owner.PdfDict.Set(PdfName.Std.BE, d);
            }
            return d;
        }

        public BorderEffectType Type
        {
            get => Dict != null && Dict.TryGet(PdfName.Std.S, out PdfName s, false) && s == s_Cloudy ? BorderEffectType.Cloudy : BorderEffectType.None;
            set
            {
                if (Type == value)
                    return;
                GetOrCreateDict().Set(PdfName.Std.S, value == BorderEffectType.Cloudy ? s_Cloudy : s_Solid);
                m_Changed?.Invoke();
            }
        }

        /// <summary>The intensity of the effect, 0 to 2 (0 when missing).</summary>
        public float Intensity
        {
            get => Dict?.GetFloat(PdfName.Std.I, 0f) ?? 0f;
            set
            {
                value = Math.Max(0f, Math.Min(2f, value));
                if (Intensity == value)
                    return;
                GetOrCreateDict().SetFloat(PdfName.Std.I, value, null);
                m_Changed?.Invoke();
            }
        }

        /// <summary>The size (diameter) of one cloud bump for an intensity: 10 units per intensity step, at least 4.</summary>
        internal static float CalculateCloudySize(float intensity) => Math.Max(4f, 10f * intensity);

        /// <summary>
        /// How far the border reaches beyond the shape's edge: half the line width, plus the bump
        /// size of a cloudy effect.
        /// </summary>
        internal static float GetWidthEffect(float borderWidth, BorderEffect effect)
        {
            float w = borderWidth / 2;
            if (effect != null && effect.Type == BorderEffectType.Cloudy && effect.Intensity > 0)
                w += CalculateCloudySize(Math.Min(effect.Intensity, 2));
            return w;
        }

        internal static float e(float lineWidth, BorderEffect effect) => GetWidthEffect(lineWidth, effect);
    }
}
