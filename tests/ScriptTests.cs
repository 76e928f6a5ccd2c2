using LANROTOR;
using Xunit;

namespace Tests
{
	// Script writes the tagged lines that propers and packages are stored in.
	public class ScriptTests
	{
		[Fact]
		public void TagsWrittenInGroupsReadBackOneLinePerTag()
		{
			Script script = new Script();
			script.OpenGroup();
			script.BeginTag("Proper");
			// The quote, ampersand and angle brackets become entities, and the CR LF pair is
			// dropped, as the expected tag shows.
			script.AddAttribute("name", Script.PreSaveSpecialCharacters("Gospel \"A & B\"\r\n<x>"));
			// An array attribute is written joined by "|".
			script.AddAttribute("years", new string[] { "A", "B" });
			// A false condition writes no attribute, and AddStatementIf below writes a bare word.
			script.AddAttributeIf("skip", "no", false);
			script.EndTag();
			script.BeginTag("Lesson");
			script.AddStatementIf("default", true);
			script.EndTag();
			script.CloseGroup();

			string[] tags = Script.GetTags(script.ToBytes());

			Assert.Equal(new[] {
				"<GROUP>",
				"<Proper name=\"Gospel &quot;A &amp; B&quot;&lt;x&gt;\" years=\"A|B\">",
				"<Lesson default>",
				"</GROUP>" }, tags);
			Assert.Equal("Gospel \"A & B\"<x>", Script.PreLoadSpecialCharacters("Gospel &quot;A &amp; B&quot;&lt;x&gt;"));
			// Save then load gives the text back even when it already looks like an entity.
			Assert.Equal("&lt;", Script.PreLoadSpecialCharacters(Script.PreSaveSpecialCharacters("&lt;")));
			// Null bytes give no tags rather than an exception.
			Assert.Empty(Script.GetTags((byte[])null));
		}
	}
}
