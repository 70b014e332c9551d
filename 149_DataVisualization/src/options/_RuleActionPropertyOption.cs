/*
 * One property assignment in a rule action: a name and an object value, both freely settable.
 */
namespace DataVisualization.options {
	public class _RuleActionPropertyOption : ___Option, IRuleActionPropertyOption {
		private string ___name;
		private object ___value;

		public _RuleActionPropertyOption () {
			this.name = string.Empty;
			this.value = null;
		}

		public string name {//名字
			get {
				return ___name;
			}
			set {
				if (___name != value) {
					this.___name = value;
				}
			}
		}
		public object value {//数值
			get {
				return ___value;
			}
			set {
				// Objects are compared by reference here, so an equal boxed value is stored again.
				if (___value != value) {
					this.___value = value;
				}
			}
		}
	}
}
