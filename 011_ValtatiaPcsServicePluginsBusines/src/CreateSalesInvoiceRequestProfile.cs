/*
 * Configures AutoMapper to turn sales invoice header and line requests into the DraraTo request
 * types, mostly by copying fields of the same name.
 */
using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreateSalesInvoiceRequestProfile : Profile
    {
        public CreateSalesInvoiceRequestProfile()
        {
            CreateMap<CreateSalesInvoiceRequest, DraraToCreateSalesInvoiceRequest>()
                .ForMember(x => x.SellToCustomerNo, o => o.MapFrom(p => p.SellToCustomerNo))
                .ForMember(x => x.YourReference, o => o.MapFrom(p => p.YourReference))
                .ForSourceMember(x => x.SalesInvoiceLines, o => o.DoNotValidate())
                .ForSourceMember(x => x.LineResult, o => o.DoNotValidate());

            CreateMap<CreateSalesInvoiceLineRequest, DraraToCreateSalesInvoiceLineRequest>()
                .ForMember(x => x.DocumentNo, o => o.MapFrom(p => p.DocumentNo))
                .ForMember(x => x.LineNo, o => o.MapFrom(p => p.LineNo))
                .ForMember(x => x.Type, o => o.MapFrom(p => "Item"))
                .ForMember(x => x.No, o => o.MapFrom(p => p.No))
                .ForMember(x => x.Quantity, o => o.MapFrom(p => p.Quantity))
                .ForMember(x => x.UnitOfMeasureCode, o => o.MapFrom(p => p.UnitOfMeasureCode))
                .ForMember(x => x.UnitPrice, o => o.MapFrom(p => p.UnitPrice));
        }
    }
}
