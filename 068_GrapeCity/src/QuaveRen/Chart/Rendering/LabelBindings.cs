/*
 * Resolves the label binding for an item index. The lookup Table may supply a per-item
 * LabelBinding, and Current is the fallback when there is no table, no item, or an empty item.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class LabelBindings
    {
    	// The names the renderers use for these members.
    	internal bool HasBindings => HasTable;
    	internal bool HasItems => HasTable;
    	internal bool bacy => HasTable;
    	internal IItemLookup ItemProvider { get => Table; set => Table = value; }
    	internal bool Contains(int index) => HasBinding(index);
    	internal bool mtl(int index) => HasBinding(index);

        public LabelBindings ()
        {
            Current = null;
        }

        /// <summary>
        /// Never null: setting null stores a fresh empty binding, which the constructor relies on.
        /// </summary>
        public LabelBinding Current
        {
            get
            {
                return current;
            }
            set
            {
                current = ( value == null ) ? new LabelBinding () : value;
            }
        }
        private LabelBinding current;

	    /// <summary>
	    /// Reads and writes go to the Current binding object, so they affect every holder of that
	    /// instance.
	    /// </summary>
	    public LegendMarker Descriptor
	    {
		    get
		    {
			    return current.Descriptor;
		    }
		    set
		    {
			    current.Descriptor = value;
		    }
	    }

	    public ElementStyle Binding
	    {
		    get
		    {
			    return current.Binding;
		    }
		    set
		    {
			    current.Binding = value;
		    }
	    }

        /// <summary>
        /// Falls back to Current when the lookup gives nothing or an empty binding.
        /// </summary>
        public LabelBinding this[int i] { get {
	        LabelBinding b = LookupBinding (i);
	        if (b != null && !b.IsEmpty)
		        return b;

	        return Current;
        } }
        /// <summary>
        /// True only when the table has an item whose Binding is set. A Descriptor alone does not
        /// count, and no table means false.
        /// </summary>
        public bool HasBinding ( int a )
        {
	        LabelBinding b = LookupBinding (a);
	        if (b != null)
		        return b.Binding != null;

	        return false;
        }

        public IItemLookup Table {
            get { return table; }
            set { table = value; }
        }

        public bool HasTable {
            get { return (table != null); }
        }

        private LabelBinding LookupBinding (int a) {
            if (table != null)
                return table.GetItem(a);

            return null;
        }

        private IItemLookup table = null;
    }
}
