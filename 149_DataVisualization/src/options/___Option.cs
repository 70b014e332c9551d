/*
 * Shared base of these option classes; _isEmpty reports true unless a subclass overrides it.
 */
using Newtonsoft.Json;
using DataVisualization.core;
namespace DataVisualization.options {
	public class ___Option {

		public ___Option () {

		}

		public virtual bool _isEmpty() {
			return true;
		}

	}
}
