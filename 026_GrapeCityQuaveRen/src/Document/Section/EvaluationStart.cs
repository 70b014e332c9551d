using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Identifies the start of expression processing
	/// </summary>
	public class EvaluationStart : CanvasItem
	{
		#region Constructors/Finalizers

		/// <summary>
		/// Creates a new instance of the <see cref="EvaluationStart">EvaluationStart</see> class
		/// </summary>
		internal EvaluationStart() : base(CanvasType.EvaluationStart)
		{
		}

		#endregion

		#region Public/private methods

		/// <summary>
		/// Clone the <see cref="EvaluationStart">EvaluationStart</see> into a new instance
		/// </summary>
		/// <returns>A new <see cref="EvaluationStart">EvaluationStart</see> instance in the exact same state as the original</returns>
		public override CanvasItem Clone()
		{
			return new EvaluationStart();
		}

		/// <summary>
		/// Returns a string representation for this <see cref="EvaluationStart">EvaluationStart</see> instance
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// there is nothing to output here		
			return "";
		}

		internal static EvaluationStart CreateRead(BinaryReader reader, short fileVersion)
		{
			return new EvaluationStart();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}

		#endregion
	}

	/// <summary>
	/// Identifies the end of expression processing
	/// </summary>
	public class EvaluationEnd : CanvasItem
	{
		#region Constructors/Finalizers

		/// <summary>
		/// Creates a new instance of the <see cref="EvaluationEnd">EvaluationEnd</see> class
		/// </summary>
		internal EvaluationEnd() : base(CanvasType.EvaluationEnd)
		{
		}

		#endregion

		#region Public/private methods

		/// <summary>
		/// Clone the <see cref="EvaluationEnd">EvaluationEnd</see> into a new instance
		/// </summary>
		/// <returns>A new <see cref="EvaluationEnd">EvaluationEnd</see> instance in the exact same state as the original</returns>
		public override CanvasItem Clone()
		{
			return new EvaluationEnd();
		}

		/// <summary>
		/// Returns a string representation for this <see cref="EvaluationEnd">EvaluationEnd</see> instance
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// there is nothing to output here		
			return "";
		}

		internal static EvaluationEnd CreateRead(BinaryReader reader, short fileVersion)
		{
			return new EvaluationEnd();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
		}

		#endregion
	}
}
