namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
	using System;
	using System.Collections;
	using System.Windows.Forms.Design;
	using System.ComponentModel.Design;
	using System.ComponentModel;

	/// <summary>
	/// 基本分譜付きボタンの Designer クラス
	/// </summary>
	internal class SideButtonBaseDesigner : ComponentDesigner
	{
		#region private
		private bool _initializing;
		#endregion

		internal bool ShouldSerializeName() {
			// コンポーネント生成の初期化中は後ろによけとく(Addコンテナに入ったときに書き換えられるので)
			var host = (IDesignerHost)GetService(typeof(IDesignerHost));
			// While base.Initialize is running, the name is serialized only for components that
			// are not the root, because the name is rewritten once the component is added to its
			// container.
			if (_initializing) return Component != host.RootComponent;
			return Name != null;
		}

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">The <see cref="T:System.ComponentModel.IComponent"></see> to associate the designer with. This component must always be an instance of, or derive from, Component or Control. If the component's site null SetSite will be called before InitializeNewComponent or InitializeExistingComponent is called. This is the first step in intializing the designer.</param>
		public override void Initialize(IComponent component) {
			this._initializing = true;
			base.Initialize(component);
			this._initializing = false;
		}

		/// <summary>
		/// プロパティの設定を行います。
		/// </summary>
		/// <param name="properties">プロパティディスクリプタ テーブル</param>
		protected override void PreFilterProperties(IDictionary properties) {
			base.PreFilterProperties(properties);

			string[] propNames = {
				"Name"
			};
			Attribute[] empty = new Attribute[0];
			for(int i = 0; i < propNames.Length; i++) {
				PropertyDescriptor prop = (PropertyDescriptor)properties[propNames[i]];

				if(prop != null) {
					// Replaces the component's Name with this designer's Name property, so the
					// property grid reads and writes Name through the setter below.
					properties[propNames[i]] = TypeDescriptor.CreateProperty(typeof(SideButtonBaseDesigner), prop, empty);
				}
			}

		}

		/// <summary>
		/// Nameプロパティを取得/設定します。
		/// </summary>
		public string Name {
			get { return Component.Site.Name; }
			set {
				// The name is always passed to an INamedObject component. The site name is set
				// only when no designer host is found or the host is not loading, and an empty
				// name is skipped only when IsCalledByCloneObject returns true.
				if(Component is INamedObject namedObj) namedObj.Name = value;
				// Component.Site.Name は親コンポーネントにName属性が設定されていないと書き込み可能とみなされない。
				// さらにReadOnlyでも読み取り専用属性が設定されていないと書き込み可能と認識する。
				// 今は Container を使っていないので以下のハックで解決。
				if(!(GetService(typeof(IDesignerHost)) is IDesignerHost host) || !host.Loading)
					if(!string.IsNullOrEmpty(value) || !IsCalledByCloneObject())
						Component.Site.Name = value;
			}
		}

		private bool IsCalledByCloneObject() {
			return false;
		}
	}
}
