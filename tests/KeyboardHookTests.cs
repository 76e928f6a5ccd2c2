using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RENVATRA;
using Xunit;

namespace Tests
{
	// Label editing in the trees, the Y/N keys of the update choosers and the blocking of
	// PrintScreen over copyrighted text rest on KeyboardHook.
	[Collection("Windows")]
	public class KeyboardHookTests
	{
		// Puts a key into the program's message loop, as the X server's key press does.
		static void PostKeyDown(Control control, Keys key)
		{
			Assembly forms = typeof(Control).Assembly;
			Type msg = forms.GetType("System.Windows.Forms.Msg");
			forms.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public,
				null, new Type[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
				.Invoke(null, new object[] { control.Handle, Enum.ToObject(msg, 0x100), (IntPtr)(int)key, (IntPtr)1 });
			Application.DoEvents();
		}

		[Fact]
		public void KeysOfTheProgramsWindowsReachTheHookWhichCanKeepThemBack()
		{
			using (Form form = new Form())
			using (TextBox box = new TextBox())
			using (KeyboardHook hook = new KeyboardHook())
			{
				form.Controls.Add(box);
				form.Show();
				box.Focus();
				List<Keys> down = new List<Keys>();
				hook.KeyDown += delegate(KeyboardHookEventArgs e)
				{
					down.Add(e.Key);
					e.AllowKey = e.Key != Keys.B;
				};
				hook.Install();
				PostKeyDown(box, Keys.A);
				PostKeyDown(box, Keys.B);
				hook.Uninstall();
				PostKeyDown(box, Keys.C);

				Assert.Equal(new[] { Keys.A, Keys.B }, down.ToArray());
				Assert.Equal("ac", box.Text);
			}
		}
	}
}
