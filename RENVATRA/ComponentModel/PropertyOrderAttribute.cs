using System;

namespace RENVATRA.ComponentModel
{
	/// <summary>
	/// The place of a property among its object's properties where they are listed (as in a
	/// property grid): lower orders come first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class PropertyOrderAttribute : Attribute
	{
		private int order;

		public PropertyOrderAttribute(int order)
		{
			this.order = order;
		}

		public int Order
		{
			get { return order; }
		}
	}
}
