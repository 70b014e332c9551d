/*
 * Defines three option classes that describe rules as nested data: a rule holds condition and type
 * strings plus a list of actions, each action names a target element and holds a list of
 * name/value property entries. Each class starts from its own defaults in the constructor and,
 * only when a JSON element is supplied, passes itself to _Resolver afterwards, so anything the
 * resolver assigns replaces those defaults. The two list-valued properties turn null into an empty
 * list, so callers can iterate them without a null check.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using GrapeCity.DataVisualization.Chart;

    public class _RuleActionOption : _Option, IRuleActionOption
    {
        private string _targetElement;
        /// <summary>
        /// Starts as an empty list in the constructor and is never set to null by the setter, so
        /// code that walks the properties can assume a list exists.
        /// </summary>
        private List<IRuleActionPropertyOption> _properties;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string targetElement
        {
            get
            {
                return _targetElement;
            }
            set
            {
                if (_targetElement != value)
                {
                    _targetElement = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_RuleActionPropertyOption")]
        public List<IRuleActionPropertyOption> properties
        {
            get
            {
                return _properties;
            }
            set
            {
                // A null assignment resets to a fresh empty list rather than storing null;
                // assigning the same list instance again is a no-op because the comparison below
                // is by reference.
                if (value == null)
                {
                    _properties = new List<IRuleActionPropertyOption>();
                    return;
                }

                if (_properties != value)
                {
                    _properties = value;
                }
            }
        }

        /// <summary>
        /// Fields get their defaults before resolving, so with option null the object is left at
        /// targetElement null and an empty properties list.
        /// </summary>
        public _RuleActionOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _targetElement = null;
            _properties = new List<IRuleActionPropertyOption>();
            if (option != null)
                _Resolver<_RuleActionOption>.resolve(this, option, strictMode);
        }
    }

    public class _RuleActionPropertyOption : _Option, IRuleActionPropertyOption
    {
        private string _name;
        private object _value;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        [Validator(typeof(_StringValidator), true, true, true)]
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                // The value is run through the string validator first and its return value is what
                // gets stored, so the stored name may differ from the value passed in.
                value = new _StringValidator(true, true, true).validate(value, "name", this);
                if (_name != value)
                {
                    _name = value;
                }
            }
        }

        public object value
        {
            get
            {
                return _value;
            }
            set
            {
                // Both sides are typed object, so != compares references; two separately boxed
                // equal numbers count as different and the field is simply reassigned, which has
                // the same result.
                if (_value != value)
                {
                    _value = value;
                }
            }
        }

        public _RuleActionPropertyOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _name = null;
            _value = null;
            if (option != null)
                _Resolver<_RuleActionPropertyOption>.resolve(this, option, strictMode);
        }
    }

    public class _RuleOption : _Option, IRuleOption
    {
        /// <summary>
        /// Condition and type are stored exactly as given, with no validation, and both stay null
        /// unless set or resolved.
        /// </summary>
        private string _condition;
        private string _type;
        private List<IRuleActionOption> _actions;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string condition
        {
            get
            {
                return _condition;
            }
            set
            {
                if (_condition != value)
                {
                    _condition = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type != value)
                {
                    _type = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_RuleActionOption")]
        public List<IRuleActionOption> actions
        {
            get
            {
                return _actions;
            }
            set
            {
                // As with properties on actions, null becomes an empty list, so actions is never
                // null after construction or assignment through this setter.
                if (value == null)
                {
                    _actions = new List<IRuleActionOption>();

                    return;
                }
                if (_actions != value)
                {
                    _actions = value;
                }
            }
        }

        /// <summary>
        /// Defaults are condition and type null and an empty actions list; resolving runs only when
        /// an option element is passed, and after these assignments.
        /// </summary>
        public _RuleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _condition = null;
            _type = null;
            _actions = new List<IRuleActionOption>();
            if (option != null)
                _Resolver<_RuleOption>.resolve(this, option, strictMode);
        }
    }
}
