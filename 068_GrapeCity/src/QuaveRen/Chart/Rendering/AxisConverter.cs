namespace GrapeCity.QuaveRen.Chart.Rendering
{
  using System.ComponentModel;

  [
  EditorBrowsable( EditorBrowsableState.Never ),
  Browsable( false )
  ]
  internal class AxisConverter : GraphReferenceConverter
  {
    protected override System.Type ObjectType
    {
      get
      { 
        return typeof( GrapeCity.QuaveRen.Chart.Axis ); }
    }

    /// <summary>
    /// Keeps only items of ObjectType from the nearest axes collection, so subclasses of AxisBase that
    /// are not of that type are left out. With no such ancestor it returns an empty array.
    /// </summary>
    protected override INamedComponent[] findAvailableComponents(
      IGraphItem startSearchItem )
    {
      for ( IGraphItem searchItem = startSearchItem; searchItem != null; searchItem = searchItem.Parent )
      {
        GrapeCity.QuaveRen.Chart.AxesCollection axesCollection = searchItem as GrapeCity.QuaveRen.Chart.AxesCollection;
        if ( axesCollection != null )
        {
          System.Collections.ArrayList list = new System.Collections.ArrayList( );
          if ( axesCollection != null )
            foreach ( GrapeCity.QuaveRen.Chart.AxisBase axis in axesCollection )
              if ( ObjectType.IsInstanceOfType( axis ) )
                list.Add( axis );

          INamedComponent[] names = new INamedComponent[list.Count];
          for ( int i = 0; i < list.Count; i++ )
            names[i] = (INamedComponent)list[i];

          return names;
        }
      }
      return new INamedComponent[0];
    }
  }


  [
  EditorBrowsable( EditorBrowsableState.Never ),
  Browsable( false )
  ]
  sealed internal class CustomAxisConverter : AxisConverter
  {
    protected override System.Type ObjectType
    {
      get
      { 
        return typeof( GrapeCity.QuaveRen.Chart.CustomAxis);
      }
    }
  }
}
