namespace GrapeCity.QuaveRen.Core.Rendering.Charts {
	/// <summary>
	/// Реализация слайсов.
	/// </summary>
	partial class ResultFactory {
		/// <summary>
		/// Промежуточные и последний слайсы.
		/// </summary>
		private sealed class ResultNode<T> : LayoutResult2<T> {
			/// <summary>
			/// Failure is encoded by values alone, so any node built with zero size, default body
			/// and a zero tail also reads as failed.
			/// </summary>
			public static readonly ResultNode<T> FailInstance = new ResultNode<T>(0, default(T), null);

			#region Конструкторы

			/// <summary>
			/// Создает последний слайс.
			/// </summary>
			internal ResultNode(int size, T body, PageRemainder<T> tail) {
				this.Size = size;
				this.Body = body;
				this.Tail = tail;
			}
			#endregion

			#region Свойства

			/// <summary>
			///  Высота слайса.
			/// </summary>
			public int Size { get; private set; }

			public T Body { get; private set; }
			public PageRemainder<T> Tail { get; private set; }

			#region Состояния слайсов
			/// <summary>
			/// Слайс, не поместившийся на область.
			/// </summary>
			public bool IsFailed {
				// A completed node with zero size and default body is indistinguishable from
				// failure and reports IsFailed.
				get { return Size == 0 && Equals(Body, default(T)) && LayoutCombinators.IsZero(Tail); }
			}

			/// <summary>
			/// Слайс, которыйц необходимо перенести на другую область.
			/// </summary>
			public bool IsSplit {
				get { return !LayoutCombinators.IsZero(Tail); }
			}

			/// <summary>
			/// Возвращает true, если текущий слайс последний.
			/// </summary>
			public bool IsCompleted { get { return !IsFailed && LayoutCombinators.IsZero(Tail); } }

			/// <summary>
			/// Возвращает true, если текущий слайс используется в качестве разделителя областей но не содержит информации для вывода.
			/// </summary>
			public bool IsPageBreak {
				get {
					// Requires a real remainder; with a zero remainder the same empty values mean
					// failure instead.
					return IsSplit && Size == 0 && Equals(Body, default(T));
				}
			}

			/// <summary>
			/// Возвращает true, если текущий слайс последний и содержит еще не отрисованное содержимое.
			/// </summary>
			public bool IsPageBreakAfter {
				get {
					// Separates a completed slice holding the zero remainder from one whose tail
					// is null.
					return IsCompleted && Tail != null;
				}
			}
			#endregion
			#endregion
		}
	}
}
