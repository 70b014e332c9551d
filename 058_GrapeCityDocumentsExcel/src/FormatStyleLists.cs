/*
 * Holds three untyped lists of fill, line and effect styles. The properties hand out and accept
 * list references directly, with no copying, and each list is null until assigned.
 */
using GrapeCity.Documents.Excel.Resources;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    internal class FormatStyleLists
    {
        private List<object> fillStyles;

        private List<object> lineStyles;

        private List<object> effectStyles;

        public List<object> FillStyles {
            get {
                return this.fillStyles;
            }
            set {
                this.fillStyles = value;
            }
        }

        public List<object> LineStyles {
            get {
                return this.lineStyles;
            }
            set {
                this.lineStyles = value;
            }
        }

        public List<object> EffectStyles {
            get {
                return this.effectStyles;
            }
            set {
                this.effectStyles = value;
            }
        }
    }
}
