/*
 * Turns Renvaria product responses into local product records: the list response maps onto
 * ProductResultWrapper by convention, and each product maps member by member.
 */
using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.Renvaria
{
    public class ProductResultWrapperProfile : Profile
    {
        public ProductResultWrapperProfile()
        {
            CreateMap<RenvariaProductsResponse, ProductResultWrapper>();
            // The product number is trimmed and lowercased, and the result fills both the PLU code
            // and the integration product ID, so " AB12 " becomes "ab12" in each.
            CreateMap<RenvariaProductResponse, DbSmsProduct>()
                .ForMember(x => x.ProductPLUCode, o => o.MapFrom(p => p.No.Trim().ToLower()))
                .ForMember(x => x.IntegrationSystemProductID, o => o.MapFrom(p => p.No.Trim().ToLower()))
                .ForMember(x => x.ProductDescription, o => o.MapFrom(p => p.Description))
                .ForMember(x => x.ProductInactive, o => o.MapFrom(p => p.Blocked))
                .ForMember(x => x.ProductTypeOrder, o => o.MapFrom(p => p.BaseUnitOfMeasure))
                .ForMember(x => x.ProductEANBarcode, o => o.MapFrom(p => HandleBarcode(p.GTIN)))
                .ForMember(x => x.ProductCost, o => o.MapFrom(p => p.UnitCost))
                .ForMember(x => x.ProductPrice, o => o.MapFrom(p => p.UnitPrice))
                .ForMember(x => x.GeneralProductPostingGroup, o => o.MapFrom(p => p.GeneralProductPostingGroup));
        }

        /// <summary>
        /// Returns a boxed long when the whole GTIN string parses, such as "5901234123457". Null,
        /// non-numeric or out-of-range text gives 0 instead. Leading zeros are dropped, so "0123"
        /// becomes 123.
        /// </summary>
        private object HandleBarcode(string strBarcode)
        {
            if (long.TryParse(strBarcode, out long lngBarcode))
            {
                return lngBarcode;
            }
            return 0;
        }
    }
}
