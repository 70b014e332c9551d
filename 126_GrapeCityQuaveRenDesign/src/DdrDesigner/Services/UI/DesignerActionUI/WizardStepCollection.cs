using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Strongly-typed collection of WizardStep objects.
	/// </summary>
	/// <remarks>Can only contain one type of object.</remarks>
	internal sealed class WizardStepCollection : System.Collections.CollectionBase
	{
		public delegate void WizardStepCollectionHandler( WizardStepCollection collection, WizardStepCollectionArgs args );
		private WizardStepCollectionHandler _handler;

		public event WizardStepCollectionHandler OnCollectionChanged
		{
			// Handlers are combined and swapped in with compare-and-exchange, so adds and removes
			// from several threads cannot lose each other.
			add
			{
				WizardStepCollectionHandler _tmp;
				WizardStepCollectionHandler _old;

				do
				{
					_old = this._handler;
					_tmp = (WizardStepCollectionHandler)System.Delegate.Combine( _old, value );
				} while( System.Threading.Interlocked.CompareExchange( ref this._handler, _tmp, _old ) != _old );
			}
			remove
			{
				WizardStepCollectionHandler _tmp;
				WizardStepCollectionHandler _old;

				do
				{
					_old = this._handler;
					_tmp = (WizardStepCollectionHandler)System.Delegate.Remove( _old, value );
				} while( System.Threading.Interlocked.CompareExchange( ref this._handler, _tmp, _old ) != _old );
			}
		}
			

		public class WizardStepCollectionArgs
		{
			public readonly WizardStep Step;
			public readonly WizardStepCollectionChangeType ChangeType;
			public WizardStepCollectionArgs( WizardStep step, WizardStepCollectionChangeType changeType )
			{
				this.Step = step;
				this.ChangeType = changeType;
			}
		}
		public enum WizardStepCollectionChangeType
		{
			Add,
			Delete
		}

		/// <summary>
		/// Add a WizardStep
		/// </summary>
		/// <param name="step">WizardStep to Add.</param>
		/// <returns>index of added WizardStep</returns>
		public int Add( WizardStep step )
		{
			return this.List.Add( step );
		}

		/// <summary>
		/// Replacing an item is reported as a Delete of the old step and then an Add of the new
		/// one, so listeners only need to handle two kinds of change.
		/// </summary>
		protected override void OnSetComplete( int index, object oldValue, object newValue )
		{
			base.OnSetComplete( index, oldValue, newValue );
			if( _handler != null )
			{
				WizardStep old = (WizardStep)oldValue;
				WizardStep @new = (WizardStep)newValue;

				_handler( this, new WizardStepCollectionArgs( old, WizardStepCollectionChangeType.Delete ) );
				_handler( this, new WizardStepCollectionArgs( @new, WizardStepCollectionChangeType.Add ) );
			}
		}

		protected override void OnRemoveComplete( int index, object value )
		{
			base.OnRemoveComplete( index, value );
			if( _handler != null )
				_handler( this, new WizardStepCollectionArgs( (WizardStep)value, WizardStepCollectionChangeType.Delete ) );
		}

		protected override void OnInsertComplete( int index, object value )
		{
			base.OnInsertComplete( index, value );
			if( _handler != null )
				_handler( this, new WizardStepCollectionArgs( (WizardStep)value, WizardStepCollectionChangeType.Add ) );
		}

		/// <summary>
		/// Indexer to get WizardStep at a given index.
		/// </summary>
		public WizardStep this[ int index ]
		{
			get
			{
				return (WizardStep)this.List[ index ];
			}
		}

		/// <summary>
		/// Get the index in the WizardStepCollection for the given wizardStep.
		/// </summary>
		/// <param name="step">WizardStep instance</param>
		/// <returns>Index of wizardStep, or -1 if not found.</returns>
		public int IndexOf( WizardStep step )
		{
			return this.List.IndexOf( step );
		}

		/// <summary>
		/// Search for a step by the type of its page.
		/// </summary>
		/// <param name="step">Found step, or null.</param>
		/// <returns>true if a step was found.</returns>
		public bool TryFindByPageType<T>( out WizardStep step )
			where T : DesignerActionPage
		{
			// Only an exact type match counts; a page whose type derives from T is not found.
			foreach( WizardStep s in this.List )
			{
				step = s;
				if( step.Page.GetType() == typeof( T ) )
					return true;
			}
			step = null;
			return false;
		}

		/// <summary>
		/// Anything that is not a WizardStep, null included, is refused before it enters the list.
		/// </summary>
		protected override void OnValidate( object value )
		{
			if( !( value is WizardStep ) )
				throw new InvalidOperationException( string.Format( "Expected type '{0}'.", typeof( WizardStep ) ) );
		}
	}
}
