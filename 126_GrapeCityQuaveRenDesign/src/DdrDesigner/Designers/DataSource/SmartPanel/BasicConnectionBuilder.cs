/*
 * Treats the whole connection string as one opaque text: assigning ConnectionString in the base
 * class calls ParseConnectionString, which evaluates the expression and stores the text, and
 * BuildConnectionString turns that text back into an expression. Keys, the password option and
 * advanced properties are inert, so nothing is edited piecewise.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Util;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal sealed class BasicConnectionBuilder : ConnectionBuilder
    {
        private string _localConnectionString;

        public BasicConnectionBuilder(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo connectionString, IServiceProvider serviceProvider) 
            : base(connectionString, serviceProvider) { }

        public override void Initialize()
        {
        }

        public override string this[string key]
        {
            get { return ""; }
            set { }
        }

        public override bool SavePassword
        {
            get { return false; }
            set {  }
        }

        public override void ParseConnectionString(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo connectionString)
        {
            // Without an evaluator service in the provider, the stored text becomes an empty
            // string.
            var connectionValue = EvaluateExpressionAsString(connectionString);
            _localConnectionString = connectionValue;
        }

        public override GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BuildConnectionString()
        {
            return GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(_localConnectionString);
        }

        protected override AdvancedPropertyInfo[] GetAdvancedProperties()
        {
            // An empty array leaves the property grid with no advanced settings.
            return Array.Empty<AdvancedPropertyInfo>();
        }
    }
}
