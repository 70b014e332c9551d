/*
 * Converts an incoming product patch request into the Renvaria-specific patch request. Every
 * listed member is copied across unchanged from the member of the same name.
 */
using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.Renvaria
{
    public class PatchProductRequestProfile : Profile
    {
        public PatchProductRequestProfile()
        {
            // The map names each member explicitly, so a member added to either type is not
            // carried over unless a matching ForMember line is added here.
            CreateMap<PatchProductRequest, RenvariaPatchProductRequest>()
                .ForMember(x => x.No, o => o.MapFrom(p => p.No))
                .ForMember(x => x.Description, o => o.MapFrom(p => p.Description))
                .ForMember(x => x.Blocked, o => o.MapFrom(p => p.Blocked))
                .ForMember(x => x.BaseUnitOfMeasure, o => o.MapFrom(p => p.BaseUnitOfMeasure))
                .ForMember(x => x.GTIN, o => o.MapFrom(p => p.GTIN))
                .ForMember(x => x.UnitCost, o => o.MapFrom(p => p.UnitCost))
                .ForMember(x => x.UnitPrice, o => o.MapFrom(p => p.UnitPrice))
                .ForMember(x => x.GeneralProductPostingGroup, o => o.MapFrom(p => p.GeneralProductPostingGroup));
        }
    }
}
