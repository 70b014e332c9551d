namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents the Name/Value pair for a drillthrough Parameter.
    /// </summary>
    public struct DrillthroughParameter
    {
        private readonly string name;
        private readonly object value;
        private readonly bool omit;

        /// <summary>
        /// Creates an instance of a drillthrough parameter
        /// </summary>
        public DrillthroughParameter(string name, object value, bool omit)
        {
            // A null name is normalized to an empty string, so Name is never null for constructed
            // values. A default(DrillthroughParameter) still has a null Name.
            if(name == null)
                name = string.Empty;
            this.name = name;
            this.value = value;
            this.omit = omit;
        }

        /// <summary>
        /// The name of this drillthrough parameter
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The value of this drillthrough parameter
        /// </summary>
        public object Value
        {
            get { return value; }
        }

        /// <summary>
        /// The omit setting of this drillthrough parameter
        /// </summary>
        public bool Omit
        {
            get { return omit; }
        }
    }
}
