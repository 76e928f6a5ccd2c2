namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// One attribute of an HTML tag. A null Value is an attribute written without one.
	/// </summary>
	public class HtmlAttribute
	{
		private string name;
		private string value;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
	}

	/// <summary>
	/// One declaration of a STYLE attribute. A null Value is a declaration written without one.
	/// </summary>
	public class CssAttribute
	{
		private string name;
		private string value;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
	}
}
