/*
 * Configures AutoMapper mappings from the DraraTo product responses to the integration's product
 * types. The list response maps to ProductResultWrapper by AutoMapper's name matching. Each
 * product maps to a DbSmsProduct, with its number filling both the PLU code and the integration
 * system ID, and its GTIN passed through HandleBarcode.
 */
#region using directives

using AutoMapper;

#endregion

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.DraraTo
{
    public class ProductResultWrapperProfile : Profile
    {
        public ProductResultWrapperProfile()
        {
            CreateMap<DraraToProductsResponse, ProductResultWrapper>();

            CreateMap<DraraToProductResponse, DbSmsProduct>()
                .ForMember(x => x.ProductPLUCode, o => o.MapFrom(p => p.No))
                .ForMember(x => x.IntegrationSystemProductID, o => o.MapFrom(p => p.No))
                .ForMember(x => x.ProductDescription, o => o.MapFrom(p => p.Description))
                .ForMember(x => x.Blocked, o => o.MapFrom(p => p.Blocked))
                .ForMember(x => x.ProductTypeOrder, o => o.MapFrom(p => p.BaseUnitOfMeasure))
                .ForMember(x => x.ProductEANBarcode, o => o.MapFrom(p => HandleBarcode(p.GTIN)))
                .ForMember(x => x.ProductCost, o => o.MapFrom(p => p.UnitCost))
                .ForMember(x => x.ProductPrice, o => o.MapFrom(p => p.UnitPrice))
                .ForMember(x => x.GeneralProductPostingGroup, o => o.MapFrom(p => p.GenProdPostingGroup));
        }

        /// <summary>
        /// Returns the GTIN as a boxed long when long.TryParse accepts it, otherwise 0. For
        /// example, "9300000000017" becomes 9300000000017, while null, empty, letters or a value
        /// beyond the long range all give 0. A leading zero is lost, so "0123" becomes 123.
        /// </summary>
        private object HandleBarcode(string strBarcode)
        {
            long longBarcode;
            var canParse = long.TryParse(strBarcode, out longBarcode);
            return canParse ? (object)longBarcode : 0;
        }
    }
}
