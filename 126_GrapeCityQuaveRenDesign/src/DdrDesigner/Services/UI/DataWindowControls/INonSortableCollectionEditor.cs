/*
 * Collection editor contract for deleting an entry, checking whether deletion is possible, listing
 * entries and signalling item changes.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls
{
	internal interface INonSortableCollectionEditor
	{
		void Delete();
		bool CanDelete { get; }
		ICollection GetEntries();
		event EventHandler ItemChanged;
	}
}
