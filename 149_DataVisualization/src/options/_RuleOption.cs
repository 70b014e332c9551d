/*
 * Defines a plot rule: a condition string, a type string and the list of actions applied when the
 * rule matches.
 */
using System.Collections.Generic;

namespace DataVisualization.options {
	public class _RuleOption : ___Option, IRuleOption {
		private string ___condition;
		private string ___type;
		private List<_RuleActionOption> ___actions;

		public _RuleOption () {
			this.condition = string.Empty;
			this.type = string.Empty;
			// All three start empty. Nothing here checks that condition is filled in, and actions
			// accepts null.
			this.actions = new List<_RuleActionOption> ();
		}

		public string condition { //规则条件是一个布尔表达式， 当表达式返回true时，规则匹配，不能为空。
			get {
				return ___condition;
			}
			set {
				if (___condition != value) {
					this.___condition = value;
				}
			}
		}
		public string type { //当规则匹配时，执行的代码或者处理。
			get {
				return ___type;
			}
			set {
				if (___type != value) {
					this.___type = value;
				}
			}
		}
		public List<_RuleActionOption> actions {//规则匹配个人对象集合
			get {
				return ___actions;
			}
			set {
				if (this.___actions != value) {
					this.___actions = value;
				}
			}
		}
	}
}
