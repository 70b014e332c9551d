/*
 * Wraps a string into lines that fit a given size, measured as width, or as height when the render
 * engine writes top to bottom. buildWrappedStrings first cuts the text after separator characters
 * with splitText. It then joins the pieces and measures them through the render engine, closing a
 * line when the next piece would overflow. A piece too long on its own is cut by breakWord, but
 * only when the default separators are in use. Lines come back in a _StringWrapResult together
 * with a flag that drops to false when some piece had to be cut or left oversized.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _DefaultWordWrapPolicy : IStringWrapPolicy, IQueryInterface, IStringWrapPolicyBuilder
	{
		/// <summary>
		/// Shared instance; buildStringWrapPolicy and queryInterface both hand back this same
		/// object.
		/// </summary>
		public static readonly _DefaultWordWrapPolicy _defaultWordWrapPolicy = new _DefaultWordWrapPolicy();

		/// <summary>
		/// Used only when the caller passes null separators; each entry is compared against one
		/// character at a time.
		/// </summary>
		static readonly List<string> defaultSeparators = new List<string>
		{
			"-",
			"/"
		};

		private ISize measureText(IRenderEngine renderEngine, string text)
		{
			return renderEngine.measureString(text);
		}

		/// <summary>
		/// Cuts text into chunks that end right after a separator, keeping the separator, e.g.
		/// "ab-cd/e" gives "ab-", "cd/", "e"; empty text gives an empty list.
		/// </summary>
		private List<string> splitText(string text, List<string> separators)
		{
			List<string> stringList = new List<string>();
			double num1 = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if ((double)stringList.Count == num1)
				{
					stringList.push<string>(new string[] { "" });
				}
				string str = GrapeCity.DataVisualization.TypeScript.StringExtension.charAt(text, i);
				string str2 = "";
				if (i + 1 < text.Length)
				{
					str2 = GrapeCity.DataVisualization.TypeScript.StringExtension.charAt(text, i + 1);
				}
				bool flag = false;
				int num = 0;
				while (num < separators.Count)
				{
					string item = separators.@get(num);
					// A separator closes a chunk only when the next character differs, so in
					// "a--b" the break falls after the second dash: "a--", "b".
					if (str != item || str2 == item)
					{
						num++;
					}
					else
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					stringList.@set(num1, stringList.@get(num1) + str);
					num1 = num1 + 1;
				}
				else
				{
					stringList.@set(num1, stringList.@get(num1) + str);
				}
			}
			return stringList;
		}

		/// <summary>
		/// Walks back over every trailing "\n" and cuts the string there; text without a trailing
		/// newline is returned as is.
		/// </summary>
		private string trimEndNewLines(string text)
		{
			double length = (double)(text.Length - 1);
			while (GrapeCity.DataVisualization.TypeScript.StringExtension.charAt(text, length) == "\n")
			{
				length = length - 1;
			}
			if (length != ((double)text.Length - 1))
			{
                text = GrapeCity.DataVisualization.TypeScript.StringExtension.substring(text, 0, length + 1);
			}
			return text;
		}

		/// <summary>
		/// Cuts one chunk into pieces no larger than maxSize. It guesses a character count from the
		/// average character size, grows the guess while the piece fits, then shrinks it one
		/// character at a time until it fits.
		/// </summary>
		private List<string> breakWord(string text, double maxSize, IRenderEngine renderEngine, bool isVertical)
		{
			double num;
			double num1;
			double num2;
			List<string> strs = new List<string>();
			ISize size = this.measureText(renderEngine, text);
			double num3 = isVertical ? size.height : size.width;
			num1 = num3 / (double)text.Length;
			// With an average of 10 per character and maxSize 35, the first guess is ceil(3.5) = 4
			// characters.
			num = GrapeCity.DataVisualization.TypeScript.Math.ceil(new double?(maxSize / num1));
			while (num3 > maxSize && text != null && text != "")
			{
				bool flag = false;
				num2 = num;
				while (true)
				{
					if ((double)text.Length < num2)
					{
						strs.push<string>(new string[] { text });
						text = "";
						break;
					}
					string str = GrapeCity.DataVisualization.TypeScript.StringExtension.substring(text, 0, num2);
					ISize size1 = this.measureText(renderEngine, str);
					double num4 = isVertical ? size1.height : size1.width;
					// A trailing hyphen's width is not counted in horizontal mode, matching the
					// same rule in buildWrappedStrings.
					if (!isVertical && GrapeCity.DataVisualization.TypeScript.StringExtension.charAt(str, str.Length - 1) == "-")
					{
						num4 = num4 - this.measureText(renderEngine, "-").width;
					}
					// The flag is set once the piece has been shrunk, so the first fitting size
					// after shrinking is accepted rather than grown again.
					if (num4 == maxSize || flag && num4 < maxSize)
					{
						strs.push<string>(new string[] { str });
						text = GrapeCity.DataVisualization.TypeScript.StringExtension.substring(text, num2);
						num3 = num3 - num4;
						break;
					}
					if (num4 > maxSize)
					{
						// One character that still overflows becomes its own piece if non-blank
						// text follows; otherwise the whole rest is kept as the last piece.
						if (str.Length == 1)
						{
							string str1 = GrapeCity.DataVisualization.TypeScript.StringExtension.trim(GrapeCity.DataVisualization.TypeScript.StringExtension.substring(text, (double)str.Length));
							if (str1 != null && str1 != "")
							{
								strs.push<string>(new string[] { str });
								text = GrapeCity.DataVisualization.TypeScript.StringExtension.substring(text, num2);
								num3 = num3 - num4;
								break;
							}
							strs.push<string>(new string[] { text });
							text = "";
							break;
						}
						num2 = num2 - 1;
						flag = true;
					}
					else
					{
						// Grows by the estimated number of characters that fit in the unused
						// space, but always by at least one, so the search keeps moving.
						double num5 = (maxSize - num4) / num1;
						num5 = num5 >= 1 ? num5 : 1;
						num2 = num2 + num5;
					}
				}
			}
			// Text left after the loop is appended only when it contains no space character.
			if (text != null && text != "" && GrapeCity.DataVisualization.TypeScript.StringExtension.search(text, new RegExp("[ ]+", "")) == -1)
			{
				strs.push<string>(new string[] { text });
			}
			return strs;
		}

		public IStringWrapResult buildWrappedStrings(IRenderEngine renderEngine, string s, double size, List<string> separators)
		{
			List<string> strs;
			bool flag;
			// Without a render engine, a positive size or any text, nothing is measured and the
			// input comes back as one line.
			if (renderEngine == null || size <= 0 || s.Length <= 0)
			{
				return new _StringWrapResult(new List<string>{ s }, true);
			}
			List<string> strs2 = new List<string>();
			// Only null separators enable breakWord for oversized chunks; with caller separators
			// such a chunk stays whole.
			bool flag1 = separators == null;
			separators = separators ?? defaultSeparators;
			int num = renderEngine.textWritingMode == TextWritingMode.TopToBottom ? 1 : 0;
			strs = this.splitText(s, separators);
			double length = (double)(num != 0 ? this.measureText(renderEngine, s).height : this.measureText(renderEngine, s).width) / (double)s.Length;
			// Estimated characters per line. Chunks are gathered until they reach this count
			// before the first measurement.
			double num1 = GrapeCity.DataVisualization.TypeScript.Math.floor(new double?(size / length));
			List<string> strs1 = new List<string>();
			double num2 = 0;
			double num3 = 0;
			double num4 = 0;
			double num6 = 0;
			bool flag2 = false;
			flag = true;
			while (true)
			{
				if (num4 < strs.Count)
				{
					if (!flag2)
					{
						string item = strs.@get(num4);
						strs1.push<string>(new string[] { item });
                        num3 = (double)num3 + item.Length;
						// With 10 per character and size 35, "ab-" (3 characters) reaches the
						// estimate, measures 20 without its hyphen and stays open. Adding "cd"
						// measures 50, so "cd" is popped and "ab-" is emitted as a line.
						if (num3 >= num1 || (double)num4 >= (double)strs.Count - 1)
						{
							num2 = num3;
							num3 = 0;
						}
						else
						{
							num4 = num4 + 1;
							continue;
						}
					}
					string str = GrapeCity.DataVisualization.TypeScript.ArrayExtension.join<string>(strs1, "");
					ISize size1 = this.measureText(renderEngine, this.trimEndNewLines(str));
					double num5 = num != 0 ? size1.height : size1.width;
					if (num == 0 && GrapeCity.DataVisualization.TypeScript.StringExtension.charAt(str, str.Length - 1) == "-")
					{
						double width = this.measureText(renderEngine, "-").width;
						num5 = num5 - width;
					}
					// Dropping the last chunk and stepping the index back makes that chunk start
					// the next line once the shorter line is emitted.
					if (num5 > size)
					{
						string str1 = GrapeCity.DataVisualization.TypeScript.ArrayExtension.pop<string>(strs1);
						if (strs1.Count != 0)
						{
							flag2 = true;
							num4 = num4 - 1;
							continue;
						}
						if (flag1)
						{
							List<string> strs3 = this.breakWord(str1, size, renderEngine, num != 0);
							// More than one piece means a word was cut mid-chunk, so canWrap
							// becomes false.
							bool flag3 = strs3.Count == 1;
							if (!flag3)
							{
								flag = flag3;
							}
							for (int i = 0; i < strs3.Count - 1; i = i + 1)
							{
								_Utility._assignValueToArray<string>(strs2, num6, strs3.@get(i), null);
                                num6 = num6 + 1;
							}
							if (strs3.Count == 1)
							{
								_Utility._assignValueToArray<string>(strs2, num6, strs3.@get(0), null);
                                num6 = num6 + 1;
							}
							// The last piece replaces the current chunk so it is measured again as
							// the start of the next line.
							if (strs3.Count >= 3)
							{
								_Utility._assignValueToArray<string>(strs, num4, strs3.@get(strs3.Count - 1), null);
							}
							else
							{
								num4 = num4 + 1;
							}
							flag2 = false;
						}
						else
						{
							// With caller separators, an oversized chunk becomes its own line and
							// canWrap becomes false.
							strs2.push<string>(new string[] { str1 });
							flag = false;
							num4 = (double)num4 + 1;
						}
					}
					else if (num5 < size && flag2 || num5 == size)
					{
						// Reached when the line fits exactly, or fits after a chunk was dropped;
						// either way the line is closed.
						flag2 = false;
						_Utility._assignValueToArray<string>(strs2, num6, this.trimEndNewLines(str), null);
                        num6 = num6 + 1;
						strs1 = new List<string>();
						num4 = (double)num4 + 1;
					}
					else if (num5 < size)
					{
						num4 = (double)num4 + 1;
						// Restoring the count keeps it at or above the estimate, so every later
						// chunk is measured as soon as it is added.
						num3 = num2;
					}
				}
				else
				{
					break;
				}
			}
			// Whatever is still gathered when the chunks run out becomes the final line.
			if (strs1.Count != 0)
			{
				_Utility._assignValueToArray<string>(strs2, num6, this.trimEndNewLines(GrapeCity.DataVisualization.TypeScript.ArrayExtension.join<string>(strs1, "")), null);
			}
			return new _StringWrapResult(strs2, flag);
		}

		public IStringWrapPolicy buildStringWrapPolicy()
		{
			return this;
		}

		/// <summary>
		/// Answers only the two interface names this class implements; any other name yields null.
		/// </summary>
		public IQueryInterface queryInterface(string name)
		{
			if (name == "IStringWrapPolicy" || name == "IStringWrapPolicyBuilder")
			{
				return this;
			}
			return null;
		}
	}

	/// <summary>
	/// Read-only outcome of a wrap, since both setters are private and are set once by the
	/// constructor.
	/// </summary>
	public class _StringWrapResult : IStringWrapResult
	{
		List<string> _lines;

		bool _canWrap;

		public _StringWrapResult(List<string> lines, bool canWrap)
		{
			this.lines = lines;
			this.canWrap = canWrap;
		}

		public List<string> lines
		{
			get
			{
				return this._lines;
			}
			private set
			{
				this._lines = value;
			}
		}

		public bool canWrap
		{
			get
			{
				return this._canWrap;
			}
			private set
			{
				this._canWrap = value;
			}
		}
	}
}
