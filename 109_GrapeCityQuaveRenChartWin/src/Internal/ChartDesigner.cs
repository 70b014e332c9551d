/*
 * Design-time support for a SharpGraph control. It adds Load, Save As, Chart designer, Wizard and
 * Clear verbs, each of which forwards a UICommand to the chart's DoCommand, and it lets the chart
 * report its own edits back to the designer. Initialize links the chart to this designer and
 * subscribes to the component change service. When the component serving as the chart's DataSource
 * changes or is removed, bindings that no longer resolve are cleared. New instances are sized 250
 * by 150 and filled through the New command.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Serialization;

namespace GrapeCity.QuaveRen.Chart.Win.Internal
{
	internal sealed class ChartDesigner : ControlDesigner, SharpGraph.IChartDesigner
	{
		private SharpGraph sg;
    public ChartDesigner( )
    {
      // Captions come from Res through SR.GetString, which returns its argument unchanged, so the
      // displayed text is the literal stored in Res.
      this.Verbs.AddRange( new DesignerVerb[]
        {
          new DesignerVerb( SR.GetString( Res.Designer_Verb_Load ), new EventHandler( this.OnLoadXML ) ),
          new DesignerVerb( SR.GetString(Res.Designer_Verb_SaveAs), new EventHandler( this.OnSaveXML ) ),
          new DesignerVerb( SR.GetString(Res.Designer_Verb_ChartDesigner), new EventHandler( this.OnCustomize ) ),
          new DesignerVerb( SR.GetString(Res.Designer_Verb_Wizard), new EventHandler( this.OnWizard ) ),
          new DesignerVerb( SR.GetString(Res.Designer_Verb_Clear), new EventHandler( this.OnClear ) ),
        } );
    }

    /// <summary>
    /// The chart reference and CurrentDesigner are set before base.Initialize runs. The change
    /// handlers check sg for null, which Dispose sets.
    /// </summary>
    public override void Initialize(System.ComponentModel.IComponent component)
    {
      this.sg = (SharpGraph) component;
      sg.CurrentDesigner = this;
      base.Initialize (component);
      System.ComponentModel.Design.IComponentChangeService s =
        (System.ComponentModel.Design.IComponentChangeService) this.GetService( typeof(System.ComponentModel.Design.IComponentChangeService) );
      s.ComponentChanged += new System.ComponentModel.Design.ComponentChangedEventHandler(iccs_ComponentChanged);
      s.ComponentRemoved += new System.ComponentModel.Design.ComponentEventHandler(iccs_ComponentRemoved);
    }

    public override void OnSetComponentDefaults()
    {
      this.sg.Size = new Size( 250, 150 );
      this.InitializeFromDefaultTemplate( );
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing )
        this.sg = null;
      
      base.Dispose (disposing);
    }

    private void OnLoadXML( object sender, System.EventArgs e )
    {
      this.sg.DoCommand( UICommand.OpenXml );
    }

    private void OnSaveXML( object sender, System.EventArgs e )
    {
      this.sg.DoCommand( UICommand.SaveXml );
    }

    private void OnCustomize( object sender, System.EventArgs e )
    {
      this.sg.DoCommand( UICommand.Designer );
    }

    private void OnWizard( object sender, System.EventArgs e )
    {
      this.sg.DoCommand( UICommand.Wizard );
    }

    private void OnClear( object sender, System.EventArgs e )
    {
      this.sg.DoCommand( UICommand.Clear );
    }

    private void OnRefreshData( object sender, System.EventArgs e )
    {
      this.sg.DoCommand( UICommand.RefreshData );
    }

    /// <summary>
    /// The chart handles the click position first, then the base designer runs its own context-menu
    /// handling.
    /// </summary>
    protected override void OnContextMenu(int x, int y)
    {
      this.sg.OnContextMenu( new Point(x,y) );
      base.OnContextMenu (x, y);
    }

    private void InitializeFromDefaultTemplate( )
    {
      this.sg.DoCommand( UICommand.New );
    }

    #region IChartDesigner Members

    /// <summary>
    /// Called by the chart through IChartDesigner around its edits. Passing no member descriptor
    /// reports a change to the component as a whole rather than to one property.
    /// </summary>
    public void RaiseChanging()
    {
      base.RaiseComponentChanging( null );
    }

    public void RaiseChanged()
    {
      base.RaiseComponentChanged( null, 1, null );
    }

    #endregion

    private void iccs_ComponentChanged(object sender, ComponentChangedEventArgs e)
    {
      if ( sg != null && e.Component == sg.DataSource )
      {
        this.ClearInvalidBindings();
      }
    }

    /// <summary>
    /// When the DataSource component is deleted, ClearInvalidBindings runs while DataSourceDirect
    /// is temporarily null. The saved direct value is put back before DataSource itself is cleared.
    /// </summary>
    private void iccs_ComponentRemoved(object sender, ComponentEventArgs e)
    {
      if ( sg != null )
      {
        IComponent c = e.Component;
        
        if ( c == this.sg.DataSource )
        {
          object ds = this.sg.DataSourceDirect;
          this.sg.DataSourceDirect = null;
          this.ClearInvalidBindings();
          this.sg.DataSourceDirect = ds;
          this.sg.DataSource = null;
        }
      }
    }

    private void ClearInvalidBindings()
    {
      this.sg.ClearInvalidBindings();
    }

    static class SR
    {
      public static string GetString( string s )
      {
        return s;
      }
    }

    static class Res
    {
      public const string Designer_Verb_Load = "Load";
      public const string Designer_Verb_SaveAs = "Save As";
      public const string Designer_Verb_ChartDesigner = "Chart designer";
      public const string Designer_Verb_Wizard = "Wizard";
      public const string Designer_Verb_Clear = "Clear";
    }
	}
}
