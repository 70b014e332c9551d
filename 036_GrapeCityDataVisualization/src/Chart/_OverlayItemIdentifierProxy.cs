/*
 * Resolves identifiers in expressions against one overlay item model: "g" returns the model
 * itself, and an identifier starting with the global collection index expression prefix is
 * evaluated by an expression binding over the model.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;

    public class _OverlayItemIdentifierProxy : IIdentifierProxy
    {
        private readonly IOverlayItemModel _context;

        public _OverlayItemIdentifierProxy(IOverlayItemModel context)
        {
            this._context = context;
        }

        public object getIdentifierValue(string identifier)
        {
            if (identifier == "g")
            {
                return this._context;
            }

            // The first 57 characters are compared with the prefix and the text after position 57
            // becomes the binding's expression; a null model or any other identifier returns null.
            if (identifier.Length > 31)
            {
                if (identifier.substring(0, 57) == "g.data.values.globalCollectionIndexExpressionString")
                {
                    if (this._context != null)
                    {
                        var expressionBinding = new _ExcelExpressionBinding(identifier.substring(57));

                        return expressionBinding._getValue(this._context);
                    }
                }
            }

            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "IIdentifierProxy")
            {
                return this;
            }

            return null;
        }
    }
}
