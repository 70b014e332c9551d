/*
 * Adapts one ConnectionShape to IConnectorFormat, reading link state from its begin and end
 * connection points and mapping its auto shape type to one of three connector kinds. Every setter
 * and connect or disconnect call runs NotifyUI(false) on the shape before forwarding the change.
 */
using System;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
	internal sealed class ConnectorFormatImpl : IConnectorFormat
	{
		/// <summary>
		/// The wrapped connector that all members read and change; only the single-shape
		/// constructor assigns it.
		/// </summary>
		private ConnectionShape _connector;

		public ConnectorFormatImpl(ConnectionShape shape)
		{
			_connector = shape;
		}

		public ConnectorFormatImpl(ConnectionShape[] shapes)
		{

		}

		public bool BeginConnected
		{
			get
			{
				return _connector.IsBeginConnected();
			}
		}

		public IShape BeginConnectedShape
		{
			get
			{
				return _connector._beginConnectionPoint._shape;
			}
		}

		public int BeginConnectionSite
		{
			get
			{
                return _connector._beginConnectionPoint._index;
            }
		}

		public bool EndConnected
		{
			get
			{
				return _connector.IsEndConnected();
			}
		}

		public IShape EndConnectedShape
		{
			get
			{
				return _connector._endConnectionPoint._shape;
			}
		}

		public int EndConnectionSite
		{
			get
			{
                return _connector._endConnectionPoint._index;
			}
		}

		public ConnectorType Type
		{
			get
			{
				AutoShapeType autoShapeType = _connector.ShapeProperties._autoShapeType;
				// Elbow covers BentConnector2 to 5 and Curve covers CurvedConnector2 to 5; any
				// other type, such as StraightConnector1, reads as Straight.
				switch (autoShapeType)
				{
					case AutoShapeType.BentConnector2:
					case AutoShapeType.BentConnector3:
					case AutoShapeType.BentConnector4:
					case AutoShapeType.BentConnector5:
						return ConnectorType.Elbow;
					case AutoShapeType.CurvedConnector2:
					case AutoShapeType.CurvedConnector3:
					case AutoShapeType.CurvedConnector4:
					case AutoShapeType.CurvedConnector5:
						return ConnectorType.Curve;
					default:
                        return ConnectorType.Straight;
				}
			}
			set
			{
				switch (value)
				{
					case ConnectorType.Elbow:
						// Choosing the current kind does nothing, so a BentConnector3 set to Elbow
						// stays BentConnector3; a change picks the family's 5 variant, then
						// AutoLayout reroutes it.
						if (Type != ConnectorType.Elbow)
						{
                            _connector.NotifyUI(false);
							_connector.AutoShapeType = AutoShapeType.BentConnector5;
							_connector.AutoLayout(false, true);
						}
						break;
					case ConnectorType.Curve:
						if (Type != ConnectorType.Curve)
						{
							_connector.NotifyUI(false);
							_connector.AutoShapeType = AutoShapeType.CurvedConnector5;
							_connector.AutoLayout(false, true);
						}
						break;
					default:
						// Any value other than Elbow or Curve lands here and selects a straight
						// connector.
						if (Type != ConnectorType.Straight)
						{
							_connector.NotifyUI(false);
							_connector.AutoShapeType = AutoShapeType.StraightConnector1;
							_connector.AutoLayout(false, true);
						}
						break;
				}
			}
		}

		public void BeginConnect(IShape connectedShape, int connectionSite)
		{
			// Returns before notifying when the shape and site already match.
			if (_connector._beginConnectionPoint._shape == connectedShape &&
				_connector._beginConnectionPoint._index == connectionSite)
				return;
            _connector.NotifyUI(false);
			// A non-null argument that is not a Shape makes this cast throw InvalidCastException.
			_connector.BeginConnect((Shape)connectedShape, connectionSite);
		}

		public void BeginDisconnect()
		{
            // There is no same-state check here, so this notifies even when the begin point is
            // already free.
            _connector.NotifyUI(false);
			_connector.BeginDisconnect();
		}

		public void EndConnect(IShape connectedShape, int connectionSite)
		{
			if (_connector._endConnectionPoint._shape == connectedShape &&
				_connector._endConnectionPoint._index == connectionSite)
				return;
            _connector.NotifyUI(false);
			_connector.EndConnect((Shape)connectedShape, connectionSite);
		}

		public void EndDisconnect()
		{
            _connector.NotifyUI(false);
			_connector.EndDisconnect();
		}
	}
}
