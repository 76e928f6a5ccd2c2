/*
 * Declares fourteen internal static lookup tables. Each maps a string name to an integer value,
 * one table for each kind of named constant, such as virtual keys, button messages, font weights
 * and error codes. The class has no initializers, so every table is null until something assigns
 * it.
 */
using System.Drawing.Design;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;

namespace RENVATRA
{
	internal class constants
	{
		/// <summary>
		/// Lookups on these tables throw KeyNotFoundException for an unknown name.
		/// </summary>
		internal static Dictionary<string, int> virtualKeys;
		internal static Dictionary<string, int> buttonMessages;
		internal static Dictionary<string, int> buttonStyles;
		internal static Dictionary<string, int> fontWeights;
		internal static Dictionary<string, int> internetFlags;
		internal static Dictionary<string, int> charsetClipFlags;
		internal static Dictionary<string, int> openFileFlags;
		internal static Dictionary<string, int> errorCodes;
		internal static Dictionary<string, int> fontFamilies;
		internal static Dictionary<string, int> windowLongIndexes;
		internal static Dictionary<string, int> outputPrecisions;
		internal static Dictionary<string, int> pitchFlags;
		internal static Dictionary<string, int> peekMessageFlags;
		internal static Dictionary<string, int> qualityFlags;
	}
}
