/*
 * Type converters for property-grid display. One shows a collection as a formatted string built
 * from its item count. The other offers the axes of the nearest enclosing chart area as the
 * choices for an axis reference, by overriding the referenced type and the candidate list of
 * GraphReferenceConverter.
 */
namespace GrapeCity.QuaveRen.Chart.InternalC
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Globalization;

  [EditorBrowsable( EditorBrowsableState.Never ), Browsable( false )]
	public sealed class StdCollectionTypeConverter : ExpandableObjectConverter
	{
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			if ( destinationType == null )
			{
				throw new ArgumentNullException( GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString( 38047 ) );
			}
			// Only a string destination gets the count form: for a three-item collection, 3 is the
			// single format argument. Every other destination type falls through to the
			// expandable-object default.
			if ( destinationType == typeof( String ) )
			{
				return string.Format( GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString( 38063 ), ( value as ICollection ).Count );
			}
			// do default
			return base.ConvertTo( context, culture, value, destinationType );
		}
	}


  [EditorBrowsable( EditorBrowsableState.Never ), Browsable( false )]
  public sealed class AxisBaseTypeConverter : GraphReferenceConverter
  {
    protected override Type ObjectType
    {
      get
      { 
        return typeof( AxisBase );
      }
    }

    protected override INamedComponent[] findAvailableComponents( IGraphItem startSearchItem )
    {
      IGraphItem searchItem;
      // The loop has no body; its condition alone climbs Parent links, starting with the item
      // itself, and stops at the first ChartArea.
      for ( searchItem = startSearchItem; ( searchItem as ChartArea ) == null && searchItem != null; searchItem = searchItem.Parent )
      {
      }

      AxesCollection axs = ((ChartArea)searchItem).Axes;
      // The array is sized to the axes count and filled in enumeration order, so every axis of
      // that area is offered, whatever its AxisBase subtype.
      INamedComponent[] res = new INamedComponent[axs.Count];
      int i = 0;
      foreach ( AxisBase x in axs )
        res[i++] = x;
      return res;
    }	
  }
}
