/*
 * Pairs a script name with the typeface to use for it. FontSet looks supplements up by comparing
 * Script ordinally, and Clone copies both strings.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class ScriptFont
    {
        private string script;

        private string typeface;

        internal ScriptFont Clone()
        {
            return new ScriptFont
            {
                Script = this.Script,
                Typeface = this.Typeface
            };
        }

        public string Script {
            get {
                return this.script;
            }
            set {
                this.script = value;
            }
        }

        public string Typeface {
            get {
                return this.typeface;
            }
            set {
                this.typeface = value;
            }
        }
    }
}
