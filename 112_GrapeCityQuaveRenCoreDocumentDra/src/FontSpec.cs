/*
 * Holds one font's settings as a plain value: name, size, style, decorations, vertical layout and
 * escapement, all set by the constructor and changeable afterwards.
 */
using GD= GrapeCity.Documents;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
    internal struct FontSpec
    {
        public FontSpec(string name, float size, GD.Text.FontStyle fs, GD.Text.TextDecorations td, bool vertical, int escapement)
        {
            Name = name;
            Size = size;
            Style = fs;
            Decorations = td;
            IsVertical = vertical;
            Escapement = escapement;
        }

        /// <summary>
        /// Getters are marked readonly so reading them through a readonly field or an in parameter
        /// needs no defensive copy of the struct.
        /// </summary>
        public string Name { readonly get; set; }
        public float Size { readonly get; set; }
        public GD.Text.FontStyle Style { readonly get; set; }
        public GD.Text.TextDecorations Decorations { readonly get; set; }
        public bool IsVertical { readonly get; set; }
        public int Escapement { readonly get; set; }
    }
}
