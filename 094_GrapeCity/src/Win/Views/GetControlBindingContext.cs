/*
 * Parameterless callback that returns a Windows Forms BindingContext on request.
 */
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    internal delegate BindingContext GetControlBindingContext();
}
