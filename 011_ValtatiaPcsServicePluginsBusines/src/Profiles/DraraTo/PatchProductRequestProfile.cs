/*
 * Defines one AutoMapper map that copies a product patch request into the DraraTo patch request
 * type.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.DraraTo
{
  using AutoMapper;

  public class PatchProductRequestProfile : Profile
  {
    public PatchProductRequestProfile()
    {
      // Each listed destination member reads the source member of the same name; any member not
      // listed is still filled by AutoMapper's name convention.
      CreateMap<PatchProductRequest, DraraToPatchProductRequest>()
         .ForMember(x => x.No, o => o.MapFrom(p => p.No))
         .ForMember(x => x.Description, o => o.MapFrom(p => p.Description))
         .ForMember(x => x.Blocked, o => o.MapFrom(p => p.Blocked))
         .ForMember(x => x.BaseUnitOfMeasure, o => o.MapFrom(p => p.BaseUnitOfMeasure))
         .ForMember(x => x.GTIN, o => o.MapFrom(p => p.GTIN))
         .ForMember(x => x.UnitCost, o => o.MapFrom(p => p.UnitCost))
         .ForMember(x => x.UnitPrice, o => o.MapFrom(p => p.UnitPrice));
    }

  }
}
