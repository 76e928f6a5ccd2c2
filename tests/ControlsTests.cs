using System.Windows.Forms;
using LANROTOR;
using Xunit;

namespace Tests
{
	[Collection("Windows")]
	public class ControlsTests
	{
		// Bulletin sizes, margins and style spacing are typed into up-downs that show their units.
		[Fact]
		public void UpDownShowsItsUnitsAndReadsValuesTypedWithOrWithoutThem()
		{
			using (Form form = new Form())
			{
				CustomUpDown box = new CustomUpDown { DecimalPlaces = 2, Maximum = 22, ShowInches = true, Units = "\"" };
				form.Controls.Add(box);
				form.Show();
				box.Value = 1.5m;
				Assert.Equal("1.50\"", box.Text);
				box.Text = "2.25\"";
				Assert.Equal(2.25m, box.Value);
				box.Text = "3";
				Assert.Equal(3m, box.Value);
				Assert.Equal("3.00\"", box.Text);
			}
		}

		// The structure task's mouse-over hint takes the height of its new text.
		[Fact]
		public void AHintGrowsToANewLongerText()
		{
			using (Form form = new Form())
			{
				HintPanel panel = new HintPanel();
				form.Controls.Add(panel);
				form.Show();
				panel.SetMouseOverHint("Hymn", "short");
				int height = panel.mouseOverHint.Height;
				panel.SetMouseOverHint("Hymn", new string('-', 40).Replace("-", "a longer hint "));
				Assert.True(panel.mouseOverHint.Height > height);
			}
		}

		// MenuComboBox2 (the liturgy choice of the service times) opens its menu in place of the
		// list: a DropDown handler that sets IsHandled keeps the list closed; otherwise it opens.
		[Fact]
		public void ComboListStaysClosedWhenTheDropDownIsHandled()
		{
			using (Form form = new Form())
			{
				CustomComboBox box = new CustomComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
				box.Items.Add("one");
				bool handle = true;
				box.DropDown += delegate(object sender, CustomComboDropDownEventArgs e) { e.IsHandled = handle; };
				form.Controls.Add(box);
				form.Show();
				box.DroppedDown = true;
				Application.DoEvents();
				Assert.False(box.DroppedDown);
				handle = false;
				box.DroppedDown = true;
				Application.DoEvents();
				Assert.True(box.DroppedDown);
				box.DroppedDown = false;
			}
		}
	}
}
