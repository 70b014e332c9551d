/*
 * Attributes whose Description and DisplayName text is looked up by resource name from
 * Resources.ResourceManager on every read of the property, not fixed when the attribute is
 * constructed.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen {
    [
        AttributeUsage(AttributeTargets.All)
    ]
    class DescriptionRes : DescriptionAttribute {
        readonly string _resourceName;

        internal DescriptionRes(string resourceName) {
            _resourceName = resourceName;
        }

        /// <summary>
        /// Returns whatever GetString yields for the stored name.
        /// </summary>
        public override string Description {
            get {
                return Resources.ResourceManager.GetString(_resourceName);
            }
        }
    }

    class DisplayNameFromResourceAttribute : DisplayNameAttribute {
        readonly string _resourceName;

        public DisplayNameFromResourceAttribute(string resourceName) {
            _resourceName = resourceName;
        }

        public override string DisplayName {
            get {
                return Resources.ResourceManager.GetString(_resourceName);
            }
        }
    }
    
}
