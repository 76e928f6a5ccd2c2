using System.Drawing;
using System.Reflection;
using System.Resources;
using RENVATRA.Dialogs;
using Xunit;

namespace Tests
{
	// At start-up TheApp applies Skin.SkinWithMenu, takes its icon from its form resources, and the
	// task bar loads its images by name.
	public class ResourcesTests
	{
		[Fact]
		public void StartUpResourcesLoad()
		{
			Skin skin = Skin.SkinWithMenu;
			foreach (Bitmap piece in new Bitmap[] { skin.BorderTop, skin.BorderTopLeft, skin.BorderTopRight, skin.BorderLeft,
				skin.BorderRight, skin.BorderBottom, skin.BorderBottomLeft, skin.BorderBottomRight, skin.Menu, skin.TitleDecal })
				Assert.NotNull(piece);
			Assert.Equal(skin.BorderSize.Top + skin.TitleBarSize, skin.BorderTop.Height);
			Assert.Equal(skin.ButtonSize, skin.RestoreButton.ImageHover.Size);
			Assert.NotNull(Skin.SkinWithoutMenu.BorderTop);

			Assembly lanrotor = typeof(Skin).Assembly;
			Assert.IsType<Icon>(new ResourceManager("LANROTOR.TheApp", lanrotor).GetObject("$this.Icon"));
			Assert.NotNull(RENVATRA.Utilities.FromResource(lanrotor, "LANROTOR.Artwork.[task_out] home.tiff"));
		}
	}
}
