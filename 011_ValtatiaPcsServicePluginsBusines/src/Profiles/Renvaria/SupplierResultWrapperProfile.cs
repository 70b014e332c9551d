/*
 * Registers AutoMapper mappings that turn supplier responses into a results wrapper and into
 * DbPcsSupplier rows. Most supplier fields copy across one to one, but the two address lines are
 * merged into a single address string.
 */
using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.Renvaria
{
    public class SupplierResultWrapperProfile : Profile
    {
        public SupplierResultWrapperProfile()
        {
            // No member rules are given here, so AutoMapper matches the two types' members by name
            // alone.
            this.CreateMap<RenvariaSuppliersResponse, SuppliersResultWrapper>();
            // Each ForMember sends a source property to a differently named target field. Target
            // members not listed here fall back to AutoMapper's same-name matching.
            this.CreateMap<RenvariaSupplierResponse, DbPcsSupplier>()
                .ForMember(x => x.fldIntegrationSystemSupplierID, o => o.MapFrom(p => p.No))
                .ForMember(x => x.fldSupplierName, o => o.MapFrom(p => p.Name))
                .ForMember(x => x.fldSupplierAddress, o => o.MapFrom(p => this.HandleAddress(p)))
                .ForMember(x => x.fldSupplierCity, o => o.MapFrom(p => p.City))
                .ForMember(x => x.fldSupplierState, o => o.MapFrom(p => p.State))
                .ForMember(x => x.fldSupplierPostCode, o => o.MapFrom(p => p.PostCode))
                .ForMember(x => x.fldSupplierTel, o => o.MapFrom(p => p.PhoneNo))
                .ForMember(x => x.Blocked, o => o.MapFrom(p => p.Blocked))
                .ForMember(x => x.fldSupplierEmail, o => o.MapFrom(p => p.Email))
                .ForMember(x => x.fldSupplierWeb, o => o.MapFrom(p => p.WebSite))
                .ForMember(x => x.fldSupplierContact1, o => o.MapFrom(p => p.ContactName))
                .ForMember(x => x.fldSupplierFax, o => o.MapFrom(p => p.FaxNo))
                .ForMember(x => x.fldSupplierABN, o => o.MapFrom(p => p.ABN));
        }

        private string HandleAddress(RenvariaSupplierResponse response)
        {
            var address = response.Address;
            // Example: Address "12 High St" with AddressLineTwo "Unit 4" gives "12 High St, Unit
            // 4". A null or whitespace second line leaves Address unchanged.
            if (!string.IsNullOrWhiteSpace(response.AddressLineTwo))
            {
                // If Address is null, interpolation treats it as empty, giving ", Unit 4".
                address = $"{address}, {response.AddressLineTwo}";
            }
            return address;
        }
    }
}
