using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.Renvaria;
/// <summary>
/// AutoMapper discovers this profile and applies its maps.
/// </summary>
public class CreateProductRequestProfile : Profile {
    public CreateProductRequestProfile() {
        // Each target member is named explicitly, so a member added to
        // RenvariaCreateProductRequest only gets a value if a matching ForMember is added here or
        // AutoMapper's same-name convention fills it.
        CreateMap<CreateProductRequest, RenvariaCreateProductRequest>()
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
