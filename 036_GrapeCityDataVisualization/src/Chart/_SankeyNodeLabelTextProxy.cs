/*
 * Lets text templates for Sankey nodes read values from a node view. Node label text is handled by
 * the concrete _SankeyNodeLabelTextProxy, and tooltip text by the abstract
 * _SankeyNodeTooltipTextProxy. Each proxy returns itself for the "token", "identifier" and
 * "format" interfaces. Each one resolves "node" and "node…" identifiers through the node view, and
 * falls back to the built-in string formatting taken from the plot's plugin collection. The label
 * proxy reads default formats from its text option. The tooltip proxy reads them from the plot's
 * value and category encodings and leaves token values to its subclasses.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Template proxy for a Sankey node's label text, bound to a single node view and that label's
    /// text option.
    /// </summary>
    public class _SankeyNodeLabelTextProxy : ITemplateProxy
    {
        private readonly ISankeyNodeView _context;
         private readonly IStringFormatting _stringFormatting;
         private readonly IPlotConfigTextOption _textOption;
        #region ITextFormatProxy
        /// <summary>
        /// The syntax expression is ignored. Every token uses the format value from the label's
        /// text option, and the result is null when no format or value is set.
        /// </summary>
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression) 
        {
            if (this._textOption.format != null && this._textOption.format.value != null)
            {
                return this._textOption.format.value;
            }
            return null;
        }

        public string _getDefaultFormatType()
        {
            if (this._textOption.format != null && this._textOption.format.type != null)
            {
                return this._textOption.format.type;
            }

            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return this._stringFormatting;
        }
        #endregion

        public _SankeyNodeLabelTextProxy(ISankeyNodeView context, IPlotConfigTextOption textOption, IStringFormatting stringFormatting = default)
        {
            this._context = context;
            this._textOption = textOption;
            // With no formatting passed in, a built-in formatter is created from the plugin
            // collection of the node's plot definition. The context must therefore be non-null at
            // construction time.
            this._stringFormatting =(stringFormatting != null ? stringFormatting : 
                _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, context._getSankeyPlotView()._getDefinition()._pluginCollection));
        }

        #region ITokenProxy

        /// <summary>
        /// Only the "data" and "weight" tokens resolve; the path and index arguments are not used.
        /// Every other token, and a null token, gives null.
        /// </summary>
        public IValue getTokenValue(string token,string path, double? index)
        {
            if(token == null)
            {
                return null;
            }
            
            if(token == "data")
            {
                 return new _DataValueInfo(this._context._value, this._stringFormatting);
            }
            else if(token == "weight")
            {
                 // The node's weight is cast to DataValueType so that it is wrapped and formatted
                 // the same way as the data value.
                 return new _DataValueInfo((DataValueType)this._context._weight() , this._stringFormatting);
            }

            return null;
          
        }
        #endregion 

        #region IIdentifierProxy
        /// <summary>
        /// "node" returns the node view itself. A longer name that starts with "node" is bound by
        /// its remainder, so "node.name" becomes a binding on ".name" that is evaluated against the
        /// view.
        /// </summary>
        public object getIdentifierValue(string identifier)
        {
            if (identifier == "node")
            {
                return this._context;
            }
          
            if (identifier.Length > "node".Length &&
            identifier.substring(0, "node".Length)== "node")
            {
                if (this._context != null)
                {
                    _AnyValueBinding binding = new _AnyValueBinding(identifier.substring("node".Length));
                    return binding._getValue(this._context);
                }
            }

            return null;
        }

        #endregion

        #region IQueryInterface
        /// <summary>
        /// This single object serves all three template interfaces, and any other interface name
        /// gives null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "token" || name == "identifier" || name == "format")
            {
                return this;
            }

            return null;
        }
        #endregion
    }

        /// <summary>
        /// Shared tooltip proxy for Sankey nodes. Subclasses supply getTokenValue, while this base
        /// class provides the formats, identifiers and interface lookup.
        /// </summary>
        public abstract class _SankeyNodeTooltipTextProxy<TNodeView> : ITemplateProxy where TNodeView : ISankeyNodeView
    {
        protected readonly TNodeView _nodeView;
        protected readonly IStringFormatting _stringFormatting;
        public _SankeyNodeTooltipTextProxy(TNodeView nodeView, IStringFormatting stringFormatting)
        {
            this._nodeView = nodeView;
            this._stringFormatting = stringFormatting != null ? stringFormatting : _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, nodeView._getSankeyPlotView()._getDefinition()._pluginCollection);
        }

        #region ITextFormatProxy
        /// <summary>
        /// Only token expressions get a default format. The path "data.value" uses the format of
        /// the first value encoding's data field. Under the path "data.fromCategory", the token
        /// "fromCategory" uses the from field's format and "toCategory" uses the to field's format;
        /// anything else gives null.
        /// </summary>
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            if (syntaxExpression is ITokenSyntaxExpression)
            {
                string propertyName = (syntaxExpression as ITokenSyntaxExpression).token;
                var encodingDefinition = this._nodeView._getSankeyPlotView()._getSankeyPlotDefinition()._encodingsDefinition;
                string path = (syntaxExpression as ITokenSyntaxExpression).path;
                if (path == "data.value")
                {
                    return (ArrayExtension.get(encodingDefinition._valueEncodingDefinitions, 0) as IAggregateValueEncodingDefinition)._getDataFieldDefinition()._format;
                }
                else if (path == "data.fromCategory")
                {
                    if (propertyName == "fromCategory")
                    {
                        return encodingDefinition._getSankeyCategoryEncodingDefinition()._fromFieldDefinition._format;
                    }

                    else  if (propertyName == "toCategory")
                    {
                        return encodingDefinition._getSankeyCategoryEncodingDefinition()._toFieldDefinition._format;
                    }
                }

            }

            return null;
        }


        /// <summary>
        /// Tooltips never supply a default format type.
        /// </summary>
        public string _getDefaultFormatType()
        {
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return this._stringFormatting;
        }
        #endregion

       

        #region IIdentifierProxy
        /// <summary>
        /// Resolves identifiers the same way as the label proxy, but against _nodeView.
        /// </summary>
        public object getIdentifierValue(string identifier)
        {
            if (identifier == "node")
            {
                return this._nodeView;
            }
            
            if (identifier.Length > "node".Length &&
            identifier.substring(0, "node".Length)== "node")
            {
                if (this._nodeView != null)
                {
                     _AnyValueBinding binding = new _AnyValueBinding(identifier.substring("node".Length));
                    return binding._getValue(this._nodeView);
                }
            }

            return null;
        }

        #endregion

        #region IQueryInterface
        public IQueryInterface queryInterface(string name)
        {
            if (name == "token" || name == "identifier" || name == "format")
            {
                return this;
            }

            return null;
        }

        #endregion

       

        public abstract IValue getTokenValue(string token, string path, double? index);
    }
}
