/*
 * Sets up AutoMapper maps that turn customer responses into a wrapper type and into DbSmsCompany
 * records, renaming each source field to its company column and joining two address lines into one
 * address string.
 */
using Valtatia.SMSOrders;

using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.Renvaria
{
    public class CustomerResultWrapperProfile : Profile
    {
        public CustomerResultWrapperProfile()
        {
            // No member options are given here, so AutoMapper pairs members of these two types by
            // matching names.
            CreateMap<RenvariaCustomersResponse, CustomerResultWrapper>();

            CreateMap<RenvariaCustomerResponse, DbSmsCompany>()
                .ForMember(x => x.IntegrationSystemCompanyID, o => o.MapFrom(p => p.No))
                .ForMember(x => x.CompanyName, o => o.MapFrom(p => p.Name))
                .ForMember(x => x.CompanyABN, o => o.MapFrom(p => p.Abn))
                .ForMember(x => x.CompanyAddress, o => o.MapFrom(p => HandleAddress(p)))
                .ForMember(x => x.CompanyPostcode, o => o.MapFrom(p => p.PostCode))
                .ForMember(x => x.Suburb, o => o.MapFrom(p => p.Suburb))
                .ForMember(x => x.State, o => o.MapFrom(p => p.State))
                .ForMember(x => x.CompanyTel, o => o.MapFrom(p => p.PhoneNo))
                .ForMember(x => x.MobilePhoneNo, o => o.MapFrom(p => p.MobilePhoneNo))
                .ForMember(x => x.CompanyEmailAddress, o => o.MapFrom(p => p.Email))
                .ForMember(x => x.CompanyContact, o => o.MapFrom(p => p.ContactName))
                .ForMember(x => x.CompanyFax, o => o.MapFrom(p => p.FaxNo))
                .ForMember(x => x.CompanyWebsite, o => o.MapFrom(p => p.WebSite));
        }

        /// <summary>
        /// Example: line one "12 High St" with line two "Unit 4" gives "12 High St, Unit 4"; a
        /// null, empty or whitespace second line returns line one unchanged.
        /// </summary>
        private string HandleAddress(RenvariaCustomerResponse response)
        {
            string result = response.AddressLineOne;

            if (string.IsNullOrWhiteSpace(response.AddressLineTwo) is false)
            {
                result = string.Format("{0}, {1}", result, response.AddressLineTwo);
            }

            return result;
        }
    }
}
