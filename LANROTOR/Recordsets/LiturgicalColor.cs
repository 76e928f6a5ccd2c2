/*
 * Pairs a liturgical colour name with a display colour, and offers a fixed set of named colours
 * plus conversion to and from a text form. ToString and Parse are inverses. Named colours
 * round-trip by name, and a custom colour named "Other" is written as "Other: " followed by the
 * six hex digits from ToHex.
 */
using System;

namespace LANROTOR.Recordsets
{
	public sealed class LiturgicalColor
	{
		public string name;
		public System.Drawing.Color color;
		public LiturgicalColor(string name, System.Drawing.Color color)
		{
			this.name = name;
			this.color = color;
		}
		public override string ToString()
		{
			if (this.name == "Other")
			{
				return "Other: " + this.ToHex();
			}
			else
			{
				return this.name;
			}
		}
		/// <summary>
		/// Writes each channel as two lowercase hex digits, padding single digits with a zero. Gold
		/// (0xd9, 0xca, 0x78) gives "d9ca78", and a channel of 0x0a gives "0a". Alpha is not
		/// written, and Color.Empty, the None colour, gives an empty string.
		/// </summary>
		public string ToHex()
		{
			if (this.color == System.Drawing.Color.Empty)
			{
				return "";
			}
			System.Text.StringBuilder hexColor = new System.Text.StringBuilder(6);
			string snippit = Convert.ToString(this.color.R, 16);
			if (snippit.Length == 1)
			{
				snippit = "0" + snippit;
			}
			hexColor.Append(snippit);
			snippit = Convert.ToString(this.color.G, 16);
			if (snippit.Length == 1)
			{
				snippit = "0" + snippit;
			}
			hexColor.Append(snippit);
			snippit = Convert.ToString(this.color.B, 16);
			if (snippit.Length == 1)
			{
				snippit = "0" + snippit;
			}
			hexColor.Append(snippit);
			return hexColor.ToString();
		}
		public override bool Equals(object obj)
		{
			// Two instances are equal only when both name and colour match. Anything that is not a
			// LiturgicalColor goes to the object comparison, which returns false for it.
			if (obj is LiturgicalColor)
			{
				LiturgicalColor other = (LiturgicalColor)obj;
				return (this.name == other.name && this.color == other.color);
			}
			else
			{
				return base.Equals(obj);
			}
		}
		/// <summary>
		/// Equals compares name and colour, and the hash is built from the same fields, so equal
		/// instances hash alike in dictionaries.
		/// </summary>
		public override int GetHashCode()
		{
			return (this.name == null ? 0 : this.name.GetHashCode()) ^ this.color.GetHashCode();
		}
		/// <summary>
		/// Each property builds a new instance on every call, so compare results with Equals rather
		/// than ==.
		/// </summary>
		public static LiturgicalColor None { get { return new LiturgicalColor("None", System.Drawing.Color.Empty); } }
		public static LiturgicalColor Black { get { return new LiturgicalColor("Black", System.Drawing.Color.FromArgb(0x00, 0x00, 0x00)); } }
		public static LiturgicalColor Blue { get { return new LiturgicalColor("Blue", System.Drawing.Color.FromArgb(0x00, 0x00, 0xa0)); } }
		public static LiturgicalColor Gold { get { return new LiturgicalColor("Gold", System.Drawing.Color.FromArgb(0xd9, 0xca, 0x78)); } }
		public static LiturgicalColor Green { get { return new LiturgicalColor("Green", System.Drawing.Color.FromArgb(0x00, 0xdf, 0x00)); } }
		public static LiturgicalColor Purple { get { return new LiturgicalColor("Purple", System.Drawing.Color.FromArgb(0x78, 0x00, 0xa6)); } }
		public static LiturgicalColor Red { get { return new LiturgicalColor("Red", System.Drawing.Color.FromArgb(0xa0, 0x00, 0x00)); } }
		public static LiturgicalColor Scarlet { get { return new LiturgicalColor("Scarlet", System.Drawing.Color.FromArgb(0xff, 0x00, 0x00)); } }
		public static LiturgicalColor White { get { return new LiturgicalColor("White", System.Drawing.Color.FromArgb(0xff, 0xff, 0xff)); } }
		/// <summary>
		/// Returns the nine named colours in a fixed order starting with None, and an "Other"
		/// colour is never included.
		/// </summary>
		public static LiturgicalColor[] GetColors()
		{
			LiturgicalColor[] colors = new LiturgicalColor[9];
			colors[0] = LiturgicalColor.None;
			colors[1] = LiturgicalColor.Black;
			colors[2] = LiturgicalColor.Blue;
			colors[3] = LiturgicalColor.Gold;
			colors[4] = LiturgicalColor.Green;
			colors[5] = LiturgicalColor.Purple;
			colors[6] = LiturgicalColor.Red;
			colors[7] = LiturgicalColor.Scarlet;
			colors[8] = LiturgicalColor.White;
			return colors;
		}
		/// <summary>
		/// Matching is exact and case-sensitive after trimming, and "None" or any unknown name
		/// returns None.
		/// </summary>
		public static LiturgicalColor Parse(string name)
		{
			name = name.Trim();
			switch (name)
			{
				case ("Black"):
					return LANROTOR.Recordsets.LiturgicalColor.Black;
				case ("Blue"):
					return LANROTOR.Recordsets.LiturgicalColor.Blue;
				case "Gold":
					return LANROTOR.Recordsets.LiturgicalColor.Gold;
				case "Green":
					return LANROTOR.Recordsets.LiturgicalColor.Green;
				case "Purple":
					return LANROTOR.Recordsets.LiturgicalColor.Purple;
				case "Red":
					return LANROTOR.Recordsets.LiturgicalColor.Red;
				case "Scarlet":
					return LANROTOR.Recordsets.LiturgicalColor.Scarlet;
				case "White":
					return LANROTOR.Recordsets.LiturgicalColor.White;
			}
			// Takes the last six characters as RRGGBB, so "Other: 00a0ff" gives red 0, green 160,
			// blue 255 at full alpha. A string shorter than six characters, or with non-hex digits
			// in that place, makes Substring or int.Parse throw.
			if (name.StartsWith("Other"))
			{
				// "Other: 000000"
				string hexColor = name.Substring(name.Length - 6, 6);
				int red = int.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
				int green = int.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
				int blue = int.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
				return new LiturgicalColor("Other", System.Drawing.Color.FromArgb(red, green, blue));
			}
			return LANROTOR.Recordsets.LiturgicalColor.None;
		}
	}
}
