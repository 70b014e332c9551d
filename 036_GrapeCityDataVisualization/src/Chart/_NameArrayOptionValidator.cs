using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// class _NameArrayOptionValidator
    /// </summary>
    public class _NameArrayOptionValidator : _BaseValidator<List<string>>
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="strictMode"></param>
        public _NameArrayOptionValidator(bool strictMode = true) : base(strictMode)
        {
            return;
        }

        /// <summary>
        /// validate
        /// </summary>
        /// <param name="names"></param>
        /// <param name="propName"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public override List<string> validate(List<string> names, string propName, object instance)
        {
            if (names == null)
            {
                return new List<string>();
            }

            //trim
            names = ArrayExtension.map<string, string>(names, a => a == null ? null : StringExtension.trim(a));

            //remove empty string
            return ArrayExtension.filter<string>(names, a => a != null && a != "" ? true : false);
        }
    }
}
