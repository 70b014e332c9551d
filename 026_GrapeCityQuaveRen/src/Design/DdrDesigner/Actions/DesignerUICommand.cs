/*
 * Models a menu command's visible, enabled and latched flags, and wraps a handler method as a
 * designer action item. DesignerUICommandItem keeps its own copy of the three flags. Each read of
 * Visible, Latched or Enabled first asks the optional status callback for a fresh CommandState and
 * overwrites all three. Execute pushes the command ID onto the owning action list's
 * execution-context stack while the handler runs, so code called from the handler can read it back
 * through PeekExecutionContext.
 */
using System;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
    /// <summary>
    ///     Represents the state of the command menu.
    /// </summary>
    /// <remarks>Was introduced for compatibility reasons.</remarks>
    public struct CommandState
    {
        private bool visible;
        private bool latched;
        private bool enabled;

        public CommandState( bool visible, bool enabled, bool latched )
        {
            this.visible = visible;
            this.enabled = enabled;
            this.latched = latched;
        }

        /// <summary>
        /// This form fixes visible to true. For example, CommandState(false, false) gives a
        /// visible, disabled, unlatched state.
        /// </summary>
        public CommandState( bool enabled, bool latched )
            : this( true, enabled, latched )
        {
        }

        /// <summary>
        /// This form is always visible and enabled; only the latched flag is chosen.
        /// </summary>
        public CommandState( bool latched )
            : this( true, true, latched )
        {
        }

        /// <summary>
        ///     Indicates whether the command menu is currently visible.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
        }

        /// <summary>
        ///     Indicates whether the command menu is currently latched.
        /// </summary>
        public bool Latched
        {
            get { return latched; }
        }

        /// <summary>
        ///     Indicates whether the command menu is currently enabled.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
        }

        /// <summary>
        ///     Gets the command state when the command menus are disabled.
        /// </summary>
        public CommandState Hidden
        {
            // All three flags are false, and a new value is built on every read.
            get { return new CommandState( false, false, false ); }
        }
    }

    /// <summary>
    ///     Designer action item for UI command items.
    /// </summary>
    internal class DesignerUICommandItem : DesignerActionMethodItem
    {
        private bool visible;
        private bool latched;
        private bool enabled;

        private readonly MenuCommandHandler methodHandler;
        private readonly MenuStatusCheck statusUpdater;

        public DesignerUICommandItem( DesignerActionList actionList, string memberName,
                                   string displayName, Guid guidCommandGroup, int id,
                                   bool visible, bool latched, MenuCommandHandler methodHandler, MenuStatusCheck statusUpdater )
            : base( actionList, memberName, displayName, guidCommandGroup, id )
        {
            // Enabled starts true because no constructor takes it as an argument, so only a status
            // callback can turn it off.
            enabled = true;
            this.visible = visible;
            this.latched = latched;
            this.methodHandler = methodHandler;
            this.statusUpdater = statusUpdater;
        }

        /// <summary>
        /// The shorter constructors default to visible and unlatched. Without a status callback,
        /// the flags keep their constructor values for the item's lifetime.
        /// </summary>
        public DesignerUICommandItem( DesignerActionList actionList, string memberName,
                                   string displayName, Guid guidCommandGroup, int id,
                                   MenuCommandHandler methodHandler )
            : this( actionList, memberName, displayName, guidCommandGroup, id, true, false, methodHandler, null )
        {
        }

        public DesignerUICommandItem( DesignerActionList actionList, string memberName,
                                   string displayName, Guid guidCommandGroup, int id,
                                   MenuCommandHandler methodHandler, MenuStatusCheck statusUpdater )
            : this( actionList, memberName, displayName, guidCommandGroup, id, true, false, methodHandler, statusUpdater )
        {
        }

        public bool Visible
        {
            get
            {
                // Refreshing on every read means the value is the callback's current answer rather
                // than one cached from an earlier read.
                UpdateCommandStatus();
                return visible;
            }
        }

        public bool Latched
        {
            get
            {
                UpdateCommandStatus();
                return latched;
            }
        }

        public bool Enabled
        {
            get
            {
                UpdateCommandStatus();
                return enabled;
            }
        }

        public CommandStatus Execute( System.ComponentModel.Design.CommandID commandID, System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut )
        {
            if ( methodHandler == null )
            {
                // The out parameter must be assigned even when the command is reported as
                // unsupported.
                paramsOut = null;
                return CommandStatus.UnsupportedCommand;
            }

            ActionList.PushExecutionContext( commandID );
            try
            {
                return methodHandler( paramsIn, out paramsOut );
            }
            finally
            {
                // Popping in finally keeps the stack balanced even when the handler throws, so
                // nested Execute calls unwind in order.
                ActionList.PopExecutionContext();
            }
        }

        private void UpdateCommandStatus()
        {
            if ( statusUpdater != null )
            {
                // Only the numeric command ID is passed, not the command group Guid, so the
                // callback has to tell commands apart by that number alone.
                CommandState newStatus = statusUpdater( CommandID.ID );
                enabled = newStatus.Enabled;
                latched = newStatus.Latched;
                visible = newStatus.Visible;
            }
        }
    }
}
