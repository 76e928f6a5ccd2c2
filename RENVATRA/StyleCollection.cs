using System;
using System.Collections;
using System.Collections.Generic;

namespace RENVATRA
{
	public delegate void StyleChangedHandler();

	/// <summary>
	/// The styles of a style sheet, one for each kind of text, by name or by its number. A style
	/// that was never set is made with the defaults when it is asked for. Setting a style raises
	/// StyleChanged.
	/// </summary>
	public class StyleCollection : IEnumerable
	{
		private Style[] styles = new Style[(int)Style.Name.FOOTER + 1];

		public event StyleChangedHandler StyleChanged;

		public Style this[Style.Name name]
		{
			get { return this[(int)name]; }
			set { this[(int)name] = value; }
		}

		/// <summary>
		/// The style of the kind with this number (the order of Style.Name); setting it gives the
		/// style that name.
		/// </summary>
		public Style this[int index]
		{
			get
			{
				if (styles[index] == null)
				{
					styles[index] = new Style();
					styles[index].name = (Style.Name)index;
				}
				return styles[index];
			}
			set
			{
				value.name = (Style.Name)index;
				styles[index] = value;
				if (StyleChanged != null)
					StyleChanged();
			}
		}

		/// <summary>
		/// A copy with copies of the styles, so that changing one changes nothing here.
		/// </summary>
		public StyleCollection Clone()
		{
			StyleCollection clone = new StyleCollection();
			for (int i = 0; i < styles.Length; i++)
			{
				if (styles[i] != null)
					clone.styles[i] = styles[i].Clone();
			}
			return clone;
		}

		/// <summary>
		/// The styles set, in the order of their names.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			List<Style> list = new List<Style>();
			foreach (Style style in styles)
			{
				if (style != null) list.Add(style);
			}
			return list.GetEnumerator();
		}
	}
}
