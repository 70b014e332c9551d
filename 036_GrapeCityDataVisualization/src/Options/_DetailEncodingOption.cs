/*
 * Holds the grouping settings for one encoding: an optional sort, a Group mode and two flags,
 * added to the field and label kept by _EncodingOption. Each setter writes only when the new value
 * differs from the stored one, and each property names the converter used for its JSON value. The
 * constructor first installs the defaults: no sort, Group.Cluster, and both flags false. Only
 * after that, and only when an element is supplied, does it pass the instance, the element and
 * strictMode to b.a.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// It is used to configure data grouping methods.
    /// </summary>
    public class _DetailEncodingOption : _EncodingOption, IDetailEncodingOption
    {
        private ISortEncodingOption _sort;
        private Group _group;
        private bool _excludeNulls;
        private bool _onlySortBeforeGrouping;

        [_JsonDeserializerConverterAttribute(typeof(_SortEncodingOptionConverter), true)]
        public ISortEncodingOption sort {
            get
            {
                return this._sort;
            }
            set {
                if (this._sort != value){                    this._sort = value;
                }            
            }        
        }
        /// <summary>
        /// The attribute's default of Group.Cluster matches the value the constructor assigns, so
        /// both paths start from the same grouping.
        /// </summary>
        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), true, typeof(Group), Group.Cluster)]
        public Group group {
            get
            {
                return _group;
            }
            set {
                if (_group != value){                    _group = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_BooleanConverter), true, false)]
        public bool excludeNulls {
            get
            {
                return this._excludeNulls;
            }
            set {
                if (this._excludeNulls != value){                    this._excludeNulls = value;
                }            
            }        
        }
        [_JsonDeserializerConverterAttribute(typeof(_BooleanConverter), true, false)]
        public bool onlySortBeforeGrouping {
            get
            {
                return this._onlySortBeforeGrouping;
            }
            set {
                if (this._onlySortBeforeGrouping != value){                    this._onlySortBeforeGrouping = value;
                }            
            }        
        }

        /// <summary>
        /// The base constructor gets null instead of option, so the element is handled once, by the
        /// b.a call below, after this class's fields already hold their defaults.
        /// </summary>
        public _DetailEncodingOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._sort = null;
            _group = Group.Cluster;
            this._excludeNulls = false;
            this._onlySortBeforeGrouping = false;
            if (option != null){                global::b.a(this, option, strictMode);
            }        
        }

    }

}
