/*
 * Holds at most one standard ErrorProvider and one super error provider, and routes error messages
 * to them. Reading either provider first finds the control's outermost ContainerControl and gives
 * it to the providers. The setters only store the provider and attach nothing.
 */
using C1.Win.SuperTooltip;
using System.Windows.Forms;

#nullable disable

internal class ErrorProviderHolder
{
  private ErrorProvider errorProvider;
  private ISuperErrorProvider superErrorProvider;

  internal ErrorProvider GetErrorProvider(Control control)
  {
    this.AttachContainer(control);
    return this.errorProvider;
  }

  internal void SetErrorProvider(ErrorProvider provider) => this.errorProvider = provider;

  internal ISuperErrorProvider GetSuperErrorProvider(Control control)
  {
    this.AttachContainer(control);
    return this.superErrorProvider;
  }

  internal void SetSuperErrorProvider(ISuperErrorProvider provider) => this.superErrorProvider = provider;

  internal bool HasProvider => this.errorProvider != null || this.superErrorProvider != null;

  internal void SetError(Control control, string message)
  {
    // When both providers are set, only the standard ErrorProvider receives the message.
    if (this.errorProvider != null)
    {
      this.errorProvider.SetError(control, message);
    }
    else
    {
      if (this.superErrorProvider == null)
        return;
      this.superErrorProvider.SetError(control, message);
    }
  }

  private void AttachContainer(Control control) => this.TargetContainer = ControlExtensions.GetContainerControl(control);

  private ContainerControl TargetContainer
  {
    set
    {
      // The standard provider is tested on its component Container but gets ContainerControl, and
      // a null container can be assigned.
      if (this.errorProvider != null && this.errorProvider.Container == null)
        this.errorProvider.ContainerControl = value;
      // Once the super provider has a non-null ContainerControl, later lookups leave it unchanged.
      if (this.superErrorProvider == null || this.superErrorProvider.ContainerControl != null)
        return;
      this.superErrorProvider.ContainerControl = value;
    }
  }
}
