// Owner: ui-shell
using System;
using System.Globalization;
using System.Windows.Forms;

namespace LANROTOR
{
	/// <summary>
	/// Asks for the time of a service (and, for Advent and Lent times, shows their day).
	/// </summary>
	public class ServiceTimeDialog : RENVATRA.Dialogs.DialogBase
	{
		private System.Windows.Forms.Label labelTime;
		private System.Windows.Forms.DateTimePicker pickerTime;
		private System.Windows.Forms.Label labelDay;

		public ServiceTimeDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// For a time of the weekday services of Advent or Lent, held on the day.
		/// </summary>
		public ServiceTimeDialog(DayOfWeek day, bool showDay)
			: this()
		{
			this.labelDay.Text = "on " + day.ToString() + "s";
			this.labelDay.Visible = showDay;
		}

		private void InitializeComponent()
		{
			this.labelTime = new System.Windows.Forms.Label();
			this.pickerTime = new System.Windows.Forms.DateTimePicker();
			this.labelDay = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelTime
			// 
			this.labelTime.Location = new System.Drawing.Point(12, 16);
			this.labelTime.Name = "labelTime";
			this.labelTime.Size = new System.Drawing.Size(220, 16);
			this.labelTime.TabIndex = 2;
			this.labelTime.Text = "At what time is the service held?";
			// 
			// pickerTime
			// 
			this.pickerTime.CustomFormat = "h:mm tt";
			this.pickerTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.pickerTime.Location = new System.Drawing.Point(12, 40);
			this.pickerTime.Name = "pickerTime";
			this.pickerTime.ShowUpDown = true;
			this.pickerTime.Size = new System.Drawing.Size(100, 20);
			this.pickerTime.TabIndex = 3;
			this.pickerTime.Value = DateTime.Today.AddHours(9);
			// 
			// labelDay
			// 
			this.labelDay.Location = new System.Drawing.Point(120, 43);
			this.labelDay.Name = "labelDay";
			this.labelDay.Size = new System.Drawing.Size(140, 16);
			this.labelDay.TabIndex = 4;
			this.labelDay.Visible = false;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(104, 80);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(185, 80);
			// 
			// ServiceTimeDialog
			// 
			this.ClientSize = new System.Drawing.Size(272, 115);
			this.Controls.Add(this.labelTime);
			this.Controls.Add(this.pickerTime);
			this.Controls.Add(this.labelDay);
			this.Name = "ServiceTimeDialog";
			this.Text = "Service Time";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The time chosen, as the lists of times hold it ("9:00 AM").
		/// </summary>
		public string Value
		{
			get { return this.pickerTime.Value.ToString("h:mm tt", CultureInfo.InvariantCulture); }
		}
	}
}
