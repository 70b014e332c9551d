/*
 * Resolves a nullable int by trying, in order, a stored int, text parsed as an int, and a
 * ScaleMeasure reference; GetIntOrZero maps a null source or an unresolved value to 0.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class IntValueSource
    {
        private int? value;
        private string text;
        private ScaleMeasure reference;
        public int? Value
          {
            get
            {
                return this.value;
            }	
            set
            {
                this.value = value;
            }
        }
        public string Text
          {
            get
            {
                return this.text;
            }	
            set
            {
                this.text = value;
            }
        }
        public ScaleMeasure Reference
          {
            get
            {
                return this.reference;
            }	
            set
            {
                this.reference = value;
            }
        }
        public int? ResolveInt()
        {
            int parsed;
            int? stored = this.Value;
            if (stored.HasValue)
              return this.Value;
            // int.TryParse accepts only whole-number text, so "7.5" or "1e3" fails here and
            // resolution falls through to Reference.
            if (this.Text != null && int.TryParse(this.Text, out parsed))
              return new int?(parsed);
            if (this.Reference != null)
              return this.Reference.GetIndex();
            stored = new int?();
            return stored;
        }
        /// <summary>
        /// Example: a source with Value null and Text "12" gives 12, while one with Text "x" and no
        /// Reference gives 0.
        /// </summary>
        public static int GetIntOrZero(IntValueSource source)
        {
            if (source == null)
              return 0;
            return source.ResolveInt().GetValueOrDefault();
        }
    }
}
