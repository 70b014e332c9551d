/*
 * Shows a user message and raises MessageClosed when that message is closed.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	public interface IUserMessageProvider
	{
		void SetMessage(UserMessage message);
		event EventHandler MessageClosed;
	}
}
