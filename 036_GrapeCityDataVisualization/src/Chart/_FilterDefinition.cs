namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// _one data transferable define structure for _legend _filter
    /// </summary>
    public class _FilterDefinition : IFilterDefinition
    {
        /// <summary>
        /// _at present in use of legend _filter
        /// </summary>
        public static readonly _FilterDefinition _valueFilter = new _FilterDefinition("ValueFilter", "ValueFilter");

        /// <summary>
        /// _default legend _filter
        /// </summary>
        public static readonly _FilterDefinition _categoryFilter = new _FilterDefinition("CategoryFilter", "ValueFilter");


        string filterName;
        string filterType;
        /// <summary>
        /// name of _filter
        /// </summary>
        public string _name { get { return filterName; } private set { filterName = value; } }
        /// <summary>
        /// type of _filter
        /// </summary>
        public string _type { get { return filterType; } private set { filterType = value; } }
        /// <summary>
        /// constructor inits _type and _name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public _FilterDefinition(string name, string type)
        {
            _name = name;
            _type = type;
        }
    }
}
