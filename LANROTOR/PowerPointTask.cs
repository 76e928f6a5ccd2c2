// Owner: presentation
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;
using LANROTOR.Tasks;
using RENVATRA;

namespace LANROTOR
{
	/// <summary>
	/// Export ▸ Create a PowerPoint presentation: shows the open service's slides (each element
	/// with its slide template) and exports them to a presentation in PowerPoint.
	/// </summary>
	public sealed class PowerPointTask : PlanServiceTaskBase
	{
		private Label labelTitle;
		private ListBox listParts;
		private SlideBrowser slideBrowser;
		private Button btnPrevious;
		private Button btnNext;
		private Label labelSlide;
		private Label labelSizeCaption;
		private Label labelSize;
		private Label labelTemplateCaption;
		private Label labelTemplate;
		private LinkLabel linkChangeTemplate;
		private CheckBox checkHideSlide;
		private Button btnCreate;
		private Service service;

		public PowerPointTask(TheApp theApp)
			: base(theApp)
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelTitle = new Label();
			this.listParts = new ListBox();
			this.slideBrowser = new SlideBrowser();
			this.btnPrevious = new Button();
			this.btnNext = new Button();
			this.labelSlide = new Label();
			this.labelSizeCaption = new Label();
			this.labelSize = new Label();
			this.labelTemplateCaption = new Label();
			this.labelTemplate = new Label();
			this.linkChangeTemplate = new LinkLabel();
			this.checkHideSlide = new CheckBox();
			this.btnCreate = new Button();
			this.panelSide.SuspendLayout();
			this.panelFill.SuspendLayout();
			this.SuspendLayout();
			Font bold = new Font("Verdana", 7.5F, FontStyle.Bold);
			Font regular = new Font("Verdana", 7.5F);
			// 
			// panelSide
			// 
			this.labelSizeCaption.Font = bold;
			this.labelSizeCaption.Location = new Point(16, 72);
			this.labelSizeCaption.Size = new Size(200, 16);
			this.labelSizeCaption.Text = "Slide size:";
			this.labelSize.Font = regular;
			this.labelSize.Location = new Point(16, 88);
			this.labelSize.Size = new Size(200, 16);
			this.labelTemplateCaption.Font = bold;
			this.labelTemplateCaption.Location = new Point(16, 112);
			this.labelTemplateCaption.Size = new Size(200, 16);
			this.labelTemplateCaption.Text = "Slide template:";
			this.labelTemplate.Font = regular;
			this.labelTemplate.Location = new Point(16, 128);
			this.labelTemplate.Size = new Size(130, 16);
			this.linkChangeTemplate.Font = regular;
			this.linkChangeTemplate.Location = new Point(150, 128);
			this.linkChangeTemplate.Size = new Size(70, 16);
			this.linkChangeTemplate.Text = "(change)";
			this.linkChangeTemplate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkChangeTemplate_LinkClicked);
			this.checkHideSlide.Font = regular;
			this.checkHideSlide.Location = new Point(16, 156);
			this.checkHideSlide.Size = new Size(200, 32);
			this.checkHideSlide.Text = "Leave the part chosen out of the presentation";
			this.checkHideSlide.Click += new EventHandler(this.checkHideSlide_Click);
			this.btnCreate.Location = new Point(16, 200);
			this.btnCreate.Size = new Size(200, 40);
			this.btnCreate.Text = "Create the presentation in PowerPoint";
			this.btnCreate.Click += new EventHandler(this.btnCreate_Click);
			this.panelSide.Controls.AddRange(new Control[] { this.labelSizeCaption, this.labelSize, this.labelTemplateCaption, this.labelTemplate, this.linkChangeTemplate, this.checkHideSlide, this.btnCreate });
			// 
			// panelFill
			// 
			this.labelTitle.Font = new Font("Verdana", 13F, FontStyle.Bold);
			this.labelTitle.Location = new Point(34, 24);
			this.labelTitle.Size = new Size(480, 24);
			this.labelTitle.Text = "The slides of the service";
			this.listParts.Location = new Point(34, 64);
			this.listParts.Size = new Size(220, 380);
			this.listParts.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom;
			this.listParts.SelectedIndexChanged += new EventHandler(this.listParts_SelectedIndexChanged);
			this.slideBrowser.Location = new Point(270, 64);
			this.slideBrowser.Size = new Size(480, 360);
			this.slideBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
			this.slideBrowser.SlideIndexChanged += new EventHandler(this.slideBrowser_SlideIndexChanged);
			this.btnPrevious.Location = new Point(270, 430);
			this.btnPrevious.Size = new Size(80, 23);
			this.btnPrevious.Text = "< Previous";
			this.btnPrevious.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
			this.labelSlide.Location = new Point(356, 434);
			this.labelSlide.Size = new Size(120, 16);
			this.labelSlide.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			this.btnNext.Location = new Point(480, 430);
			this.btnNext.Size = new Size(80, 23);
			this.btnNext.Text = "Next >";
			this.btnNext.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			this.btnNext.Click += new EventHandler(this.btnNext_Click);
			this.panelFill.Controls.AddRange(new Control[] { this.labelTitle, this.listParts, this.slideBrowser, this.btnPrevious, this.labelSlide, this.btnNext });
			// 
			// PowerPointTask
			// 
			this.Name = "PowerPointTask";
			this.panelSide.ResumeLayout(false);
			this.panelFill.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public override TaskIcon GetTaskIcon()
		{
			TaskIcon taskIcon = new TaskIcon(this);
			taskIcon.width = 56;
			taskIcon.viewerOffset = -6;
			taskIcon.disabledImage = null;
			taskIcon.mouseOutImage = RENVATRA.Utilities.FromResource(this.assembly, "LANROTOR.Artwork.[task_out] powerpoint.tiff");
			taskIcon.mouseOverImage = RENVATRA.Utilities.FromResource(this.assembly, "LANROTOR.Artwork.[task_over] powerpoint.tiff");
			taskIcon.isMouseOver = false;
			taskIcon.tooltip = "Prepare the slides of the service";
			return taskIcon;
		}

		/// <summary>
		/// Shows the open service: the slide size of its location, its master template and its
		/// parts.
		/// </summary>
		protected override bool Init()
		{
			this.service = this.OpenService;
			this.listParts.Items.Clear();
			// The browser is emptied before the null check, so with no open service it shows
			// nothing rather than the previous service's slides.
			this.slideBrowser.Slides = null;
			if (this.service == null)
				return true;
			Location location = this.service.Location;
			if (location != null)
			{
				// Slide.Width and Slide.Height are shared by every slide; without a location they
				// keep whatever size they last had.
				Slide.Width = location.slideWidth;
				Slide.Height = location.slideHeight;
			}
			// Slide sizes are in points, 72 to the inch: 720 by 540 shows as 10" x 7.5".
			this.labelSize.Text = String.Format("{0}\" x {1}\"", Slide.Width / 72f, Slide.Height / 72f);
			this.labelTemplate.Text = this.service.MasterSlideTemplate.ToString();
			foreach (ServiceElement element in GetParts(this.service))
				this.listParts.Items.Add(new Part(element));
			// Selecting the first part raises SelectedIndexChanged, which lays out and shows its
			// slides.
			if (this.listParts.Items.Count > 0)
				this.listParts.SelectedIndex = 0;
			return true;
		}

		/// <summary>
		/// The service's settings live in the service, which is saved with it.
		/// </summary>
		public override bool Save(bool validate)
		{
			if (this.OpenService != null)
				this.OpenService.Save();
			return true;
		}

		/// <summary>
		/// A part of the service in the list: its element, shown by its name.
		/// </summary>
		private sealed class Part
		{
			public readonly ServiceElement element;

			public Part(ServiceElement element)
			{
				this.element = element;
			}

			public override string ToString()
			{
				return this.element.Name;
			}
		}

		/// <summary>
		/// The service's elements in their order, each followed by its own elements.
		/// </summary>
		public static List<ServiceElement> GetParts(Service service)
		{
			List<ServiceElement> parts = new List<ServiceElement>();
			// Depth first, each element before its own: A holding A1 and A2, then B, gives A, A1,
			// A2, B.
			AddParts(service.elements, parts);
			return parts;
		}

		private static void AddParts(ServiceElementCollection elements, List<ServiceElement> parts)
		{
			foreach (ServiceElement element in elements)
			{
				parts.Add(element);
				AddParts(element.Elements, parts);
			}
		}

		/// <summary>
		/// The slide styles of the element (made once, and kept on the element).
		/// </summary>
		private static ServiceElementSlideStyles GetStyles(ServiceElement element)
		{
			ServiceElementSlideStyles styles = element.Tag as ServiceElementSlideStyles;
			return styles != null ? styles : new ServiceElementSlideStyles(element);
		}

		/// <summary>
		/// Makes a presentation in PowerPoint of the parts' slides, laid out anew, in order (the
		/// parts to be left out left out), and gives PowerPoint with the presentation open in it.
		/// </summary>
		public static PowerPointApp Export(IList<ServiceElement> parts, ProgressedMethodArgs e)
		{
			PowerPointApp app = new PowerPointApp();
			ppPresentation presentation = app.Presentations.Add();
			// The page size is set before any slide is added, so the exported slides take the size
			// shown in the side panel.
			presentation.PageSetup.SlideWidth = Slide.Width;
			presentation.PageSetup.SlideHeight = Slide.Height;
			// Progress counts parts, not slides; a part left out still advances the bar by one.
			e.Maximum = parts.Count;
			e.Value = 0;
			foreach (ServiceElement element in parts)
			{
				// A cancel stops before the next part; the slides already added stay, and the app
				// is still returned.
				if (e.UserCancelled)
					break;
				ServiceElementSlideStyles styles = GetStyles(element);
				e.Label = "Adding \"" + element.Name + "\"...";
				if (!styles.HideSlide)
				{
					// Slides are laid out again here so the export follows the current template
					// even if the part was never shown.
					styles.RefreshSlides();
					styles.Slides.Export(e, presentation.Slides);
				}
				e.Value++;
			}
			return app;
		}

		private void progress_DoExport(object sender, ProgressedMethodArgs e)
		{
			// e.Argument is the parts list handed to ShowDialog.
			e.Result = Export((IList<ServiceElement>)e.Argument, e);
		}

		private void btnCreate_Click(object sender, EventArgs e)
		{
			if (this.service == null)
				return;
			// The export lays the slides out anew (off this thread): the browser lets go of the
			// ones it shows, and shows the new ones after.
			this.slideBrowser.Slides = null;
			try
			{
				using (ProgressDialog progress = new ProgressDialog(true))
				{
					progress.Text = "Lutheran Service Builder";
					progress.Label = "Creating the presentation...";
					progress.DoWork += new ProgressedMethod(this.progress_DoExport);
					// The parts are listed at the moment of the click and passed in as the
					// worker's argument.
					progress.ShowDialog(GetParts(this.service));
					PowerPointApp app = progress.Result as PowerPointApp;
					// Only a result that is a PowerPointApp is shown; anything else leaves
					// PowerPoint hidden.
					if (app != null)
					{
						app.Visible = true;
						app.Activate();
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("PowerPointTask.Create: " + ex.Message);
				MessageBox.Show("PowerPoint could not make the presentation:\r\n" + ex.Message,
					"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Runs after a failure too, so the browser, emptied above, shows the chosen part
			// again.
			this.ShowPart();
		}

		private void listParts_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.ShowPart();
		}

		/// <summary>
		/// Lays out the chosen part's slides and shows the first of them.
		/// </summary>
		private void ShowPart()
		{
			Part part = this.listParts.SelectedItem as Part;
			if (part == null)
				return;
			ServiceElementSlideStyles styles = GetStyles(part.element);
			styles.RefreshSlides();
			this.slideBrowser.Slides = styles.Slides;
			this.checkHideSlide.Checked = styles.HideSlide;
			// Called directly so the label and buttons match the new slides even if the browser
			// raises no event for them.
			this.slideBrowser_SlideIndexChanged(this, EventArgs.Empty);
		}

		private void slideBrowser_SlideIndexChanged(object sender, EventArgs e)
		{
			int count = this.slideBrowser.Count;
			this.labelSlide.Text = count == 0 ? "No slides" : String.Format("Slide {0} of {1}", this.slideBrowser.SlideIndex + 1, count);
			this.btnPrevious.Enabled = this.slideBrowser.SlideIndex > 0;
			// Slide 3 of 3 (index 2) disables Next; with no slides, "No slides" shows and Next
			// stays disabled at index 0.
			this.btnNext.Enabled = this.slideBrowser.SlideIndex < count - 1;
		}

		private void btnPrevious_Click(object sender, EventArgs e)
		{
			// Relies on the buttons being disabled at either end; the label and buttons update
			// through SlideIndexChanged.
			this.slideBrowser.SlideIndex--;
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			this.slideBrowser.SlideIndex++;
		}

		private void checkHideSlide_Click(object sender, EventArgs e)
		{
			// Handled on Click rather than CheckedChanged, so ShowPart setting Checked from the
			// styles never writes back to them.
			Part part = this.listParts.SelectedItem as Part;
			if (part != null)
				GetStyles(part.element).HideSlide = this.checkHideSlide.Checked;
		}

		private void linkChangeTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.service == null)
				return;
			using (PowerPointStyleDialog dialog = new PowerPointStyleDialog(this.dataSource.SlideTemplates))
			{
				dialog.SlideTemplate = this.service.MasterSlideTemplate;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					this.service.MasterSlideTemplate = dialog.SlideTemplate;
					this.labelTemplate.Text = dialog.SlideTemplate.ToString();
					// The chosen part is laid out again so its slides follow the new master
					// template.
					this.ShowPart();
				}
			}
		}
	}
}
