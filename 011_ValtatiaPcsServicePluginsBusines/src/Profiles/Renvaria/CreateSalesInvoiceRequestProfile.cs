/*
 * Defines two AutoMapper maps that turn a generic sales invoice request and its line requests into
 * the Renvaria-specific request types. Both maps are built in the constructor, so they exist only
 * after the profile is added to a mapper configuration.
 */
using AutoMapper;
using System;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.Renvaria
{
    /// <summary>
    /// AutoMapper profile for the Renvaria invoice format; it takes effect only once registered
    /// with the mapper configuration.
    /// </summary>
    public class CreateSalesInvoiceRequestProfile : Profile
    {
        /// <summary>
        /// The constructor only registers the maps; no mapping runs here.
        /// </summary>
        public CreateSalesInvoiceRequestProfile()
        {
            // Six header members are copied one to one, and the SalesInvoiceLines and LineResult
            // source members are exempted from configuration validation rather than mapped
            // explicitly.
            _ = CreateMap<CreateSalesInvoiceRequest, RenvariaCreateSalesInvoiceRequest>()
                .ForMember(x => x.InvoiceNumber,
                    o => o.MapFrom(p => p.InvoiceNumber))
                .ForMember(x => x.SellToCustomerNo,
                    o => o.MapFrom(p => p.SellToCustomerNo))
                .ForMember(x => x.YourReference,
                    o => o.MapFrom(p => p.YourReference))
                .ForMember(x => x.OrderNumber,
                    o => o.MapFrom(p => p.OrderNumber))
                .ForMember(x => x.DocumentDate,
                      o => o.MapFrom(p => p.DocumentDate))
                .ForMember(x => x.PostingDate,
                      o => o.MapFrom(p => p.PostingDate))
                .ForSourceMember(x => x.SalesInvoiceLines,
                    o => o.DoNotValidate())
                .ForSourceMember(x => x.LineResult,
                        o => o.DoNotValidate());

            // Each line's Type is set to the constant "Item" whatever the source holds; the other
            // six members are copied one to one.
            _ = CreateMap<CreateSalesInvoiceLineRequest, RenvariaCreateSalesInvoiceLineRequest>()
                .ForMember(x => x.DocumentNo,
                    o => o.MapFrom(p => p.DocumentNo))
                .ForMember(x => x.LineNo,
                    o => o.MapFrom(p => p.LineNo))
                .ForMember(x => x.Type,
                    o => o.MapFrom(p => "Item"))
                .ForMember(x => x.No,
                    o => o.MapFrom(p => p.No))
                .ForMember(x => x.Quantity,
                    o => o.MapFrom(p => p.Quantity))
                .ForMember(x => x.UnitOfMeasureCode,
                        o => o.MapFrom(p => p.UnitOfMeasureCode))
                .ForMember(x => x.UnitPrice,
                        o => o.MapFrom(p => p.UnitPrice));

        }

    }
}
