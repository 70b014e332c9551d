using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// 埋め込みフォントのコレクションを表します。
	/// </summary>
	public class EmbeddedFontCollection : IReadOnlyCollection<EmbeddedFont>
	{
		readonly List<EmbeddedFont> _fonts;
		readonly DocumentBase _document;

		internal EmbeddedFontCollection(DocumentBase document)
		{
			_document = document;
			_fonts = new List<EmbeddedFont>();
		}

		internal EmbeddedFontCollection(DocumentBase document, EmbeddedFontCollection source)
			: this(document)
		{
		    foreach (var font in source)
		    {
				_fonts.Add(new EmbeddedFont(document, font));
		    }
		}

		/// <summary>
		/// 文書を取得します。
		/// </summary>
		public DocumentBase Document => _document;

		/// <summary>
		/// コレクションが読み取り専用かどうかを表す値を取得します。
		/// </summary>
		public bool IsReadOnly => Document.Document.IsReadOnly;

		/// <summary>
		/// 指定した<see cref="EmbeddedFontType"/>に対応する<see cref="EmbeddedFont"/>を取得します。
		/// </summary>
		/// <param name="type">埋め込みフォントの種類。</param>
		/// <returns>指定した<see cref="EmbeddedFontType"/>に対応する<see cref="EmbeddedFont"/>。</returns>
		public EmbeddedFont this[EmbeddedFontType type]
		    => _fonts.First(font => font.Type == type);

		/// <summary>
		/// 指定した<see cref="EmbeddedFontType"/>の埋め込みフォントがこのコレクションにあるかどうかを表す値を取得します。
		/// </summary>
		/// <param name="type">埋め込みフォントの種類。</param>
		/// <returns>指定した<see cref="EmbeddedFontType"/>の埋め込みフォントがこのコレクション内にあるかどうか。</returns>
		public bool Contains(EmbeddedFontType type)
		{
			return _fonts.Exists(font => font.Type == type);
		}

		/// <summary>
		/// 指定した<see cref="EmbeddedFontType"/>の<see cref="EmbeddedFont"/>を取得します。
		/// </summary>
		/// <param name="type">埋め込みフォントの種類。</param>
		/// <param name="font"><paramref name="type"/>に対応する<see cref="EmbeddedFont"/>。コレクションに<see cref="EmbeddedFontType"/>が見当たらない場合は<c>null</c>。</param>
		/// <returns><paramref name="type"/>の埋め込みフォントがこのコレクションにあるかどうか。</returns>
		public bool TryGetValue(EmbeddedFontType type, out EmbeddedFont font)
		{
			// Sets font to null and returns false when no variant matches, whereas the indexer's
			// First throws InvalidOperationException in that case.
			font = _fonts.FirstOrDefault(c => c.Type == type);
			return font != null;
		}

		/// <summary>
		/// 指定した<see cref="EmbeddedFontType"/>の埋め込みフォントをコレクションに追加します。
		/// </summary>
		/// <param name="type">埋め込みフォントの種類。</param>
		/// <param name="dataType">埋め込みデータの種類。</param>
		/// <param name="data">埋め込みフォントのデータ。</param>
		/// <returns>コレクションの最後に追加された<see cref="EmbeddedFont"/>。</returns>
		public EmbeddedFont Add(EmbeddedFontType type, FontDataType dataType, byte[] data)
		{
			if (IsReadOnly)
				throw new InReadingModeException();

			if (Contains(type))
				throw new ArgumentException(LocalizedMessages.Message120);

			if (data == null || data.Length == 0)
				throw new ArgumentException(string.Format(LocalizedMessages.Message121, "data"));

			if (dataType == FontDataType.ObfuscatedTrueTypeFont && data.Length < 32)
				throw new ArgumentException(LocalizedMessages.Message122);

			var fontKey = (dataType == FontDataType.ObfuscatedTrueTypeFont) ? Guid.NewGuid() : Guid.Empty;
			var font = new EmbeddedFont(Document) { Type = type };
			// SetData keeps a reference to data, so the caller's array becomes the stored plain
			// bytes.
			font.SetData(dataType, data, fontKey);
			_fonts.Add(font);
			return font;
		}

		/// <summary>
		/// 指定した<see cref="EmbeddedFontType"/>の埋め込みフォントをコレクションから削除します。
		/// </summary>
		/// <param name="type">埋め込みフォントの種類。</param>
		/// <returns>埋め込みフォントが削除された場合は<c>true</c>。<paramref name="type"/>の埋め込みフォントが見当たらない場合は<c>false</c>。</returns>
		public bool Remove(EmbeddedFontType type)
		{
			if (IsReadOnly)
				throw new InReadingModeException();

			// RemoveAll drops every variant of the type, but the result is true only when exactly
			// one went, so removing two duplicates added through AddWithKey returns false.
			var removedCount = _fonts.RemoveAll(font => font.Type == type);

			return removedCount == 1;
		}

		/// <summary>
		/// このコレクションから、すべての<see cref="EmbeddedFont"/>を削除します。
		/// </summary>
		public void Clear()
		{
			if (IsReadOnly)
				throw new InReadingModeException();

			_fonts.Clear();
		}

		/// <summary>
		/// このコレクションに含まれる埋め込みフォントの数。
		/// </summary>
		public int Count => _fonts.Count;

		#region IReadOnlyCollection

		/// <summary>
		/// このコレクションを反復処理する列挙子を取得します。
		/// </summary>
		/// <returns>このコレクションを反復処理する列挙子。</returns>
		public IEnumerator<EmbeddedFont> GetEnumerator()
		{
			// Enumerates the live list, so adding or removing during the loop throws;
			// RemoveUnusedFontsInDocument iterates over a ToArray copy for this reason.
			return _fonts.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _fonts.GetEnumerator();
		}

		/// <summary>
		/// Performs no read-only, duplicate or data checks; data is taken as transformed bytes and
		/// decoded with fontKey by SetEncodedData.
		/// </summary>
		internal EmbeddedFont AddWithKey(EmbeddedFontType type, FontDataType dataType, byte[] data, Guid fontKey)
		{
			var ret = new EmbeddedFont(Document) { Type = type };
			ret.SetEncodedData(dataType,data, fontKey);
			_fonts.Add(ret);
			return ret;
		}

		#endregion
	}
}
