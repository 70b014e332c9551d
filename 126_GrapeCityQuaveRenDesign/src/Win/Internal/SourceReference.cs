/*
 * Caches a node's name, description, document-map URL, line, position and index, reading them from
 * an owning SourceContainer when one is set and from its own fields otherwise. Load copies the
 * owner's current values into the fields, and FixupReferences then attaches a new owner and writes
 * the cached name, description and URL back through the properties. Name, Description and Url pass
 * through to the owner only when it is a NamedResource, while the Line, Pos and Index setters
 * change only the fields.
 */
using System;
using VelneNo.Common;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	/// <summary>
	/// 構造木のノード情報を表現します。
	/// </summary>
	internal class SourceReference : ISerializationInfo
	{
		//この情報を含めるノードへの参照
		private SourceContainer owner;
		// 名前。
		private string name = string.Empty;
		//説明
		private string description = string.Empty;
		// ドキュメントマップ
		private string url = string.Empty;
		// 行
		private int line;
		// 桁
		private int pos;
		// 順位
		private int index;

		/// <summary>
		/// モデルの情報を読み込みます。
		/// </summary>
		virtual public void Load()
		{
			// Without an owner the getters already return the fields, so there is nothing to copy.
			if (owner == null)
			{
				return;
			}

			// モデル構造木ではデザイナ構造木の参照を渡しません。
			// ので、ここのタイミングで参照を取得します。
			line = this.Line;
			pos = this.Pos;
			index = this.Index;

			name = this.Name;
			description = this.Description;
			this.url = this.Url;
		}

		/// <summary>
		/// モデルの外部参照を切り替えます。
		/// </summary>
		/// <param name="owner">移し替える先のオブジェクト</param>
		virtual public void FixupReferences(object owner)
		{
			// モデル構造木ではデザイナ構造木の参照を渡しません。
			// のでモデルで一度読み込んだ情報を復元。
			this.owner = (SourceContainer)owner;

			// With a non-null owner these getters return the owner's values, so the fields take
			// the owner's line, position and index.
			this.Line = this.Line;
			this.Pos = this.Pos;
			this.Index = this.Index;

			// The cached values are written through to the new owner when it is a NamedResource.
			this.Name = name;
			this.Description = description;
			this.Url = this.url;
		}

		/// <summary>
		/// 新しいインスタンスを作成します。
		/// </summary>
		public SourceReference()
		{
		}

		/// <summary>
		/// owner を設定して新しいインスタンスを作成します。
		/// </summary>
		/// <param name="owner"></param>
		public SourceReference(SourceContainer owner)
			: this()
		{
			this.owner = owner;
		}

		/// <summary>
		/// 名前を取得、または配置します。
		/// </summary>
		public string Name
		{
			get
			{
				return owner is NamedResource ? ((NamedResource)(object)owner).Name : this.name;
			}
			set
			{
				this.name = value;
				if (owner is NamedResource)
					((NamedResource)(object)owner).Name = value;
			}
		}

		/// <summary>
		/// 説明を取得、または配置します。
		/// </summary>
		public string Description
		{
			get
			{
				return owner is NamedResource ? ((NamedResource)(object)owner).Description : this.description;
			}
			set
			{
				this.description = value;
				if (owner is NamedResource)
					((NamedResource)(object)owner).Description = value;
			}
		}

		/// <summary>
		/// ドキュメントマップを取得、または配置します。
		/// </summary>
		public string Url
		{
			get
			{
				return owner is NamedResource ? ((NamedResource)(object)owner).Url : this.url;
			}
			set
			{
				this.url = value;
				if (owner is NamedResource)
					((NamedResource)(object)owner).Url = value;
			}
		}

		/// <summary>
		/// 行を取得、または配置します。
		/// </summary>
		public int Line
		{
			get
			{
				// When an owner is set, assigning Line changes only the field, and this getter
				// still returns owner.Line.
				return owner == null ? line : owner.Line;
			}
			set
			{
				this.line = value;
			}
		}

		/// <summary>
		/// 桁を取得、または配置します。
		/// </summary>
		public int Pos
		{
			get
			{
				return owner == null ? pos : owner.Pos;
			}
			set
			{
				this.pos = value;
			}
		}

		/// <summary>
		/// インデックスを取得または配置します。
		/// </summary>
		public int Index
		{
			get
			{
				return owner == null ? index : owner.Index;
			}
			set
			{
				this.index = value;
			}
		}
	}
}
