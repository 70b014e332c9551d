namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Specifies the paper tray from which the printer gets paper.
    /// </summary>
    public sealed class PaperSource
    {
        private string _name;
        private PaperSourceKind _kind;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PaperSource"/> class.
        /// </summary>
        public PaperSource()
        {
            // The default is Custom with an empty name rather than null.
            _kind = PaperSourceKind.Custom;
            _name = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaperSource"/> class.
        /// </summary>
        /// <param name="kind">The kind of paper source.</param>
        /// <param name="name">The name of the source.</param>
        public PaperSource(PaperSourceKind kind, string name)
        {
            _kind = kind;
            _name = name;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the type of paper source.
        /// </summary>
        public PaperSourceKind Kind => RawKind < 256 ? _kind : PaperSourceKind.Custom;

        /// <summary>
        /// Gets or sets an integer value representing the type of paper source.
        /// </summary>
        public int RawKind
        {
            get { return (int)_kind; }
            // Any integer is accepted and stored without checking.
            set { _kind = (PaperSourceKind)value; }
        }

        /// <summary>
        /// Gets or sets the name of the paper source.
        /// </summary>
        public string SourceName
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a human-readable string that represents this instance.
        /// </summary>
        public override string ToString()
        {
            // Uses Kind, so a raw value of 256 or above prints as Custom.
            return "[PaperSource " + SourceName + " Kind=" + Kind + "]";
        }

        /// <summary>
        /// Determined whether the specified objects are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ps = obj as PaperSource;
            // Compares the stored raw kind, not the Kind property, so two sources with different
            // raw values of 256 or above are not equal even though both report Custom.
            return ps != null && ps._kind == _kind && ps._name == _name;
        }

        /// <summary>
        /// Get the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses only the kind, so sources that differ only by name share a hash, which
            // stays consistent with Equals.
            return (int)_kind;
        }

        /// <summary>
        /// Determines whether two instances of PaperSource are equal.
        /// </summary>
        /// <param name="x">The first PaperSource object to compare.</param>
        /// <param name="y">The second PaperSource object to compare.</param>
        public static bool operator ==(PaperSource x, PaperSource y)
        {
            // Two nulls compare equal; a null never equals an instance.
            return !(x is null) ? x.Equals(y) : y is null;
        }

        /// <summary>
        /// Determines whether two instances of PaperSource are not equal.
        /// </summary>
        /// <param name="x">The first PaperSource object to compare.</param>
        /// <param name="y">The second PaperSource object to compare.</param>
        public static bool operator !=(PaperSource x, PaperSource y)
        {
            return !(x == y);
        }
        #endregion
    }
}
