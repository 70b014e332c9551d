/*
 * Reference converters for annotation text bars, legends and chart areas, each naming the
 * referenced type and building its candidate list. Every search climbs Parent links from the start
 * item, that item included, and uses the first matching ancestor. The text-bar converter filters
 * the nearest annotations collection by type and returns an empty array when there is none. The
 * legend and chart-area converters copy the whole list from the nearest SharpGraphPropertyHolder
 * and throw InvalidOperationException when none is found.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
  using System.ComponentModel;

  [
  EditorBrowsable( EditorBrowsableState.Never ),
  Browsable( false )
  ]
  sealed internal class AnnotationTextBarConverter : GraphReferenceConverter
  {
    protected override System.Type ObjectType
    {
      get
      { 
        return typeof( GrapeCity.QuaveRen.Chart.Annotations.AnnotationTextBar ); }
    }

    protected override INamedComponent[] findAvailableComponents( IGraphItem startSearchItem )
    {
      for ( IGraphItem searchItem = startSearchItem; searchItem != null; searchItem = searchItem.Parent )
      {
        GrapeCity.QuaveRen.Chart.Annotations.AnnotationsCollection anns = searchItem as GrapeCity.QuaveRen.Chart.Annotations.AnnotationsCollection;
        if ( anns != null )
        {
          // Only AnnotationTextBar instances are kept, so a collection holding two text bars and
          // one other annotation yields two candidates.
          System.Collections.ArrayList list = new System.Collections.ArrayList( );
          if ( anns != null )
            foreach ( GrapeCity.QuaveRen.Chart.Annotations.Annotation anno in anns )
              if ( anno is GrapeCity.QuaveRen.Chart.Annotations.AnnotationTextBar )
                list.Add( anno );

          // ArrayList holds plain objects, so each entry is cast back to INamedComponent while it
          // is copied into the result.
          INamedComponent[] names = new INamedComponent[list.Count];
          for ( int i = 0; i < list.Count; i++ )
            names[i] = (INamedComponent)list[i];

          return names;
        }
      }
      // With no annotations collection above the start item, the result is an empty list of
      // choices rather than an error.
      return new INamedComponent[0];
    }
  }


  [
  EditorBrowsable( EditorBrowsableState.Never ),
  Browsable( false )
  ]
  sealed internal class LegendConverter : GraphReferenceConverter
  {
    protected override System.Type ObjectType
    {
      get
      { 
        return typeof( GrapeCity.QuaveRen.Chart.Legend ); }
    }

    protected override INamedComponent[] findAvailableComponents( IGraphItem startSearchItem )
    {

      for ( IGraphItem searchItem = startSearchItem; searchItem != null; searchItem = searchItem.Parent )
      {
        SharpGraphPropertyHolder pholder = searchItem as SharpGraphPropertyHolder;
        if ( pholder != null )
        {
          // The Legend array is returned as INamedComponent[] through array covariance; storing a
          // non-Legend element into it would throw ArrayTypeMismatchException.
          GrapeCity.QuaveRen.Chart.Legend[] legs = new Legend[pholder.kmm.Legends.Count];
          pholder.kmm.Legends.CopyTo( legs, 0 );
          return legs;
        }
      }
      throw new System.InvalidOperationException( StringTable.GetString( 37724 ) );
    }
  }

    [
  EditorBrowsable(EditorBrowsableState.Never),
  Browsable(false)
  ]
  sealed internal class ChartAreaConverter : GraphReferenceConverter {
        protected override System.Type ObjectType {
            get {
                return typeof(GrapeCity.QuaveRen.Chart.ChartArea);
            }
        }

        protected override INamedComponent[] findAvailableComponents(IGraphItem startSearchItem) {

            // This is the same lookup as the legend converter, but over the holder's ChartAreas
            // list.
            for (IGraphItem searchItem = startSearchItem; searchItem != null; searchItem = searchItem.Parent) {
                SharpGraphPropertyHolder pholder = searchItem as SharpGraphPropertyHolder;
                if (pholder != null) {
                    GrapeCity.QuaveRen.Chart.ChartArea[] legs = new ChartArea[pholder.kmm.ChartAreas.Count];
                    pholder.kmm.ChartAreas.CopyTo(legs, 0);
                    return legs;
                }
            }
            throw new System.InvalidOperationException(StringTable.GetString(37759));
        }
    }
}
