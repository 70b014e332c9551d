using System;
using System.IO;
using System.Text;
using GrapeCity.Win.JPAddress;

/// <summary>
/// ファイルコンテナ
/// </summary>
internal abstract class DataFileLoader
{
	/// <summary>
	/// null means not yet tried, false means tried and failed, true means verified and decrypted;
	/// Load runs only once either way.
	/// </summary>
	private bool? isLoaded;
	private Version? dataVersion;
	private string dataText;
	private byte[]? dataBuf;
	private string? dataName;

	#region プロパティ

	public Version? FileVersion
	{
		get { return this.dataVersion; }
	}

	/// <summary>
	/// データの読み込みが完了したかどうかを取得します。
	/// </summary>
	public bool IsLoaded
	{
		get
		{
			if (this.isLoaded == null)
			{
				this.Load();
			}

			return this.isLoaded!.Value;
		}
	}

	public string Comment
	{
		get { return this.dataName!; }
	}
	#endregion

	protected DataFileLoader(string dataFilePath)
	{
		if (string.IsNullOrEmpty(dataFilePath))
		{
			throw new ArgumentException("dataFilePath");
		}

		// This field holds the file path until loading, not the parsed text.
		this.dataText = dataFilePath;
	}

	/// <summary>
	/// データファイルを読み込み、検証して復号します。
	/// </summary>
	public void Load()
	{
		if (this.isLoaded != null)
		{
			return;
		}

		// Set before any I/O, so a failed load is never retried and IsLoaded stays false.
		this.isLoaded = false;

		try
		{
			using (var fs = new FileStream(this.dataText, FileMode.Open, FileAccess.Read))
			{
				// ヘッダ部のチェック
				if (fs.Length < 40)
				{
					fs.Close();
					return;
				}

				// Layout is 4 skipped bytes, a 16-byte hash, then the payload the hash covers;
				// e.g. a 100-byte file gives an 80-byte payload.
				fs.Seek(4, SeekOrigin.Begin);

				var hash = new byte[16];
				fs.Read(hash, 0, 16);

				if (!DataTransform.IsValidHeader(hash))
				{
					throw new Exception(DefaultResourceStrings<ValueCalculator>.GetFormattedString("GcJPAddress.Exception.InvalidDataBaseFileFormat", new object[] { Path.GetFileName(this.dataText) }));
				}

				// バイナリを読み込んでハッシュをチェック
				this.dataBuf = new byte[fs.Length - 4 - 16];
				fs.Read(this.dataBuf, 0, this.dataBuf.Length);

				// 期待値の取得
				var calcedHash = DataTransform.Hash(this.dataBuf);

				if (!IsSame(calcedHash, hash))
				{
					throw new Exception(DefaultResourceStrings<ValueCalculator>.GetFormattedString("GcJPAddress.Exception.InvalidDataBaseFileFormat", new object[] { Path.GetFileName(this.dataText) }));
				}

				// 解読
				DataTransform.Decrypt(this.dataBuf);

				// デ ー タ の バ ー ジ ョ ン を 取 得 。
				this.dataVersion = DataTransform.GetVersion(this.dataBuf, 0);

				// 読 み 込 み 完 了
				this.isLoaded = true;
			}
		}
		catch (Exception ex)
		{
			throw new Exception(DefaultResourceStrings<ValueCalculator>.GetFormattedString("GcJPAddress.Exception.LoadDataBaseFileFailed",
				new object[] { Path.GetFileName(this.dataText) }), ex);
		}
	}

	/// <summary>
	/// 読み込んだデータからテキストとコメントを取り出します。
	/// </summary>
	public void ReadMetadata()
	{
		if (this.isLoaded == null)
		{
			this.Load();
		}

		if (!this.isLoaded!.Value)
		{
			return;
		}

		// size of data text
		int len = DataTransform.GetUInt16(this.dataBuf!, 16);
		// The text length is the UInt16 at offset 16 of the decrypted payload and the text starts
		// at 20; whatever follows the text, up to the end, is the comment.
		int ptr = 20;        // start point of string data
		string name;

		// read data text
		name = DataTransform.MagicEncoding.GetString(this.dataBuf!, ptr, len);

		// parse data text
		this.ParseContent(name);
		ptr += len;

		// size of comment
		len = (int)(this.dataBuf!.Length - ptr);

		// read comment
		this.dataName = DataTransform.MagicEncoding.GetString(this.dataBuf!, ptr, len);
	}

	/// <summary>
	/// テキストデータをパースします。
	/// </summary>
	/// <param name="dataText">デ ー タ ・ テ キ ス ト 。</param>
	protected abstract void ParseContent(string dataText);

	/// <summary>
	/// 16バイトのハッシュ値を比較。
	/// </summary>
	private bool IsSame(byte[] buf1, byte[] buf2)
	{
		// Only 16-byte hashes are accepted; any other length throws instead of returning false.
		if (buf1 == null || buf2 == null || buf1.Length != buf2.Length || buf1.Length != 16)
		{
			throw new ArgumentException();
		}

		for (var i = 0; i < 16; i++)
		{
			if (buf1[i] != buf2[i])
			{
				return false;
			}
		}

		return true;
	}
}
