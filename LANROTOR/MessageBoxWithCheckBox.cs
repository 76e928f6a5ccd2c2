using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// A message box with an icon, OK and Cancel, and a check box under the message (such as
	/// "Don't show me this warning in the future."), whose state CheckBoxChecked gives after the
	/// dialog has closed, whichever button closed it.
	/// </summary>
	public sealed class MessageBoxWithCheckBox : RENVATRA.Dialogs.DialogBase
	{
		private PictureBox pictureIcon;
		private Label labelText;
		private CheckBox checkBox;

		/// <summary>
		/// The lines of checkBoxText make the check box's text.
		/// </summary>
		public MessageBoxWithCheckBox(string text, System.Drawing.Icon icon, params string[] checkBoxText)
		{
			InitializeComponent();

			Bitmap bitmap = icon.ToBitmap();
			pictureIcon.Size = bitmap.Size;
			pictureIcon.Image = bitmap;
			labelText.Text = text;
			labelText.Left = pictureIcon.Right + 16;
			checkBox.Text = string.Join(Environment.NewLine, checkBoxText);
			checkBox.Location = new Point(labelText.Left, Math.Max(labelText.Bottom, pictureIcon.Bottom) + 16);

			// The dialog grows to its message and check box, with the buttons under them.
			int right = Math.Max(Math.Max(labelText.Right, checkBox.Right), btnCancel.Width * 2 + 24) + 12;
			ClientSize = new Size(right, checkBox.Bottom + 16 + btnOK.Height + 12);
			btnCancel.Location = new Point(ClientSize.Width - btnCancel.Width - 12, ClientSize.Height - btnCancel.Height - 12);
			btnOK.Location = new Point(btnCancel.Left - btnOK.Width - 6, btnCancel.Top);
		}

		public bool CheckBoxChecked
		{
			get { return checkBox.Checked; }
		}

		private void InitializeComponent()
		{
			this.pictureIcon = new System.Windows.Forms.PictureBox();
			this.labelText = new System.Windows.Forms.Label();
			this.checkBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureIcon
			// 
			this.pictureIcon.Location = new System.Drawing.Point(11, 11);
			this.pictureIcon.Name = "pictureIcon";
			this.pictureIcon.Size = new System.Drawing.Size(32, 32);
			this.pictureIcon.TabStop = false;
			// 
			// labelText
			// 
			this.labelText.AutoSize = true;
			this.labelText.Location = new System.Drawing.Point(59, 11);
			this.labelText.Name = "labelText";
			// 
			// checkBox
			// 
			this.checkBox.AutoSize = true;
			this.checkBox.Name = "checkBox";
			this.checkBox.TabIndex = 2;
			// 
			// MessageBoxWithCheckBox
			// 
			this.Controls.Add(this.pictureIcon);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.checkBox);
			this.Name = "MessageBoxWithCheckBox";
			((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
