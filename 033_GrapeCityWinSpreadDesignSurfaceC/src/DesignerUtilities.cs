using System.Windows.Forms;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    /// <summary>
    /// Contains several useful methods for designer class.
    /// </summary>
    internal class DesignerUtilities
    {
        /// <summary>
        /// Shows a message box with the specified message and caption.
        /// </summary>
        /// <param name="comp">current component</param>
        /// <param name="msg">message</param>
        /// <param name="caption">caption</param>
        /// <returns>result</returns>
        public static DialogResult ShowMessage(System.ComponentModel.IComponent comp, string msg, string caption)
        {
            // Uses a single OK button, so the result is OK unless the box is closed another way.
            return ShowMessage(comp, msg, caption, MessageBoxButtons.OK);
        }
        /// <summary>
        /// Shows a message box with the specified message and caption.
        /// </summary>
        /// <param name="comp">current component</param>
        /// <param name="msg">message</param>
        /// <param name="caption">caption</param>
        /// <param name="buttonMessage">MessageBoxButtons</param>
        /// <returns>result</returns>
        public static DialogResult ShowMessage(System.ComponentModel.IComponent comp, string msg, string caption, MessageBoxButtons buttonMessage)
        {
            // When the component is itself a window, the box is owned by it and stays modal to
            // that window; any other component falls back to an unowned message box.
            if (comp is IWin32Window)
                return MessageBox.Show((IWin32Window)comp, msg, caption, buttonMessage); //Prevents other windows from showing.
            else
                return MessageBox.Show(msg, caption, buttonMessage);
        }
        /// <summary>
        /// Inherited check
        /// </summary>
        /// <param name="obj">check object</param>
        /// <returns>true or false</returns>
        public static bool IsInherited(object obj)
        {
            System.ComponentModel.InheritanceAttribute attribute = (
                System.ComponentModel.InheritanceAttribute)System.ComponentModel.TypeDescriptor.GetAttributes(obj)[
                typeof(System.ComponentModel.InheritanceAttribute)];
            // A component with no InheritanceAttribute is treated as NotInherited, so objects
            // created directly on this design surface return false.
            System.ComponentModel.InheritanceLevel level = (attribute != null)
                                                               ? attribute.InheritanceLevel
                                                               : System.ComponentModel.InheritanceLevel.NotInherited;
            // Both Inherited and InheritedReadOnly count as inherited, so the result is true for
            // any component that came from a base form or control, whether or not it can be
            // edited.
            return (level != System.ComponentModel.InheritanceLevel.NotInherited);
        }
    }
}
