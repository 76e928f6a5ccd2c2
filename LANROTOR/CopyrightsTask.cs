using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANROTOR.Recordsets;
using LANROTOR.UsageServices;
using LANROTOR.Tasks;
using RENVATRA;
using RENVATRA.Dialogs;

namespace LANROTOR
{
	public sealed class CopyrightsTask : PlanServiceTaskBase
	{
		/// <summary>
		/// Last element selected in the outline. PermissionChanged reads it to know which package
		/// to write into, and null means the details panel is hidden.
		/// </summary>
		private ServiceElement selectedElement;
        private readonly Font headingFont;
        private readonly Font rubricFont;
        private readonly Font boldFont;
        /// <summary>
        /// Set true when an element's content changes and cleared by Init after the outline is
        /// rebound.
        /// </summary>
        private bool serviceChanged = true;
        /// <summary>
        /// Cached result of the last UpdateValidity run, returned by IsValid.
        /// </summary>
        private bool isValid;

        private Panel panelDetails;
        private Label labelPhone;
        private Label label2;
        private Label label4;
        private Label labelFreeService;
        private Panel panelServiceOutline;
        private ServiceOutline serviceOutline;
        private Label labelInstructions;
        private Label labelCaption;
        private Panel panelCHPVs;
        private Label labelElementName;
        private Label labelWarning;
        private System.ComponentModel.Container components = null;

		public CopyrightsTask(TheApp theApp)
            : base(theApp)
		{
			InitializeComponent();

            // Drawing stays off until Init has bound the elements. Save turns it off again.
            serviceOutline.DisableDrawing = true;
            // Lets a change to the unlock keys re-run Init while this page is visible.
            preferences.PreferenceChanged += preferences_PreferenceChanged;

            // These fonts belong to this control. DrawNode uses them and Dispose releases them.
            headingFont = new Font("Verdana", 9.5f, FontStyle.Bold);
            rubricFont = new Font("Book Antiqua", 9f, FontStyle.Italic);
            boldFont = new Font(this.Font, FontStyle.Bold);
		}

        private void InitializeComponent()
        {
            this.panelDetails = new Panel();
            this.panelCHPVs = new Panel();
            this.labelWarning = new Label();
            this.labelElementName = new Label();
            this.labelPhone = new Label();
            this.label2 = new Label();
            this.label4 = new Label();
            this.labelFreeService = new Label();
            this.panelServiceOutline = new Panel();
            this.serviceOutline = new ServiceOutline();
            this.labelInstructions = new Label();
            this.labelCaption = new Label();
            this.panelSide.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.panelDetails.SuspendLayout();
            this.panelCHPVs.SuspendLayout();
            this.panelServiceOutline.SuspendLayout();
            this.SuspendLayout();
            // 
            // watermark
            // 
            this.watermark.Size = new System.Drawing.Size(248, 99);
            // 
            // panelSide
            // 
            this.panelSide.Controls.Add(this.labelFreeService);
            this.panelSide.Controls.Add(this.panelServiceOutline);
            this.panelSide.Padding = new System.Windows.Forms.Padding(16, 64, 16, 24);
            this.panelSide.Size = new System.Drawing.Size(280, 706);
            this.panelSide.Controls.SetChildIndex(this.watermark, 0);
            this.panelSide.Controls.SetChildIndex(this.panelServiceOutline, 0);
            this.panelSide.Controls.SetChildIndex(this.labelFreeService, 0);
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.panelDetails);
            this.panelFill.Location = new System.Drawing.Point(280, 0);
            this.panelFill.Padding = new System.Windows.Forms.Padding(18, 16, 18, 20);
            this.panelFill.Size = new System.Drawing.Size(825, 706);
            // 
            // panelDetails
            // 
            this.panelDetails.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.panelDetails.Controls.Add(this.panelCHPVs);
            this.panelDetails.Controls.Add(this.labelElementName);
            this.panelDetails.Location = new System.Drawing.Point(18, 16);
            this.panelDetails.Name = "panelDetails";
            this.panelDetails.Size = new System.Drawing.Size(698, 670);
            this.panelDetails.TabIndex = 1;
            this.panelDetails.Visible = false;
            // 
            // panelCHPVs
            // 
            this.panelCHPVs.AutoScroll = true;
            this.panelCHPVs.Controls.Add(this.labelWarning);
            this.panelCHPVs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCHPVs.Location = new System.Drawing.Point(0, 20);
            this.panelCHPVs.Name = "panelCHPVs";
            this.panelCHPVs.Size = new System.Drawing.Size(698, 650);
            this.panelCHPVs.TabIndex = 3;
            // 
            // labelWarning
            // 
            this.labelWarning.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelWarning.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWarning.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelWarning.Location = new System.Drawing.Point(0, 0);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(698, 75);
            this.labelWarning.TabIndex = 2;
            this.labelWarning.Text = "<Warning>";
            this.labelWarning.Visible = false;
            // 
            // labelElementName
            // 
            this.labelElementName.BackColor = System.Drawing.Color.LightGray;
            this.labelElementName.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelElementName.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelElementName.Location = new System.Drawing.Point(0, 0);
            this.labelElementName.Name = "labelElementName";
            this.labelElementName.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelElementName.Size = new System.Drawing.Size(698, 20);
            this.labelElementName.TabIndex = 2;
            this.labelElementName.Text = "Element";
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(72, 24);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(152, 48);
            this.labelPhone.TabIndex = 6;
            this.labelPhone.Text = "I have called the publisher";
            this.labelPhone.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(72, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(152, 48);
            this.label2.TabIndex = 7;
            this.label2.Text = "Generate a form email";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(72, 136);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(152, 48);
            this.label4.TabIndex = 8;
            this.label4.Text = "Generate a form letter";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelFreeService
            // 
            this.labelFreeService.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFreeService.Location = new System.Drawing.Point(16, 64);
            this.labelFreeService.Name = "labelFreeService";
            this.labelFreeService.Size = new System.Drawing.Size(228, 39);
            this.labelFreeService.TabIndex = 0;
            this.labelFreeService.Text = "Permission has been obtained to use all elements in this service.";
            this.labelFreeService.Visible = false;
            // 
            // panelServiceOutline
            // 
            this.panelServiceOutline.Controls.Add(this.serviceOutline);
            this.panelServiceOutline.Controls.Add(this.labelInstructions);
            this.panelServiceOutline.Controls.Add(this.labelCaption);
            this.panelServiceOutline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelServiceOutline.Location = new System.Drawing.Point(16, 64);
            this.panelServiceOutline.Name = "panelServiceOutline";
            this.panelServiceOutline.Size = new System.Drawing.Size(248, 618);
            this.panelServiceOutline.TabIndex = 5;
            // 
            // serviceOutline
            // 
            this.serviceOutline.AllowDrop = true;
            this.serviceOutline.AutoScroll = true;
            this.serviceOutline.BackColor = System.Drawing.Color.White;
            this.serviceOutline.BorderStyle = BorderStyle.FixedSingle;
            this.serviceOutline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serviceOutline.Drawing = CustomDrawing.OwnerDrawFixedSize;
            this.serviceOutline.EntireNodeChecks = false;
            this.serviceOutline.EntireNodeDrags = false;
            this.serviceOutline.ForeColor = System.Drawing.Color.Black;
            this.serviceOutline.ItemHeight = 18;
            this.serviceOutline.ItemIndent = 10;
            this.serviceOutline.Location = new System.Drawing.Point(0, 70);
            this.serviceOutline.Margin = new System.Windows.Forms.Padding(0);
            this.serviceOutline.Mode = ServiceOutlineMode.Preview;
            this.serviceOutline.Name = "serviceOutline";
            this.serviceOutline.OwnerDraw = true;
            this.serviceOutline.ScrollOnSelection = false;
            this.serviceOutline.ShowButtons = false;
            this.serviceOutline.ShowHandles = YesNoAuto.No;
            this.serviceOutline.ShowHorizontalScrollbar = false;
            this.serviceOutline.Size = new System.Drawing.Size(248, 548);
            this.serviceOutline.TabIndex = 6;
            this.serviceOutline.Toggle = NodeToggleAgent.PlusMinus;
            this.serviceOutline.AfterSelect += serviceOutline_SelectionChanged;
            this.serviceOutline.DrawNode += serviceOutline_DrawNode;
            this.serviceOutline.BeforeHighlight += serviceOutline_BeforeSelect;
            this.serviceOutline.BeforeSelect += serviceOutline_BeforeSelect;
            // 
            // labelInstructions
            // 
            this.labelInstructions.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelInstructions.Location = new System.Drawing.Point(0, 20);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new System.Drawing.Size(248, 50);
            this.labelInstructions.TabIndex = 5;
            this.labelInstructions.Text = "Elements in bold contain copyrighted material.  To legally export these elements" +
                ", please verify that you have obtained permission to use them.";
            // 
            // labelCaption
            // 
            this.labelCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCaption.Font = new System.Drawing.Font("Verdana", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCaption.Location = new System.Drawing.Point(0, 0);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(248, 20);
            this.labelCaption.TabIndex = 4;
            this.labelCaption.Text = "Elements that require permission:";
            // 
            // CopyrightsTask
            // 
            this.Name = "CopyrightsTask";
            this.Size = new System.Drawing.Size(1105, 706);
            this.panelSide.ResumeLayout(false);
            this.panelFill.ResumeLayout(false);
            this.panelDetails.ResumeLayout(false);
            this.panelCHPVs.ResumeLayout(false);
            this.panelServiceOutline.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The fonts created in the constructor are released only on an explicit dispose, not
            // from a finalizer path.
            if (disposing)
            {
                if (headingFont != null)
                    headingFont.Dispose();
                if (rubricFont != null)
                    rubricFont.Dispose();
                if (boldFont != null)
                    boldFont.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        public override TaskIcon GetTaskIcon()
		{
			TaskIcon icon = new TaskIcon(this);
            icon.width = 62;
            icon.viewerOffset = 1;
            // Each image is loaded by name from the resources embedded in the assembly.
            icon.disabledImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_disabled] printer.tiff");
            icon.mouseOutImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_out] printer.tiff");
            icon.mouseOverImage = Utilities.FromResource(assembly, "LANROTOR.Artwork.[task_over] printer.tiff");
            icon.isMouseOver = false;
            icon.tooltip = "Get permission to use copyrighted materials.";
            return icon;
		}
		
		protected override bool Init()
		{
            // The text is rebuilt from empty and paragraphs are appended, so the label is shown
            // only if at least one condition added text.
            labelWarning.Text = "";
            if (preferences.Edition == LANROTOR.UnlockServices.LANROTOREdition.None) {
                labelWarning.Text += "Lutheran Service Builder has not yet been activated. Until you have activated the Builder, some features will not be available. Click \"Activate Lutheran Service Builder...\" in the \"Tools\" menu to activate now.\r\n\r\n";
            } else {
                if (preferences.OwnsLiturgyLicense) {
                    DateTime liturgyExpiration = preferences.LiturgyLicenseExpiration;
                    // Gives a one-month grace period after expiration. An expiration 10 days ago
                    // adds no warning, while one 40 days ago does.
                    if (liturgyExpiration.AddMonths(1) < DateTime.Now) {
                        labelWarning.Text += "Your subscription to the Annual Support and Liturgy License has expired. Either you have cancelled your subscription or " +
                            "Lutheran Service Builder has not yet verified your subscription's renewal. You will be unable to export services " +
                            "for use in your congregation until your subscription's renewal is verified. Click \"Verify Liturgy License Subscription...\" in the \"Tools\" " +
                            "Subscription...\" in the \"Tools\" menu. or call RENVATRA Customer Support at (800)555-0100.\r\n\r\n";
                    }
                }

                if (preferences.OwnsHymnLicense) {
                    DateTime hymnExpiration = preferences.HymnLicenseExpiration;
                    if (hymnExpiration.AddMonths(1) < DateTime.Now) {
                        labelWarning.Text += "Your subscription to LANROTORHymnLicense.NET has expired. Either you have cancelled your subscription or Lutheran Service Builder " +
                            "has not yet verified your subscription's renewal. To continue using automatic copyright management, click \"Verify LANROTORHymnLicense.NET Subscription...\" " +
                            "in the \"Tools\" menu. or call RENVATRA Customer Support at (800)555-0100.\r\n\r\n";
                    }
                } else {
                    // With an activated edition and no hymn license, this branch always adds text,
                    // so the warning label is always shown in that case.
                    labelWarning.Text += "Make your copyright management and reporting easier and more convenient by subscribing to LANROTORHymnLicense.NET.  For more information, " +
                        "contact RENVATRA Customer Support at (800)555-0100 or visit us on the Web at http://lanrotor.example.";
                }
            }
            labelWarning.Visible = labelWarning.Text.Length > 0;
            labelWarning.SendToBack();
            
			// The previous selection is kept here and re-applied after the element list is
			// replaced, so the outline keeps it.
			ServiceElement selectedElement = this.selectedElement;
            ServiceElementCollection elements = OpenService.elements;
            serviceOutline.ServiceElements = elements;
            serviceOutline.SelectedElement = selectedElement;
            serviceChanged = false;
            bool hasPublicPermission, hasPermission;
            // The first result tells whether any included element has a required permission. Only
            // then is the outline shown; otherwise the all-permitted label is shown and the
            // details are hidden.
            ProcessPermissions(out hasPublicPermission, out hasPermission);
            panelServiceOutline.Visible = hasPublicPermission;
            labelFreeService.Visible = !hasPublicPermission;
            if (!hasPublicPermission) {
                panelDetails.Visible = false;
            }

            // Drawing is turned back on last, so the outline paints only once, with the new
            // elements.
            serviceOutline.DisableDrawing = false;
            return true;
		}

        public override bool IsValid
		{
            get { return isValid; }
        }

        public override bool Save(bool validate)
        {
            // Outline drawing is turned off before leaving; Init turns it back on when the page is
            // entered again.
            serviceOutline.DisableDrawing = true;
            if (OpenService != null) {
                OpenService.Save();
            }
            return base.Save(validate);
        }

        protected override void OnOpenServiceChanged(ServiceChangedEventArgs e)
        {
            // The handlers move from the old service to the new one, so edits to a replaced
            // service no longer recompute validity here.
            base.OnOpenServiceChanged(e);

            if (e.OldService != null) {
                e.OldService.ElementsChanged -= OpenService_ElementsChanged;
                e.OldService.AfterElementContentChanged -= OpenService_AfterServiceElementChanged;
            }

            if (e.NewService != null) {
                e.NewService.ElementsChanged += OpenService_ElementsChanged;
                e.NewService.AfterElementContentChanged += OpenService_AfterServiceElementChanged;
            }

            UpdateValidity();
        }

        private void OpenService_AfterServiceElementChanged(object sender, ServiceElementEventArgs e)
        {
            serviceChanged = true;
            UpdateValidity();
        }

        private void OpenService_ElementsChanged(object sender, EventArgs e)
        {
            UpdateValidity();
        }

        private void serviceOutline_SelectionChanged(object sender, EventArgs e)
        {
            // Only elements that require permission reach this point, because
            // serviceOutline_BeforeSelect cancels every other element.
            selectedElement = serviceOutline.SelectedElement;

            // Update state based on new selection.
            if (selectedElement == null) {
                panelDetails.Visible = false;
                return;
            }

            panelDetails.Visible = true;

            Package package = selectedElement.Package;
            if (package != null) {
                labelElementName.Text = package.Name;

                // Clears the views and extra warning labels left by the previous selection while
                // keeping labelWarning. The index advances only when a control is skipped, because
                // RemoveAt shifts the later controls down.
                Collection<CHCopyrights> chCopyrights = package.GetCHCopyrightsCollection(selectedElement.TextMusic);
                int index = 0;
                while (index < panelCHPVs.Controls.Count) {
                    if (panelCHPVs.Controls[index] == labelWarning) {
                        // Skip.
                        index++;
                    } else {
                        panelCHPVs.Controls.RemoveAt(index);
                    }
                }
                CopyrightHolderPermissionView chpv;
                foreach (CHCopyrights temp in chCopyrights) {
                    chpv = new CopyrightHolderPermissionView(preferences, temp);
                    chpv.Dock = DockStyle.Top;
                    chpv.PermissionChanged += PermissionChanged;
                    panelCHPVs.Controls.Add(chpv);
                }

                // The module is taken from the hymn or element that the package wraps; either one
                // may be null, which leaves no module and no extra warning.
                Hymnal hymnal = null;
                if (package is HymnPackage) {
                    HymnPackage hymnPackage = (HymnPackage)package;
                    if (hymnPackage.Hymn != null) {
                        hymnal = hymnPackage.Hymn.Module;
                    }
                } else if (package is ElementPackage) {
                    ElementPackage elementPackage = (ElementPackage)package;
                    if (elementPackage.Element != null) {
                        hymnal = elementPackage.Element.Module;
                    }
                }
                // Adds a warning styled like labelWarning when the material comes from a user
                // module.
                if (hymnal != null && hymnal.IsUser) {
                    Label warningLabel = new Label();
                    warningLabel.Font = labelWarning.Font;
                    warningLabel.ForeColor = labelWarning.ForeColor;
                    warningLabel.Text = package.Name + " is found in My Worship Resources. Make sure that the copyright information is up-to-date.";
                    panelCHPVs.Controls.Add(warningLabel);
                }
            }
        }

        private void serviceOutline_DrawNode(object sender, DrawNodeEventArgs2 e)
        {
            // The default drawing runs first, then the element's name is drawn over it with a font
            // and brush chosen by role.
            e.DrawDefault();
            if (!(e.node is ServiceElement)) {
                return;
            }
            
            ServiceElement element = (ServiceElement)e.node;

            Font font = this.Font;
            Brush brush = Brushes.Black;

            string name = element.Name;
            float x = e.textBounds.X;
            float y = e.textBounds.Y + 1;
            
            // Headings and rites use the heading font, in silver, moved up 3 and left 1. Rubrics
            // use italic silver, moved up 3. Elements that require permission are bold black, and
            // all others are regular silver, so only the selectable elements stand out.
            if (element.Role == Role.Heading || element.Role == Role.Rite) {
                y -= 3;
                x -= 1;
                font = headingFont;
                brush = Brushes.Silver;
            } else if (element.Role == Role.Rubric) {
                y -= 3;
                font = rubricFont;
                brush = Brushes.Silver;
            } else if (element.RequiresPermission) {
                font = boldFont;
                brush = Brushes.Black;
            } else {
                font = this.Font;
                brush = Brushes.Silver;
            }
            e.graphics.DrawString(name, font, brush, new RectangleF(x, y, e.textBounds.Width, e.textBounds.Height));
        }

        /// <summary>
        /// This handler serves both BeforeHighlight and BeforeSelect. Elements that need no
        /// permission can be neither highlighted nor selected, and nodes that are not elements pass
        /// through.
        /// </summary>
        private void serviceOutline_BeforeSelect(object sender, CustomTreeViewCancelEventArgs e)
        {
            if (e.Node is ServiceElement) {
                ServiceElement element = (ServiceElement)e.Node;
                if (!element.RequiresPermission) {
                    e.Cancel = true;
                }
            }
        }

        private void PermissionChanged(object sender, EventArgs e)
        {
            if (selectedElement != null) {
                CopyrightHolderPermissionView chpv = (CopyrightHolderPermissionView)sender;
                for (int index = 0; index < chpv.Copyrights.Count; index++) {
                    selectedElement.Package.Permissions[chpv.Copyrights[index]] = chpv.Permissions[index];
                }
                // Redraws the node and recomputes validity so that the outline and the export menu
                // item reflect the change.
                serviceOutline.RefreshNode(selectedElement);
                UpdateValidity();
            }
        }

        protected void UpdateValidity()
        {
            bool requiresPermissions;
            // Only the second result is kept. isValid is true when every counted permission has
            // been obtained, and the export menu item follows it.
            ProcessPermissions(out requiresPermissions, out isValid);
            theApp.miExportService.Enabled = isValid;
            base.UpdateValidity();
        }

        /// <param name="requiresPermissions">
        /// <c>true</c> if the service contains copyrighted material.
        /// </param>
        /// <param name="hasPermissions">
        /// <c>true</c> if permission to use any copyrighted material in this service has been obtained.
        /// </param>
        private void ProcessPermissions(out bool requiresPermissions, out bool hasPermissions)
        {
            // Starts with nothing required and everything obtained, so with no open service the
            // result is valid.
            requiresPermissions = false;
            hasPermissions = true;
            if (OpenService != null) {
                ProcessPermissionsRecursive(OpenService.elements, ref requiresPermissions, ref hasPermissions);
            }
        }

        private void ProcessPermissionsRecursive(ServiceElementCollection collection, ref bool requiresPermissions, ref bool hasPermissions)
        {
            ServiceElement optionGroup = (ServiceElement)collection.Parent;
            // When the collection belongs to an option group, only the selected options count.
            bool isOptionGroup = optionGroup != null && optionGroup.IsOptionGroup;
            foreach (ServiceElement element in collection) {
                // An unselected option is skipped before the recursion, so its whole subtree is
                // left out as well.
                if (isOptionGroup && !element.IsOptionSelected) {
                    continue;
                }
                if (element.Package != null) {
                    // Works in two passes. The first pass asks for both text and music to see
                    // whether the package has any required or missing permission at all. Only then
                    // does the second pass re-query with the text and music the element actually
                    // uses and fold the result into the totals. For example, if only the text
                    // needs permission but the element uses only music, the second pass may find
                    // nothing and the totals stay unchanged.
                    bool isRequired = false, permissionObtained = true;
                    UsedTextMusic usedTextMusic = UsedTextMusic.Both;
                    PermissionCollection permissions = element.Package.GetPermissions(usedTextMusic);
                    foreach (Permission p in permissions) {
                        if (p.IsRequired) {
                            isRequired = true;
                        }
                        // A permission counts as obtained if it is marked obtained or if the
                        // preferences report a license that covers it.
                        if (!p.IsObtained && !preferences.QueryLicensesForPermission(element.Package, p)) {
                            permissionObtained = false;
                        }
                    }
                    
                    if (isRequired || !permissionObtained) {
                        usedTextMusic = element.Package.GetUsedTextMusic(element.TextMusic);
                        permissions = element.Package.GetPermissions(usedTextMusic);
                        foreach (Permission p in permissions) {
                            if (p.IsRequired) {
                                requiresPermissions = true;
                            }
                            if (!p.IsObtained && !preferences.QueryLicensesForPermission(element.Package, p)) {
                                hasPermissions = false;
                            }
                        }
                    }
                }
                // Recursion reaches every included element's children, whether or not the element
                // has a package.
                ProcessPermissionsRecursive(element.Elements, ref requiresPermissions, ref hasPermissions);
            }
        }

        void preferences_PreferenceChanged(object sender, PreferenceChangedEventArgs e)
        {
            // Tests the UnlockKeys bit in the flags, so other preference changes, or changes made
            // while this page is hidden, do not re-run Init.
            if ((e.Fields & PreferenceField.UnlockKeys) != 0 && this.Visible) {
                this.Init();
            }
        }
	}
}
