/*
 * Shared editor enums and interfaces. INotify extends IUpdate, so anything that registers and
 * notifies listeners also has the BeginUpdate/EndUpdate counting calls. ISerializationInfo pairs
 * Load with a separate FixupReferences(owner) step.
 */
using GrapeCity.QuaveRen.Design.Win.Internal;
using System;

namespace VelneNo.Common
{
	internal enum EditBorderStyle
	{
		None,
		Fixed3D,
		FixedSingle,
		System
	}

	internal enum ErrorBehavior
	{
		Message,
		Exception,
		None
	}

	internal interface INotify : IUpdate
	{
		void AddNotifier(INotificationListener sender);
		void RemoveNotifier(INotificationListener sender);
		void Notify();
	}

	internal interface ISerializationInfo
	{
		void Load();
		void FixupReferences(object owner);
	}

	internal interface IUpdate
	{
		int BeginUpdate();
		int EndUpdate();
		int DisableUpdate();
		int EnableUpdate();
		void Update();
		int UpdateCount { get; }
	}

	internal enum XPThemeName
	{
		None,
		Blue,
		HomeStead,
		Metallic,
		Custom
	}
}
