/*
 * Builds AutoMapper maps that turn the plugin's sales invoice header and line requests into the
 * DraraTo provider's request types. The header map and the line map are registered separately, and
 * a header mapping does not carry its lines.
 */
using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.DraraTo
{
    /// <summary>
    /// Mapping profile: BC plugin request -> DraraTo provider request.
    /// </summary>
    public class CreateSalesInvoiceRequestProfile : Profile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateSalesInvoiceRequestProfile"/> class.
        /// </summary>
        public CreateSalesInvoiceRequestProfile()
        {
            // Only the customer number and reference are copied. The line collection and line
            // result are exempted from source-member configuration validation, so they are not
            // reported as unmapped.
            CreateMap<CreateSalesInvoiceRequest, DraraToCreateSalesInvoiceRequest>()
                .ForMember(x => x.SellToCustomerNo, o => o.MapFrom(p => p.SellToCustomerNo))
                .ForMember(x => x.YourReference, o => o.MapFrom(p => p.YourReference))
                .ForSourceMember(x => x.SalesInvoiceLines, o => o.DoNotValidate())
                .ForSourceMember(x => x.LineResult, o => o.DoNotValidate());

            // Type is always the literal "Item", whatever the source holds, so every mapped line
            // reaches the provider as an item line.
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
