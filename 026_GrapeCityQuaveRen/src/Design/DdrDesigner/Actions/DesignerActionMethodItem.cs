using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
    /// <summary>
    ///     An action item bound to a command of its action list: the base of the UI command items.
    /// </summary>
    internal class DesignerActionMethodItem : DesignerActionItem
    {
        private readonly DesignerActionList actionList;
        private readonly string memberName;
        private readonly CommandID commandID;

        public DesignerActionMethodItem( DesignerActionList actionList, string memberName, string displayName,
                                         Guid guidCommandGroup, int id )
            : base( displayName, null, null )
        {
            this.actionList = actionList;
            this.memberName = memberName;
            commandID = new CommandID( guidCommandGroup, id );
        }

        public DesignerActionList ActionList
        {
            get { return actionList; }
        }

        public string MemberName
        {
            get { return memberName; }
        }

        public CommandID CommandID
        {
            get { return commandID; }
        }

        /// <summary>
        ///     Whether the designer lists the item among its verbs.
        /// </summary>
        public bool IncludeAsDesignerVerb { get; set; }

        public IComponent RelatedComponent { get; set; }

        /// <summary>
        ///     The verb handler: calls the action list's parameterless method named by <see cref="MemberName" />.
        /// </summary>
        public EventHandler Handler
        {
            get { return delegate { Invoke(); }; }
        }

        public virtual void Invoke()
        {
            MethodInfo method = actionList.GetType().GetMethod( memberName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
            if ( method == null )
            {
                throw new InvalidOperationException( memberName );
            }
            method.Invoke( actionList, null );
        }
    }
}
