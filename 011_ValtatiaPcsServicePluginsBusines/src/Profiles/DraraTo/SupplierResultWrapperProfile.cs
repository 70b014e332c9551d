/*
 * Configures AutoMapper mappings from the DraraTo supplier responses to the integration's supplier
 * types. The list response maps to SuppliersResultWrapper by AutoMapper's name matching. Each
 * supplier maps field by field to a DbPcsSupplier. HandleAddress merges the two address lines into
 * one field, and HandleEmail merges up to three email fields into one.
 */
#region using directives

using AutoMapper;

#endregion

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.DraraTo
{
    public class SupplierResultWrapperProfile : Profile
    {
        public SupplierResultWrapperProfile()
        {
            CreateMap<DraraToSuppliersResponse, SuppliersResultWrapper>();

            CreateMap<DraraToSupplierResponse, DbPcsSupplier>()
                .ForMember(x => x.fldIntegrationSystemSupplierID, o => o.MapFrom(p => p.No))
                .ForMember(x => x.fldSupplierName, o => o.MapFrom(p => p.Name))
                .ForMember(x => x.fldSupplierAddress, o => o.MapFrom(p => HandleAddress(p)))
                .ForMember(x => x.fldSupplierCity, o => o.MapFrom(p => p.City))
                .ForMember(x => x.fldSupplierState, o => o.MapFrom(p => p.State))
                .ForMember(x => x.fldSupplierPostCode, o => o.MapFrom(p => p.PostCode))
                .ForMember(x => x.fldSupplierTel, o => o.MapFrom(p => p.PhoneNo))
                .ForMember(x => x.MobilePhoneNo, o => o.MapFrom(p => p.MobilePhoneNo))
                .ForMember(x => x.fldSupplierFax, o => o.MapFrom(p => p.FaxNo))
                .ForMember(x => x.Blocked, o => o.MapFrom(p => p.Blocked))
                .ForMember(x => x.fldSupplierEmail, o => o.MapFrom(p => HandleEmail(p)))
                .ForMember(x => x.fldSupplierABN, o => o.MapFrom(p => p.ABN))
                .ForMember(x => x.fldSupplierTerms, o => o.MapFrom(p => p.PaymentTermsCode));
        }

        /// <summary>
        /// Starts from Email and appends EmailTwo and RemittanceEmail, each after a semicolon, only
        /// when that value is not null or whitespace. For example, "a@x", blank and "r@x" give
        /// "a@x;r@x". If Email is null and EmailTwo is "b@x", string.Format treats the null as
        /// empty and the result is ";b@x".
        /// </summary>
        private string HandleEmail(DraraToSupplierResponse response)
        {
            var emails = response.Email;

            if (!string.IsNullOrWhiteSpace(response.EmailTwo))
            {
                emails = string.Format("{0};{1}", emails, response.EmailTwo);
            }

            if (!string.IsNullOrWhiteSpace(response.RemittanceEmail))
            {
                emails = string.Format("{0};{1}", emails, response.RemittanceEmail);
            }

            return emails;
        }

        /// <summary>
        /// Appends AddressLineTwo after ", " only when it is not null or whitespace, so "1 Main St"
        /// and "Unit 2" give "1 Main St, Unit 2". If the second line is blank, Address is returned
        /// unchanged, even when Address is null.
        /// </summary>
        private string HandleAddress(DraraToSupplierResponse response)
        {
            var address = response.Address;

            if (!string.IsNullOrWhiteSpace(response.AddressLineTwo))
            {
                address = string.Format("{0}, {1}", address, response.AddressLineTwo);
            }

            return address;
        }
    }
}
