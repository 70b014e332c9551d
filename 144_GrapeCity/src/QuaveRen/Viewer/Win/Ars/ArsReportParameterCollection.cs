/*
 * Builds a list of report parameters from parameter info and links each parameter to the
 * parameters that depend on it. It then puts the list back into the order of the input. Each added
 * parameter is subscribed to its own value, value list and date-part changes. Any such change made
 * outside validation is reported as a Replace notification, and a value change first clears all
 * dependants down the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
	internal sealed class ArsReportParameterCollection : List<ArsReportParameter>, INotifyCollectionChanged
	{
		/// <summary>
		/// Backing delegate for the CollectionChanged event; it is null until a handler is
		/// attached.
		/// </summary>
		private NotifyCollectionChangedEventHandler _collectionChanged;

		public ArsReportParameterCollection(IEnumerable<ArsParameterInfo> parametersInfo)
		{
			ArsReportParameter parent, child;
			foreach (ArsParameterInfo paramInfo in parametersInfo)
			{
				parent = AddToCollection(new ArsReportParameter(paramInfo));
				if (paramInfo.DependentParameters != null)
				{
					foreach (string dependentParamName in paramInfo.DependentParameters)
					{
						// A dependant can be reached here before its own turn in the loop.
						// AddToCollection then returns the existing object with that name, so each
						// name appears once and parent links share one instance. First throws
						// InvalidOperationException if no info carries the dependent name.
						child = AddToCollection(new ArsReportParameter(parametersInfo.First(p => p.Name == dependentParamName)));
						parent.DependantParameters.Add(child);
					}
				}
			}

			//sort parameters to avoid visual swaps
			var sampleList = parametersInfo.ToList();
			// Ranks a parameter by where its name sits in the input. For input A, B, C where A
			// lists C as a dependant, the insertion order is A, C, B with ranks 0, 2, 1, so Sort
			// restores A, B, C.
			Func<ArsReportParameter, int> compareMethod = p =>
				sampleList.FindIndex(pi => pi.Name == p.Name);

			Sort((p1, p2) => compareMethod(p1).CompareTo(compareMethod(p2)));
		}

		private ArsReportParameter AddToCollection(ArsReportParameter param)
		{
			var addingParam = this.FirstOrDefault(p => p.Name == param.Name);
			if (addingParam != null)
			{
				return addingParam;
			}

			// Dependants are cleared before the notification, so listeners see the parent's new
			// value together with the reset children. Changes made while State is IsValidation are
			// not reported.
			param.Listen(p => p.Value, a =>
			{
				//changing values programmatically cause dependant parameters reloading
				if (a.State != ErrorState.IsValidation)
				{
					ResetParameterDependants(a);
					RaiseCollectionChanged(NotifyCollectionChangedAction.Replace);
				}
			});
			param.Listen(p => p.Values, a =>
			{
				if (a.State != ErrorState.IsValidation)
				{
					RaiseCollectionChanged(NotifyCollectionChangedAction.Replace);
				}
			});
			param.Listen(p => p.StartDatePart, a =>
			{
				if (a.State != ErrorState.IsValidation)
				{
					RaiseCollectionChanged(NotifyCollectionChangedAction.Replace);
				}
			});
			param.Listen(p => p.ShiftDatePart, a =>
			{
				if (a.State != ErrorState.IsValidation)
				{
					RaiseCollectionChanged(NotifyCollectionChangedAction.Replace);
				}
			});
			param.Listen(p => p.RangeDatePart, a =>
			{
				if (a.State != ErrorState.IsValidation)
				{
					RaiseCollectionChanged(NotifyCollectionChangedAction.Replace);
				}
			});
			Add(param);
			return param;
		}

		/// <summary>
		/// Works depth first: each child is reset, then its own dependants, so a change also clears
		/// grandchildren.
		/// </summary>
		private static void ResetParameterDependants(ArsReportParameter parameter)
		{
			parameter.DependantParameters.Cast<ArsReportParameter>().ForEach(p =>
			{
				p.ResetValues();
				ResetParameterDependants(p);
			});
		}

		/// <summary>
		/// Matches each info to the existing parameter by name; the list itself is neither extended
		/// nor reordered.
		/// </summary>
		public void Refresh(IEnumerable<ArsParameterInfo> parametersInfo)
		{
			foreach (ArsParameterInfo parameterInfo in parametersInfo)
			{
				ArsReportParameter parameter = this.FirstOrDefault(p => p.Name == parameterInfo.Name);
				parameter.Refresh(parameterInfo);
			}
		}

		public ArsParameter[] CreateArsParameters()
		{
			return
				this.Select(p => p.CreateArsParameter())
					.ToArray();
		}

		public void BeginValidateParameters()
		{
			foreach (var parameter in this)
			{
				parameter.BeginValidateParameters();
			}
		}

		public void EndValidateParameters()
		{
			foreach (var parameter in this)
			{
				parameter.EndValidateParameters();
			}
		}

		#region INotifyCollectionChanged implementation

		public event NotifyCollectionChangedEventHandler CollectionChanged
		{
			add { _collectionChanged += value; }
			remove { _collectionChanged -= value; }
		}

		/// <summary>
		/// The notification carries only the action and no changed items; List's own Add and Sort
		/// raise nothing.
		/// </summary>
		private void RaiseCollectionChanged(NotifyCollectionChangedAction action)
		{
			if (_collectionChanged != null)
			{
				_collectionChanged.Invoke(this, new NotifyCollectionChangedEventArgs(action));
			}
		}

		#endregion
	}
}
