/*
 * Provides design-time support for the GroupListbar control. Initialize caches the designed
 * listbar and the change service. It forwards the listbar's DesignerSelection event to the
 * selection service. GetHitTest lets only clicks on group headers reach the control. The Add
 * methods create groups, buttons and link buttons through the designer host, inside a transaction
 * and between changing and changed notifications. Dispose destroys every tool and group through
 * the host, working from the innermost items outward.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	internal class GroupListbarDesigner : ControlDesigner
	{
		/// <summary>
		/// Set in Initialize and may stay null when the host offers no change service, so every use
		/// checks it first.
		/// </summary>
		IComponentChangeService componentChangeService;
		/// <summary>
		/// The designed control, cast from Control in Initialize; every member except the
		/// constructor depends on it having been set.
		/// </summary>
		GroupListbar listbar;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupListbarDesigner"/> class.
        /// </summary>
        public GroupListbarDesigner()
        {
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
        protected override void Dispose( bool disposing )
        {
            // Tools and groups are designer components, so they are destroyed through the host
            // rather than only dropped from their collections.
            if( disposing )
            { 
                IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                try
                {
                    // Both loops run from the last index down because RemoveAt shifts later items;
                    // with three groups, indices 2, 1 and 0 are removed in that order and each
                    // index stays valid.
                    for( int g = listbar.Groups.Count - 1; g > -1 ; g-- )
                    {
                        Group group = listbar.Groups[g];
                        for( int t = group.Tools.Count - 1; t > -1; t-- )
                        {
                            Tool tool = group.Tools[t];
                            // Each tool is destroyed and removed before its group, and all of a
                            // group's tools go before the group itself.
                            host.DestroyComponent( tool );
                            group.Tools.RemoveAt( t );
                        }
                        host.DestroyComponent( group );
                        listbar.Groups.RemoveAt( g );
                    }
                }
                catch
                {}
		    }
		    base.Dispose( disposing );
        }

        /// <summary>
        /// The groups are reported as belonging to the listbar, so the designer handles them
        /// together with it.
        /// </summary>
        public override ICollection AssociatedComponents
        {
			get{ return listbar.Groups; }
        }

		/// <summary>
		/// Receives a screen point. Returning true lets the listbar itself handle the design-time
		/// mouse event, and returning false leaves it to the designer.
		/// </summary>
		protected override bool GetHitTest(Point point)
		{
			// The base result is not used; the answer depends only on what the listbar reports at
			// the point.
			base.GetHitTest(point);
			// HitTest works in the listbar's client coordinates, so the screen point is converted
			// first.
			point = listbar.PointToClient(point);
			object hitObject = listbar.HitTest(point.X, point.Y);
			// A Tool or a RectangleF result gives false, a Group gives true, and anything else,
			// including null, falls through to false.
			if(hitObject is Tool)
				return false;
			if(hitObject is RectangleF)
				return false;
			if(hitObject is Group)
				return true;
			return false;
		}

		/// <summary>
		/// Designer actions we want the ActionLists Smart Tag to show
		/// </summary>
        public override DesignerVerbCollection Verbs
        {
			// A new empty collection is returned on every call, so no verbs are offered.
			get { return new DesignerVerbCollection(); }
 		}

		public override void Initialize(IComponent component)
		{
			// Always call the base Initialize method
			base.Initialize(component);
			// Control is only available after base.Initialize, so the cast has to follow it; it
			// throws if the component is not a GroupListbar.
			listbar = (GroupListbar)Control;

			// The handler makes whatever object raised the event the current designer selection.
			listbar.DesignerSelection+=new EventHandler(GroupListbarDesignerSelection);

			componentChangeService = GetService( typeof( IComponentChangeService ) ) as IComponentChangeService;
            if (componentChangeService != null)
                componentChangeService.ComponentRemoved += new ComponentEventHandler( componentChangeService_ComponentRemoved );
		}

		/// <summary>
		/// Adds a new Button to the currently selected group as one undoable step; nothing happens
		/// without a host or a selected group.
		/// </summary>
		private void AddButton(Object sender, EventArgs args)
		{
			IDesignerHost host = ( IDesignerHost )GetService( typeof( IDesignerHost ) );
			if( host != null && listbar.Selected != null )
			{
                // Descriptor of Group.Tools, passed to both change notifications so the designer
                // knows which property of the group changed.
                PropertyDescriptor member = TypeDescriptor.GetProperties(typeof(Group))["Tools"];
                if( host != null )
				{
					DesignerTransaction tx = null;
					try
					{
						try
						{
							// The transaction name is the site name plus the action; a listbar
							// sited as listbar1 gives listbar1AddButton.
							tx = host.CreateTransaction( Component.Site.Name + "AddButton" );
							// OnComponentChanging can throw CheckoutException; when it is the
							// Canceled instance, the transaction is cancelled.
							if( componentChangeService != null )
								componentChangeService.OnComponentChanging( listbar.Selected, member );
						}
						catch (CheckoutException ex)
						{
							if( ex == CheckoutException.Canceled )
							{
								tx.Cancel();
							}
						}

						// CreateComponent sites the new Button in the host's container before it
						// joins the selected group's tools.
						Button but = (Button)host.CreateComponent(typeof(Button));
						listbar.Selected.Tools.Add(but);
						if( componentChangeService != null )
							componentChangeService.OnComponentChanged(listbar.Selected, member, null, null);
					}
					finally
					{
						// Commit sits in finally so the transaction is closed even if creating or
						// adding the component throws.
						tx.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Follows the same steps as AddButton, but creates a LinkButton in the selected group.
		/// </summary>
		private void AddLinkButton(Object sender, EventArgs args)
		{
            if (listbar.Selected != null)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (host != null)
                {
                    PropertyDescriptor member = TypeDescriptor.GetProperties(typeof(Group))["Tools"];
                    if (host != null)
                    {
                        DesignerTransaction tx = null;
                        try
                        {
                            try
                            {
                                tx = host.CreateTransaction(Component.Site.Name + "AddLinkButton");
                                if (componentChangeService != null)
                                    componentChangeService.OnComponentChanging(listbar.Selected, member);
                            }
                            catch (CheckoutException ex)
                            {
                                if (ex == CheckoutException.Canceled)
                                {
                                    tx.Cancel();
                                }
                            }

                            LinkButton linkButton = (LinkButton)host.CreateComponent(typeof(LinkButton));
                            listbar.Selected.Tools.Add(linkButton);
                            if (componentChangeService != null)
                                componentChangeService.OnComponentChanged(listbar.Selected, member, null, null);
                        }
                        finally
                        {
                            tx.Commit();
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Follows the same transaction pattern for a new Group on the listbar.
		/// RaiseComponentChanging and RaiseComponentChanged report the change against the designed
		/// component's Groups property.
		/// </summary>
		private void AddGroup(Object sender, EventArgs args)
		{
            if (listbar != null)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (host != null)
                {
                    PropertyDescriptor member = TypeDescriptor.GetProperties(typeof(GroupListbar))["Groups"];
                    if (host != null)
                    {
                        DesignerTransaction tx = null;
                        try
                        {
                            try
                            {
                                tx = host.CreateTransaction(Component.Site.Name + "AddGroup");
                                RaiseComponentChanging(member);
                            }
                            catch (CheckoutException ex)
                            {
                                if (ex == CheckoutException.Canceled)
                                {
                                    tx.Cancel();
                                }
                            }

                            Group grp = (Group)host.CreateComponent(typeof(Group));
                            listbar.Groups.Add(grp);
                            RaiseComponentChanged(member, null, null);
                        }
                        finally
                        {
                            tx.Commit();
                        }
                    }
                }
            }
        }
        
		/// <summary>
		/// Replaces the whole designer selection with the sender alone, and returns without doing
		/// anything if no selection service exists.
		/// </summary>
		private void GroupListbarDesignerSelection( object sender, EventArgs e )
		{
			ISelectionService selectionService = (ISelectionService)GetService (typeof (ISelectionService));
			if (selectionService == null)
				return;
			selectionService.SetSelectedComponents(new object [] { sender} );
		}

		private void componentChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
		{
		}
	}
}
