using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.DraraTo;

/// <summary>
/// Only the one direction is configured here. No reverse map exists, so this profile cannot map a
/// DraraToCreateProductRequest back.
/// </summary>
public class CreateProductRequestProfile : Profile
{
    public CreateProductRequestProfile()
    {
        // Each listed destination member is taken from the same-named source member. AutoMapper
        // still maps other same-named members by convention, and destination members with no match
        // keep their default values.
        CreateMap<CreateProductRequest, DraraToCreateProductRequest>()
            .ForMember(x => x.No, o => o.MapFrom(p => p.No))
            .ForMember(x => x.Description, o => o.MapFrom(p => p.Description))
            .ForMember(x => x.Blocked, o => o.MapFrom(p => p.Blocked))
            .ForMember(x => x.Type, o => o.MapFrom(p => p.Type))
            .ForMember(x => x.BaseUnitOfMeasure, o => o.MapFrom(p => p.BaseUnitOfMeasure))
            .ForMember(x => x.GTIN, o => o.MapFrom(p => p.GTIN))
            .ForMember(x => x.UnitCost, o => o.MapFrom(p => p.UnitCost))
            .ForMember(x => x.UnitPrice, o => o.MapFrom(p => p.UnitPrice))
            .ForMember(x => x.GenProdPostingGroup, o => o.MapFrom(p => p.GenProdPostingGroup));
    }
}
