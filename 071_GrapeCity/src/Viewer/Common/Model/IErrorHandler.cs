/*
 * Handles an error given either as an Exception or as an ErrorInfo.
 */
using System;
using GrapeCity.QuaveRen;

namespace GrapeCity.Viewer.Common.Model
{
	public interface IErrorHandler
	{
		void HandleError(Exception exception);

		void HandleError(ErrorInfo error);
	}
}
