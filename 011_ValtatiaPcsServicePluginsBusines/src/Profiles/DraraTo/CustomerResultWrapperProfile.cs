/*
 * Defines AutoMapper maps, applied once this profile is added to a mapper configuration, that turn
 * a customers response into a result wrapper and each customer response into a DbSmsCompany
 * record.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.DraraTo
{
  using AutoMapper;
  
  public class CustomerResultWrapperProfile : Profile
  {
    public CustomerResultWrapperProfile()
    {
      // No member options are given, so members are matched only by AutoMapper's same-name
      // convention.
      CreateMap<DraraToCustomersResponse, CustomerResultWrapper>();

      // Most names differ between the two types, so each field is paired explicitly; destination
      // members not listed here still fall back to same-name matching.
      CreateMap<DraraToCustomerResponse, DbSmsCompany>()
        .ForMember(x => x.IntegrationSystemCompanyID, o => o.MapFrom(p => p.No))
        .ForMember(x => x.CompanyName, o => o.MapFrom(p => p.Name))
        .ForMember(x => x.CompanyABN, o => o.MapFrom(p => p.Abn))
        .ForMember(x => x.CompanyAddress, o => o.MapFrom(p => p.Address))
        .ForMember(x => x.CompanyPostcode, o => o.MapFrom(p => p.PostCode))
        .ForMember(x => x.Suburb, o => o.MapFrom(p => p.Suburb))
        .ForMember(x => x.State, o => o.MapFrom(p => p.State))
        .ForMember(x => x.CompanyTel, o => o.MapFrom(p => p.PhoneNo))
        .ForMember(x => x.MobilePhoneNo, o => o.MapFrom(p => p.MobilePhoneNo))
        .ForMember(x => x.CompanyEmailAddress, o => o.MapFrom(p => p.Email))
        .ForMember(x => x.CompanyContact, o => o.MapFrom(p => p.ContactName))
        .ForMember(x => x.CompanyCreditDays, o => o.MapFrom(p => p.PaymentTerms));
    }
  }
}
