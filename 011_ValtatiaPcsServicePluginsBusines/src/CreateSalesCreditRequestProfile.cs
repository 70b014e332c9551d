/*
 * Declares AutoMapper conversions from the credit request and credit line request types into their
 * Renvaria counterparts, which take effect once the profile is registered with a mapper
 * configuration.
 */
using AutoMapper;
using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
using System;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreateSalesCreditRequestProfile:Profile
    {
        public CreateSalesCreditRequestProfile()
        {
            // Only SellToCustomerNo is configured here; any other destination members are filled
            // by AutoMapper's same-name matching.
            CreateMap<CreateSalesCreditRequest, RenvariaCreateSalesCreditRequest>()
                .ForMember(x=>x.SellToCustomerNo, opt=>opt.MapFrom(p=>p.SellToCustomerNo));

            CreateMap<CreateSalesCreditLineRequest, RenvariaCreateSalesCreditLineRequest>()
           .ForMember(x => x.DocumentNo, opt => opt.MapFrom(p => p.DocumentNo))
           .ForMember(x => x.LineNo, opt => opt.MapFrom(p => p.LineNo))
           .ForMember(x => x.Type, opt => opt.MapFrom(p => "Item"))
           .ForMember(x => x.No, opt => opt.MapFrom(p => p.No))
           .ForMember(x => x.Quantity, opt => opt.MapFrom(p => p.Quantity))
           .ForMember(x => x.UnitOfMeasureCode, opt => opt.MapFrom(p => p.UnitOfMeasureCode))
           .ForMember(x => x.UnitPrice, opt => opt.MapFrom(p => p.UnitPrice));
        }
    }
}
