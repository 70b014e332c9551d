/*
 * Models one node in a tree of named, aggregated points, plus the content sites that fill in its
 * tooltip and data label templates. Each node keeps its name, a value aggregated once from its
 * items, and a list of children. Every read of tooltipContentSite or dataLabelContentSite builds a
 * new site. A site finds the root node and reads the options and detail definition from the root's
 * parent. From those it chooses the tokens a template may use. fromToken then resolves a token in
 * one of two ways: a detail field becomes an ancestor's name, and any other field is resolved
 * through a tooltip definition applied to this node's items.
 */
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace DataVisualization.models
{
    abstract class _HierarchicalBasePointData : _PointData, IHierarchicalPointModel
    {
        private class _TooltipContentSite : _HierarchicalContentSite, IContentSite
        {
            public _TooltipContentSite(_HierarchicalBasePointData point) : base(point)
            {
                var tooltipTemplate = _root.parent._option().config.tooltip.template;
                // With no tooltip template, or an empty one, the tokens are the detail fields down
                // to this node's depth. The new list is dropped, and _tokens refers to the same
                // list as _details.
                if (tooltipTemplate == null || tooltipTemplate.Length <= 0)
                {
                    _tokens = new List<string>();
                    _tokens = _details;
                    return;
                }

                _tokens = new List<string>();
                var tooltipEncodings = _root.parent._option().encodings.tooltip;
                if (tooltipEncodings.Count > 0)
                {
                    // With a template, the tokens are the tooltip encoding fields in order, each
                    // kept once. For example, fields sales, profit, sales give [sales, profit].
                    foreach (_AggregateEncodingOption item in tooltipEncodings)
                    {
                        if (_tokens.IndexOf(item.field) == -1)
                        {
                            _tokens.Add(item.field);
                        }
                    }
                }
            }

            public override string template
            {
                get
                {
                    var defs = _root.parent._tooltipDefinitions();
                    // Without tooltip definitions there is no tooltip text at all, even when a
                    // template is configured.
                    if (defs == null || defs.Count <= 0)
                    {
                        return null;
                    }
                    var tooltipTemplate = _root.parent._option().config.tooltip.template;
                    // A configured template takes precedence over the generated one.
                    if (tooltipTemplate != null) {
                        return tooltipTemplate;
                    }

                    return _defaultTemplate();
                }
            }

            /// <summary>
            /// This runs only when no template is configured, so _tokens holds the detail fields
            /// chosen in the constructor. It returns null when there are no tooltip encodings.
            /// </summary>
            protected string _defaultTemplate()
            {
                var encodings = _root.parent._option().encodings.tooltip;
                var tokens = new List<string>();
                if (encodings.Count > 0)
                {
                    tokens = _tokens;
                }
                else
                {
                    return null;
                }

                // Each token becomes a name:value placeholder pair, joined with spaces. For
                // example, tokens [region, country] give "{region.name}:{region.value}
                // {country.name}:{country.value}".
                var fragment = tokens.Select<string, string>((token) =>
                {
                    return $"{{{token}.name}}:{{{token}.value}}";
                });

                return String.Join(" ", fragment);
            }
        }

        private class _DataLabelContentSite : _HierarchicalContentSite, IContentSite
        {
            public _DataLabelContentSite(_HierarchicalBasePointData point) : base(point)
            {
                // Tokens are chosen as in the tooltip site, but from the text template and text
                // encodings.
                var dataLabelTemplate = _root.parent._option().config.text.template;
                if (dataLabelTemplate == null || dataLabelTemplate.Length <= 0)
                {
                    _tokens = new List<string>();
                    _tokens = _details;
                    return;
                }

                _tokens = new List<string>();
                var dataLabelEncodings = _root.parent._option().encodings.text;
                if (dataLabelEncodings.Count > 0)
                {
                    foreach (_AggregateEncodingOption item in dataLabelEncodings)
                    {
                        if (_tokens.IndexOf(item.field) == -1)
                        {
                            _tokens.Add(item.field);
                        }
                    }
                }
            }

            public string defaultProperty { get; }
            public LiteralToken[] literalTokens { get; }

            public MultiType fromToken(string token, double index)
            {
                return new MultiType(null);
            }

            public override string template
            {
                get
                {
                    var encodings = _root.parent._option().encodings.text;
                    // With no text encodings, a null or empty list, the label has no text,
                    // whatever template is set.
                    if (encodings == null || encodings.Count <= 0)
                    {
                        return null;
                    }
                    var dataLabelTemplate = _root.parent._option().config.text.template;
                    if (dataLabelTemplate != null)
                    {
                        return dataLabelTemplate;
                    }

                    return _defaultTemplate();
                }
            }

            /// <summary>
            /// Unlike the tooltip version, this rebuilds the tokens from the text encodings, each
            /// field once, instead of reusing _tokens.
            /// </summary>
            protected string _defaultTemplate()
            {
                var encodings = _root.parent._option().encodings.text;
                var tokens = new List<string>();
                if (encodings.Count > 0)
                {
                    foreach (_AggregateEncodingOption item in encodings)
                    {
                        if (tokens.IndexOf(item.field) == -1)
                        {
                            tokens.Add(item.field);
                        }
                    }
                }
                else
                {
                    return null;
                }

                var fragment = tokens.Select<string, string>((token) =>
                {
                    return $"{{{token}.name}}:{{{token}.value}}";
                });

                return String.Join(" ", fragment);
            }
        }

        /// <summary>
        /// Shared state for both sites: the node, its root, and the detail field names that apply
        /// at the node's depth.
        /// </summary>
        private abstract class _HierarchicalContentSite : IContentSite
        {
            public abstract string template { get; }

            protected string _template;
            protected _HierarchicalBasePointData _point;
            protected List<string> _tokens;
            protected _HierarchicalRootPointData _root;
            protected List<string> _details;

            public _HierarchicalContentSite(_HierarchicalBasePointData point)
            {
                _point = point;
                // The root is the node itself or is found through _root(). If the node is neither
                // type, _root and _details stay null.
                if (_point is _HierarchicalRootPointData)
                {
                    _root = (_HierarchicalRootPointData)_point;
                }
                else if (_point is _HierarchicalPointData)
                {
                    _root = ((_HierarchicalPointData)_point)._root();
                }
                if (_root != null)
                {
                    var detail = _root.parent._detailDefinition();
                    if (detail != null)
                    {
                        _details = new List<string>();
                        // Only the first depth detail fields are kept. For example, with fields
                        // region, country, city and a node at depth 2, _details is [region,
                        // country].
                        for (var i = 0; i < detail._fieldDefinitions.Count && i < point.depth; i++)
                        {
                            _details.Add(detail._fieldDefinitions[i]._field()._name);
                        }
                    }
                }
            }

            public string defaultProperty { get { return "value"; } }
            public List<LiteralToken> literalTokens { get { return new List<LiteralToken>(); } }

            /// <summary>
            /// Tokens outside _tokens resolve to null. The tooltip template decides whether the
            /// non-ancestor lookups run.
            /// </summary>
            public dynamic fromToken(string token, double index)
            {
                var template = _root.parent._option().config.tooltip.template;
                dynamic value = new ExpandoObject();
                if (_tokens.IndexOf(token) != -1)
                {
                    // The position of a detail field in _details is its tree level. Index 0
                    // (region) maps to the ancestor at depth 1, whose name is the region value.
                    var depth = _details.IndexOf(token);
                    if (depth != -1)
                    {
                        var parent = _getParent(_point, depth);
                        if (parent != null)
                        {
                            value.name = token;
                            value.value = parent.name;
                            value.aggregate = null; return value;
                        }
                    }
                    if (template != null)
                    {
                        // Tokens that are not detail fields are resolved through the tooltip
                        // definition with the same name, using this node's items.
                        if (_root.parent._detailDefinition()._fieldDefinitions.Select<_FieldDefinition, string>(p => p._field()._name).ToList().IndexOf(token) < 0)
                        {
                            dynamic val = new ExpandoObject();

                            val.name = null;
                            val.value = null;
                            val.aggregate = null;

                            // Where is lazy, so the predicate fills val only when Any()
                            // enumerates. Enumeration stops at the first match.
                            var result = _root.parent._tooltipDefinitions().Where(item =>
                            {
                                if (item.name == token)
                                {
                                    val.name = item._label();
                                    val.value = item._toItem(_point._items());
                                    val.aggregate = item._aggregate;
                                    return true;
                                }
                                return false;
                            }); if (result.Any()) { return val; }
                        }
                        else
                        {
                            // A detail field with no matching ancestor yields the token as its
                            // name and an empty value.
                            value.name = token;
                            value.value = "";
                            value.aggregate = null; return value;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// The search moves up parent links until a node has depth targetDepth + 1. It returns
            /// null once a parent is not a hierarchical point. For example, targetDepth 0 from a
            /// depth 3 node checks depths 3, 2 and then 1.
            /// </summary>
            private _HierarchicalBasePointData _getParent(_HierarchicalBasePointData point, double targetDepth)
            {
                if (point != null)
                {
                    if (point.depth == targetDepth + 1)
                    {
                        return point;
                    }
                    if (point.parent is _HierarchicalBasePointData)
                    {
                        return _getParent((_HierarchicalBasePointData)point.parent, targetDepth);
                    }
                }
                return null;
            }
        }

        public abstract double depth { get; }

        string ___name;
        double ___value;
        List<IHierarchicalPointModel> ___children = new List<IHierarchicalPointModel>();

        public _HierarchicalBasePointData(string name, _AggregateValueDefinition valueDefinition, List<object> items) : base(items)
        {
            ___name = name;
            // The value is aggregated once, here, from the node's own items. value and item both
            // return this number.
            ___value = valueDefinition._toValue(items);
        }

        public override object item { get { return ___value; } }
        public string name { get { return ___name; } }
        public double value { get { return ___value; } }
        public List<IHierarchicalPointModel> children { get { return ___children; } }
        /// <summary>
        /// A new site is built on each read, so it reflects the options as they are at that moment.
        /// </summary>
        public override IContentSite tooltipContentSite { get { return new _TooltipContentSite(this); } }
        public override IContentSite dataLabelContentSite { get { return new _DataLabelContentSite(this); } }
    }
}
