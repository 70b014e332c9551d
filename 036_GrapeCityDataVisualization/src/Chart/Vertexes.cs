/*
 * Holds a pair of x and y value lists behind IVertexes, with both lists passed through slice() on
 * the way in and on every read.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public class Vertexes : IVertexes
    {
        private readonly List<double> _xValues;
        private readonly List<double> _yValues;

        protected Vertexes(List<double> xs, List<double> ys)
        {
            this._xValues = xs.slice();
            this._yValues = ys.slice();
        }

        public IQueryInterface queryInterface(string name)
        {
            return null;
        }

        public List<double> _xs()
        {
            return this._xValues.slice();
        }

        public List<double> _ys()
        {
            return this._yValues.slice();
        }

		/// <summary>
		/// The constructor is protected, so _pack is the way outside code gets an instance. It
		/// returns null when either list is null.
		/// </summary>
		public static IVertexes _pack(List<double> xs,List<double> ys){
			if(xs != null){
				if(ys != null){
					return new Vertexes(xs, ys);
				}
			}
			return null;
		}
    }
}
