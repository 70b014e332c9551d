/*
 * Names the element a rule acts on and the property assignments to apply to it.
 */
using System.Collections.Generic;

namespace DataVisualization.options {
	public class _RuleActionOption : ___Option, IRuleActionOption {
		private string ___targetElement;
		private List<_RuleActionPropertyOption> ___properties;

		public _RuleActionOption () {
			this.targetElement = string.Empty;
			this.properties = new List<_RuleActionPropertyOption> ();
		}

		public string targetElement {//规则匹配对象
			get {
				return ___targetElement;
			}
			set {
				if (___targetElement != value) {
					this.___targetElement = value;
				}
			}
		}
		public List<_RuleActionPropertyOption> properties {//所有规则匹配属性
			get {
				return ___properties;
			}
			set {
				// The test reads the property itself, which returns the current field. The overall
				// effect is that any value, null included, is stored.
				if (properties == null || this.___properties != value) {
					this.___properties = value;
				}
			}
		}
	}
}
