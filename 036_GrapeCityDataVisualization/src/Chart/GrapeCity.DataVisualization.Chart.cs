/*
 * Answers interface queries with itself and, for one matching type string, builds an
 * _XyCartesianCoordinateSystemDefinition from the given layout and alignments. The constructor
 * sets name, type and priority, and only the class can set them.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    	public class _XyCartesianCoordinateSystemDefinitionPlugin : ICoordinateSystemDefinitionBuilder, IQueryInterface, IPlugin
    	{
    		/// <summary>
    		/// Shared instance; no shown code sets its properties after construction.
    		/// </summary>
    		public static readonly _XyCartesianCoordinateSystemDefinitionPlugin _defaultPlugin = new _XyCartesianCoordinateSystemDefinitionPlugin();

    		private string _name;
    		private string _type;
    		private double _priority;

    		public _XyCartesianCoordinateSystemDefinitionPlugin()
    		{
    			// Name and type come from identical calls, so they start with equal values.
    			name = cz.j("", 59127);
    			type = cz.j("", 59127);
    			priority = cy.d(1);
    		}

    		public string name
    		{
    			get { return _name; }
    			private set { _name = value; }
    		}

    		public string type
    		{
    			get { return _type; }
    			private set { _type = value; }
    		}

    		public double priority
    		{
    			get { return _priority; }
    			private set { _priority = value; }
    		}

    		public IQueryInterface queryInterface(string name)
    		{
    			// Either of two accepted names returns this object; any other name yields null.
    			if (name == cz.j("", 61795) || name == cz.j("", 60998))
    			{
    				return this;
    			}
    			return null;
    		}

    		public ICoordinateSystemDefinition _buildCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, HAlign? hAlign, VAlign? vAlign)
    		{
    			// Any other type returns null rather than throwing.
    			if (!(type == cz.j("", 59152)))
    			{
    				return null;
    			}
    			// The alignments are passed on unchanged, still possibly null.
    			return new _XyCartesianCoordinateSystemDefinition(layoutDefinition, hAlign, vAlign, null);
    		}

    }
}
