using RENVATRA;
using Xunit;

namespace Tests
{
	// Bulletins and propers look their styles up by the formatters' names, the style sheets set
	// them by the presets' names, the style pane by number.
	public class StyleCollectionTests
	{
		[Fact]
		public void StylesAreFoundUnderEveryNameOfTheirKind()
		{
			StyleCollection styles = new StyleCollection();
			int changes = 0;
			styles.StyleChanged += delegate { changes++; };
			Style comment = new Style();
			comment.rightAlignTab = true;
			styles[Style.Name.RIGHTALIGNTAB] = comment;

			Assert.Equal(1, changes);
			Assert.Same(comment, styles[Style.Name.Comment]);
			Assert.Same(comment, styles[Style.Name.Comments]);
			Assert.Same(comment, styles[4]);
			Assert.Equal(Style.Name.RIGHTALIGNTAB, comment.name);

			// A style never set comes with the defaults, and stays.
			Style reading = styles[Style.Name.Reading];
			Assert.Same(reading, styles[Style.Name.Normal]);
			Assert.NotNull(reading.Font);

			StyleCollection copy = styles.Clone();
			copy[Style.Name.Comment].rightAlignTab = false;
			Assert.True(styles[Style.Name.Comment].rightAlignTab);
			System.Collections.Generic.List<Style.Name> names = new System.Collections.Generic.List<Style.Name>();
			foreach (Style style in copy) names.Add(style.name);
			Assert.Equal(new[] { Style.Name.STANDARD, Style.Name.RIGHTALIGNTAB }, names.ToArray());
		}
	}
}
