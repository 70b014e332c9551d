using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts {
	/// <summary>
	/// Коллекция методов расширения
	/// </summary>
	internal static class ResultExtensions {
		/// <summary>
		/// Возвращает true, если слайс не пуст.
		/// </summary>
		public static bool IsNotEmpty<T>(this LayoutResult2<T> lr) {
			// A page break is not failed, so failure and page break must both be excluded; a
			// completed or split slice with content counts as not empty.
			return !lr.IsFailed && !lr.IsPageBreak;
		}
	}

	internal static partial class ResultFactory {
		/// <summary>
		/// Создает последний слайс.
		/// </summary>
		public static LayoutResult2<T> Complete<T>(int size, T slice) {
			return new ResultNode<T>(size, slice, null);
		}

		/// <summary>
		/// Создает промежуточный слайс.
		/// </summary>
		public static LayoutResult2<T> Split<T>(int size, T slice, PageRemainder<T> reminder) {
			if (reminder == null) throw new ArgumentNullException("reminder");
			return new ResultNode<T>(size, slice, reminder);
		}

		/// <summary>
		/// Создает слайс, которого не удалось распределить по областям.
		/// </summary>
		public static LayoutResult2<T> Fail<T>() {
			// Returns one shared instance per T with zero size, default body and null tail;
			// IsFailed is decided by those values, not by identity.
			return ResultNode<T>.FailInstance;
		}

		/// <summary>
		/// Если остатка нет, создает последний слайс,
		/// Иначе - промежуточный слайс.
		/// </summary>
		public static LayoutResult2<T> SplitOrComplete<T>(int size, T slice, PageRemainder<T> reminder) {
			// A null remainder means nothing is left, so the slice is final; Split itself rejects
			// null.
			if (reminder == null) return Complete(size, slice);
			return Split(size, slice, reminder);
		}

		/// <summary>
		/// Создает слайс, используемый в качестве разделителя страниц в случае, если на текущей странице нет места для элемента.
		/// </summary>
		public static LayoutResult2<T> PageBreak<T>(PageRemainder<T> tail) {
			// Zero size and default body with a non-null tail make IsPageBreak true: nothing is
			// placed here and the whole tail moves on.
			return Split(0, default(T), tail);
		}

		/// <summary>
		/// Создает слайс, используемый в качестве разделителя страниц в случае, если на текущей странице освобожден нужный размер, но элемент еще не закончен.
		/// </summary>
		public static LayoutResult2<T> PageBreakAfter<T>(int size, T head) {
			// The tail is the combinator's zero remainder, so IsZero treats it as no remainder and
			// the slice reads as completed; IsPageBreakAfter then holds because the tail is not
			// null.
			return Split(size, head, LayoutCombinators.Zero<T>());
		}
	}
}
