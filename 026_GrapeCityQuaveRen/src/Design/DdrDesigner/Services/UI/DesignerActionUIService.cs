using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    /// <summary>
    /// Provides methods to communicate to a UI layer and give UI hints and state changes.
    /// </summary>
    public sealed class DesignerActionUIService
    {
        /// <summary>
        /// Only code in this assembly can create the service. Other code reaches it through a
        /// site's GetService.
        /// </summary>
        internal DesignerActionUIService()
        {
        }

        /// <summary>
        /// Gets called when a UI state changes and if any other component has to be notified
        /// </summary>
        public event DesignerActionUIStateChangeEventHandler DesignerActionUIStateChange;

        /// <summary>
        /// Raises the <see cref="DesignerActionUIStateChange"/> event.
        /// </summary>
        /// <param name="component">A component that needs to be changed.</param>
        /// <param name="stateChangeType">An object indicating the type of state that has been changed.</param>
        private void OnUIStateChange(IComponent component, DesignerActionUIStateChangeType stateChangeType)
        {
            // With no subscribers, nothing is raised and no event args are allocated.
            if (DesignerActionUIStateChange != null)
            {
                DesignerActionUIStateChange(this, new DesignerActionUIStateChangeEventArgs(component, stateChangeType));
            }
        }

        /// <summary>
        /// Hides the designer action UI for the given component.
        /// </summary>
        /// <param name="component">Component for which to hide designer action ui.</param>
        public void HideUI(IComponent component)
        {
            OnUIStateChange(component, DesignerActionUIStateChangeType.Hide);
        }

        /// <summary>
        /// Shows the designer action UI for the given component.
        /// </summary>
        /// <param name="component">Component for which to show designer action ui.</param>
        public void ShowUI(IComponent component)
        {
            OnUIStateChange(component, DesignerActionUIStateChangeType.Show);
        }

        /// <summary>
        /// Performs all the update actions for the designer action UI for the given component.
        /// </summary>
        /// <param name="component">Component for which to refresh designer action ui.</param>
        public void RefreshUI(IComponent component)
        {
            // Only RefreshUI ignores null or unsited components. HideUI and ShowUI pass any
            // component through, including null, so handlers must accept a null RelatedObject.
            if (component == null || component.Site == null)
            {
                return;
            }
            OnUIStateChange(component, DesignerActionUIStateChangeType.Refresh);
        }

        /// <summary>
        /// Checks if the UI should be shown fo the given component.
        /// </summary>
        /// <param name="component">Component for which to check designer action ui.</param>
        /// <returns>True if the UI should be shown, false otherwise.</returns>
        public bool ShouldAutoShow(IComponent component)
        {
            // Always returns false whatever the component, so callers never auto-show the designer
            // action UI.
            return false;
        }
    }

    /// <summary>
    /// Provides data for the <see cref="DesignerActionUIService.DesignerActionUIStateChange"/> event.
    /// </summary>
    public class DesignerActionUIStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are readonly, so the args cannot change while they pass from one handler to
        /// the next.
        /// </summary>
        private readonly DesignerActionUIStateChangeType changeType;
        private readonly object relatedObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerActionUIStateChangeEventArgs"/> class.
        /// </summary>
        /// <param name="relatedObject">Related component.</param>
        /// <param name="changeType"><see cref="DesignerActionUIStateChangeType"/> instance.</param>
        public DesignerActionUIStateChangeEventArgs(object relatedObject, DesignerActionUIStateChangeType changeType)
        {
            this.changeType = changeType;
            this.relatedObject = relatedObject;
        }

        /// <summary>
        /// Gets an UI state changed related to the <see cref="DesignerActionUIStateChangeEventArgs"/>
        /// </summary>
        public DesignerActionUIStateChangeType ChangeType {
            get { return changeType; }
        }

        /// <summary>
        /// Gets a related component 
        /// </summary>
        public object RelatedObject {
            get { return relatedObject;}
        }  
    }
}
