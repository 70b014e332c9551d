/*
 * A callback interface that INotify registers through AddNotifier; it receives a sender and
 * EventArgs.
 */
using System;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface INotificationListener
	{
		void Notification(object sender, EventArgs e);
	}
}
