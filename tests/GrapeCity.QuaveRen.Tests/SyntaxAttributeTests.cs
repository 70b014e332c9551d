using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The code editor's syntax layer (026 VelneNo): the attributes a parser anchors in the text
	/// follow the edits, an attribute in a deleted block goes, and a scope end at the caret moves
	/// with the typed text while a plain attribute there keeps its place.
	/// </summary>
	public class SyntaxAttributeTests
	{
		private static readonly Assembly Engine = typeof(PageReport).Assembly;

		private static object Attr(string name, int x, int y) => Activator.CreateInstance(
			Engine.GetType("VelneNo.Syntax.SyntaxAttribute", true), new Point(x, y), name, (object)name);

		private static object Call(object target, string method, params object[] args) =>
			target.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(target, args);

		private static string Positions(IList list) => string.Join(" ", list.Cast<object>().Select(a =>
		{
			var p = (Point)a.GetType().GetProperty("Position").GetValue(a);
			return a + "@" + p.X + "," + p.Y;
		}));

		[Fact]
		public void AttributesFollowInsertionsAndDeletions()
		{
			var list = (IList)Activator.CreateInstance(Engine.GetType("VelneNo.Syntax.SyntaxAttributes", true));
			var scopeEnd = (string)Engine.GetType("VelneNo.Syntax.SyntaxConsts", true).GetField("DefinitionScopeEnd").GetValue(null);
			list.Add(Attr("Sum", 4, 0));
			list.Add(Attr(scopeEnd, 4, 1));
			list.Add(Attr("Fields", 4, 1));
			list.Add(Attr("Value", 12, 1));
			list.Add(Attr("Amount", 2, 3));

			// "x\n  " typed at (4,1): the new line ends at column 2, so what followed the caret on
			// line 1 moves to line 2 (column - 4 + 2), and later lines move down by one.
			Assert.True((bool)Call(list, "PositionChanged", 4, 1, -2, 1));
			Assert.Equal($"Sum@4,0 {scopeEnd}@2,2 Fields@4,1 Value@10,2 Amount@2,4", Positions(list));

			// Deleting from (0,2) to (5,4) drops the attributes in it and joins what follows.
			Assert.True((bool)Call(list, "BlockDeleting", Rectangle.FromLTRB(0, 2, 5, 4)));
			Assert.Equal("Sum@4,0 Fields@4,1", Positions(list));

			// An edit after the last attribute moves nothing.
			Assert.False((bool)Call(list, "PositionChanged", 0, 3, 0, -1));
		}
	}
}
