/*
 * Shows tile providers by their display names in the property grid while storing each provider's
 * internal name as the expression. ConvertFrom turns a chosen display name into an expression
 * holding that provider's Name, and ConvertTo turns such an expression back into the display name.
 * Text or expressions that match no provider go to the string-expression base converter. The
 * provider list is re-read from the tile providers manager on the designer host on every
 * conversion. The drop-down values are built once and then cached for the converter instance.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Util;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class TileProviderExpressionInfoConverter : StringExpressionInfoConverter
    {
        /// <summary>
        /// Filled on the first GetStandardValues call and reused afterwards, so providers added or
        /// removed later do not appear in the list.
        /// </summary>
        private TypeConverter.StandardValuesCollection _standardValues;
        private TileProviderInfo[] _tileProviders;

        private TileProviderInfo[] GetTileProviders(ITypeDescriptorContext context)
        {
            var host = DesignerServiceHelper.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            var service = host.GetService<ITileProvidersManager>();
            // With no manager registered the list is empty, so every conversion falls through to
            // the base converter and the drop-down is empty.
            _tileProviders = service != null
                ? service.Providers.ToArray()
                : new TileProviderInfo[0];
            return _tileProviders;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var providerName = (string)value;
            // For example, if a provider has DisplayName "Street Map" and Name "street", choosing
            // "Street Map" stores the expression "street".
            var provider = GetTileProviders(context).FirstOrDefault(p => p.DisplayName == providerName);
            if (provider != null)
                return ExpressionInfo.FromString(provider.Name);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            // Only string targets are handled here, and the expression's text must equal a
            // provider's Name exactly for its display name to be shown.
            if (destinationType == typeof(string) && value is ExpressionInfo expressionInfo)
            {
                var providerName = expressionInfo.ToString();
                var tileProvider = GetTileProviders(context).FirstOrDefault(p => p.Name == providerName);
                if (tileProvider != null)
                    return tileProvider.DisplayName;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The null-coalescing assignment builds the array on the first call only.
            return _standardValues ?? (_standardValues = new TypeConverter.StandardValuesCollection(
                GetTileProviders(context).Select(p => p.DisplayName).ToArray()));
        }
    }
}
