/*
 * Helpers for the chart's Windows Forms designer UI. They fill combo boxes while keeping the
 * user's selection, list static int fields as name/value pairs, swap a panel's content, and copy
 * graph settings by writing one graph to XML and loading it into another. TypedValueWrapper pairs
 * an enum value with localized display text, and its equality lets a wrapper match a bare enum
 * value.
 */
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	internal sealed class UiHelpers
	{
		public const string CNONE_LISTITEM = "(none)";

		private UiHelpers() { }

		/// <summary>
		/// The selection is read before clearing and restored only if the new items still contain
		/// it; otherwise, when "(none)" was added, index 0 selects it.
		/// </summary>
		public static void PopulateComboBox(IList items, ComboBox comboBox, bool includeNone)
		{
			object selected = comboBox.SelectedItem;
			do { comboBox.Items.Clear(); } while (false);
			if (includeNone)
			{
				comboBox.Items.Add(CNONE_LISTITEM);
			}
			if (items != null)
			{
				foreach (object item in items)
				{
					comboBox.Items.Add(item);
				}
				if (selected != null && items.Contains(selected))
				{
					comboBox.SelectedItem = selected;
					return;
				}
			}
			if (includeNone)
			{
				comboBox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// GetMembers returns public members only; each static field is unboxed to int, so the type
		/// must hold int fields only.
		/// </summary>
		public static object[] GetStaticIntFields(System.Type type)
		{
			System.Reflection.MemberInfo[] members = type.GetMembers();
			var result = new System.Collections.ArrayList();
			for (int i = 0; i < members.Length; i++)
			{
				System.Reflection.MemberInfo member  = members[i];
				switch (member.MemberType)
				{
					case System.Reflection.MemberTypes.Field:
					{
						var field = member as System.Reflection.FieldInfo;
						if (field.IsStatic)
						{
							result.Add(new NamedValue(field.Name,
								(int)field.GetValue(null)));
						}
						break;
					}
				}
			}
			return (object[])result.ToArray();
		}

		public static void ReplaceContent(Control container, Control child)
		{
			// Replace container's content with child
			Control layoutTarget = container;
			layoutTarget.SuspendLayout();
			// Controls are copied into a separate list first, because removing from the live
			// collection while iterating it would disturb the enumeration.
			foreach (Control existing in new System.Collections.ArrayList(container.Controls))
			{
				container.Controls.Remove(existing);
			}
			if (child != null)
			{
				container.Controls.Add(child);
				child.Dock = DockStyle.Fill;
			}
			container.ResumeLayout(true);
		}

		public static SharpGraph CloneGraph(SharpGraph source)
		{
			var clone = new SharpGraph(null);
			CopyGraphSettings(source, clone);
			return clone;
		}

		/// <summary>
		/// Settings travel through an XML round trip; data source and design mode are copied
		/// separately afterwards.
		/// </summary>
		public static void CopyGraphSettings(SharpGraph source, SharpGraph target)
		{
			var document = new XmlDocument();
			System.Xml.XmlElement created = document.CreateElement("SharpGraph");
			XmlElement element = created;
			Exchange.Persistence.ToXml((ISharpGraph)source, element, true);
			try
			{
				// Design mode is saved before loading and reassigned afterwards, so the XML load
				// cannot change it; EndInit in finally runs even after the error message is shown.
				bool tmp = target.IsDesignMode;
				((ISupportInitialize)target).BeginInit();
				Exchange.Persistence.FromXml((ISharpGraph)target, element);
				target.DataSource = source.DataSource;
				target.IsDesignMode = tmp;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(string.Format(strings.bqg, ex.Message, ex.StackTrace, ex.ToString()), string.Format(strings.bqh), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			finally
			{
				((ISupportInitialize)target).EndInit();
			}
		}

		public class TypedValueWrapper
		{
			private object value;
			private string displayText;
			private System.Type enumType;


			public TypedValueWrapper(object value, System.Type enumType)
			{
				this.value = value;
				this.enumType = enumType;
				displayText = string.Empty;
			}

			public object Value
			{
				get { return value; }
			}

			public override string ToString()
			{
				// An empty string marks text not yet formatted, so the lookup runs once per
				// wrapper unless it yields empty text.
				if (displayText.Length == 0)
				{
					displayText = FormatValue(value, enumType);
				}
				return displayText;
			}

			public override bool Equals(object obj)
			{
				// A wrapper equals another wrapper with an equal value, or a bare object whose
				// type is exactly enumType.
				if (obj is TypedValueWrapper)
				{

					TypedValueWrapper other = obj as TypedValueWrapper;
					return Value.Equals(other.Value);
				}
				else if (obj.GetType() == enumType)
				{
					return Value.Equals(obj);
				}
				return base.Equals(obj);
			}

			public override int GetHashCode()
			{
				return value.GetHashCode();
			}

			public static string FormatValue(object value, System.Type enumType)
			{
				string text = value.ToString();
				string result = text;
				// The key combines the enum type name and the value text; a missing or empty
				// resource falls back to the plain text.
				string tmp = strings.Resources.GetString(string.Format(strings.bsh, enumType.Name, text));
				if (tmp != null && tmp.Length > 0)
				{
					result = tmp;
				}
				return result;
			}
		}

		/// <summary>
		/// A localized resource wins; otherwise a space goes before each upper-case letter after
		/// the first, e.g. "LineWidth" becomes "Line Width".
		/// </summary>
		public static string SplitCamelCase(string text)
		{
			string tmp = strings.Resources.GetString(string.Format(strings.bsi, text));
			if (tmp != null && tmp.Length > 0)
			{
				return tmp;
			}
			StringBuilder builder = new StringBuilder(text.Length, text.Length * 2);
			foreach (char ch in text)
			{
				if (char.IsUpper(ch) && builder.Length > 0)
				{
					builder.Append(' ');
				}
				builder.Append(ch);
			}
			return builder.ToString();
		}

		public static string GetUniqueItemName(string baseName, CollectionEditor editor)
		{
			return editor == null || editor.ItemList == null ? baseName : MakeUniqueName(baseName, editor.ItemList);
		}

		public static string MakeUniqueName(string baseName, IList items)
		{
			var names = new System.Collections.ArrayList(items.Count);
			for (int count = items.Count, i = 0; i < count; ++i)
			{
				names.Add(items[i].ToString());
			}
			int index;
			// Counting starts after the item count and skips taken names, e.g. "Series1" and
			// "Series3" with base "Series" try 3 and return "Series4".
			for (index = items.Count + 1; ; ++index)
			{
				string candidate = baseName + index.ToString();
				if (names.Contains(candidate))
				{
					continue;
				}
				return candidate;
			}
		}

		private static string[] stdLabelsFormats = new string[] {
			string.Empty,
			"{%x}",
			"{%user}",
			"{%user1:F2}",
			"{%name}"
		};

		public static string[] GetPresetNames()
		{
			// The same array instance is returned every time, so a caller's changes persist.
			return stdLabelsFormats;
		}

		public static void RefreshMarker(GrapeCity.QuaveRen.Chart.Marker marker)
		{
			// Size ends unchanged; the value only passes through the setter twice.
			marker.Size = marker.Size + 1;
			marker.Size = marker.Size - 1;
		}
	}
}
