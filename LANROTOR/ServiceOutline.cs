namespace LANROTOR {
	using System;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.ComponentModel;
	using System.Collections;

using RENVATRA;
using LANROTOR.Recordsets;

	/// <summary>
	/// The designer hides these properties because the Mode setter drives them, so values set in
	/// the designer would be overwritten whenever the mode changes.
	/// </summary>
	[Designer(typeof(ServiceOutline.ServiceOutlineDesigner))]
	public sealed class ServiceOutline : RENVATRA.Dialogs.CustomTreeView2 {
		public sealed class ServiceOutlineDesigner : ControlDesigner {
			protected override void PostFilterProperties(IDictionary properties) {
				properties.Remove("EnableDelete");
				properties.Remove("EnableDrag");
				properties.Remove("LabelEdit");
			}
		}

		#region Constructors, Destructor and Overrides

		public ServiceOutline() {

			// Required designer variable that designer requires
			InitializeComponent();

			// Setup the base control as follows
			Drawing = RENVATRA.Dialogs.CustomDrawing.OwnerDrawText;
			UseHandCursor = true;
			Mode = ServiceOutlineMode.Preview;
			ItemIndent = 10;
			ItemHeight = 18;
			ShowHorizontalScrollbar = false;

			#region Initialize content

			// Check mark icons
			if (todo == null || done == null) {
				// The icons are static, so every outline shares them, and they are loaded only by
				// the first instance. Dispose leaves them alone because other instances may still
				// be using them.
				Assembly assembly = Assembly.GetAssembly(typeof(ServiceOutline));
				todo = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.unchecked.ico");
				done = RENVATRA.Utilities.FromResource(assembly, "LANROTOR.Artwork.checked.ico");
			}

			headingFont = new Font("Verdana", 9.5f, FontStyle.Bold);
			rubricFont = new Font("Book Antiqua", 9f, FontStyle.Italic);
			// This derives from the control font at construction time, so the editable text keeps
			// the control's face and size but is drawn bold.
			editableFont = new Font(Font, FontStyle.Bold);
			headingBrush = Brushes.Black;
			rubricBrush = new SolidBrush(Color.FromArgb(121, 54, 0));
			disabledHeadingBrush = Brushes.DimGray;
			disabledRubricBrush = new SolidBrush(Color.FromArgb(215, 121, 54, 0));
			whitewashBrush = new SolidBrush(Color.FromArgb(40, 255, 255, 255));
			rubricFormat = new StringFormat();
			rubricFormat.Trimming = StringTrimming.EllipsisWord;

			#endregion
		}

		// Overrides the dispose method to ensure that resources are cleaned up
		// Calls the Dispose method of the control that was inherited from
		// Additionally, it gets rid of the fonts and brushes that this control created
		protected override void Dispose ( bool disposing ) {
			// Only resources this instance created are disposed here. The stock brushes and the
			// shared static icons are not this control's to release.
			if (disposing) {

				#region Clean up content
				
				if (headingFont != null) headingFont.Dispose();
				if (rubricFont != null) rubricFont.Dispose();
				if (editableFont != null) editableFont.Dispose();
				if (rubricBrush != null) rubricBrush.Dispose();
				if (disabledRubricBrush != null) disabledRubricBrush.Dispose();
				if (whitewashBrush != null) whitewashBrush.Dispose();
				if (StringFormat != null) StringFormat.Dispose();

				#endregion
			}

			// Call the base control's dispose method
			base.Dispose (disposing);
		}

		#endregion

		#region Control Designer generated code

		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent () {
			
			// Layout stays suspended while the base properties are set, and ResumeLayout(false)
			// then skips an immediate layout pass.
			SuspendLayout();

			// Setup the base control as follows
			LabelEdit = true;
			Name = "ServiceOutline";
			Size = new System.Drawing.Size(234, 217);

			ResumeLayout(false);
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs after a new package is set on an element by drag and drop.
		/// </summary>
		public event ServiceOutlineEventHandler ElementPackageSetByDrop;

		/// <summary>
		/// Occurs before removing an element.
		/// </summary>
		public event ServiceOutlineCancelEventHandler BeforeDeleteElement;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the ServiceOutlineMode of the ServiceOutline.
		/// </summary>
		public ServiceOutlineMode Mode {
			get {
				return mode;
			}
			
			set {
				if (mode != value) {
					// The field must be assigned before ProcessElementsRecursive runs, because
					// ProcessElement reads LayoutMode, PreviewMode and EditMode to decide
					// checkboxes, radio buttons, visibility and heights.
					mode = value;

					// Layout is the only mode that allows structural editing. Delete, drag,
					// reorder, label edit, multiple selection and expand buttons are all switched
					// on and off together here.
					bool on = value == ServiceOutlineMode.Layout;
					EnableDelete = on;
					EnableDrag = on;
					AllowReorder = on;
					LabelEdit = on;
					AllowMultipleSelection = on;

					ShowButtons = on;

					// Every element's visibility and height depend on the mode, so the whole tree
					// is reprocessed and then fully repainted.
					ProcessElementsRecursive(ServiceElements);
					HardRefresh();
				}

			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the ServiceOutline has elements.
		/// </summary>
		public bool IsEmpty {
			get {
				return Nodes.Count == 0;
			}
		}

		/// <summary>
		/// Gets or sets the service elements in a ServiceOutline.
		/// </summary>
		[
		Browsable (false),
		ReadOnly (true),
		]
		public ServiceElementCollection ServiceElements {
			get {
				return Nodes as ServiceElementCollection;
			}

			set {
				Nodes = value;
			}
		}

		/// <summary>
		/// New elements are processed before base.Assimilate, so they already have their visibility
		/// and height when the base control takes them. Each handler added here is removed in
		/// Unassimilate, which keeps a replaced collection from still calling into this control.
		/// </summary>
		protected override void Assimilate(INodeCollection nodes) {
			if (nodes is ServiceElementCollection) {
				ServiceElementCollection elements = (ServiceElementCollection) nodes;

				ProcessElementsRecursive(elements);
	
				elements.AfterElementContentChanged += new ServiceElementEventHandler(Nodes_AfterElementContentChanged);
				nodes.NodeAssimilated += new RENVATRA.Dialogs.CustomTreeViewEventHandler(INodeCollection_NodeAssimilated);
			}

			base.Assimilate (nodes);
		}

		protected override void Unassimilate(INodeCollection nodes) {
			if (nodes is ServiceElementCollection) {
				ServiceElementCollection elements = (ServiceElementCollection) nodes;

				elements.AfterElementContentChanged -= new ServiceElementEventHandler(Nodes_AfterElementContentChanged);
				nodes.NodeAssimilated -= new RENVATRA.Dialogs.CustomTreeViewEventHandler(INodeCollection_NodeAssimilated);
			}

			base.Unassimilate(nodes);
		}

		/// <summary>
		/// Gets or sets the currently selected service element in a ServiceOutline.
		/// </summary>
		[
		Browsable (false),
		ReadOnly (true),
		]
		public ServiceElement SelectedElement {
			get {
				return SelectedNode as ServiceElement;
			}

			set {
				SelectedNode = value;
			}
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// Insert a Role at the drop target.
		/// </summary>
		/// <param name="role"></param>
		/// <param name="nodeBefore"></param>
		/// <returns></returns>
		public INode InsertRole(Role role, INode nodeBefore) {
			return this.InsertRole(role, nodeBefore, RENVATRA.Dialogs.DropAction.InsertAfter);
		}

		/// <summary>
		/// Insert a Rite at the drop target.
		/// </summary>
		/// <param name="rite"></param>
		/// <param name="nodeBefore"></param>
		/// <returns></returns>
		public INode InsertRite(Rite rite, INode nodeBefore) {
			return this.InsertRite(rite, nodeBefore, RENVATRA.Dialogs.DropAction.InsertAfter);
		}

		/// <summary>
		/// Marks the given service element as deleted, thus removing it on save.
		/// </summary>
		/// <param name="element"></param>
		public void RemoveElement(ServiceElement element) {
			DeleteNode(element, false);
		}

		/// <summary>
		/// Look for a given hymn in all elements recursively.
		/// </summary>
		/// <param name="hymn">The hymn to find.</param>
		/// <returns>True if a matching element is found, otherwise false.</returns>
		public bool LookForDuplicateHymn(Hymn hymn) {
			// Passing true for ignoreSelectedNode has no effect on the result, because the search
			// below never reads that flag.
			INode node = FindHymnRecursive(ServiceElements, hymn, true);
			return node != null;
		}

		/// <summary>
		/// Look for a given tune in all elements recursively.
		/// </summary>
		/// <param name="tune">The hymn tune to find.</param>
		/// <returns>True if a matching element is found, otherwise false.</returns>
		public bool LookForDuplicateTune(Tune tune) {
			INode node = FindTuneRecursive(ServiceElements, tune, true);
			return node != null;
		}

		/// <summary>
		/// Gets or sets the value indicating whether drawing is disabled for this ServiceOutline.
		/// </summary>
		public bool DisableDrawing {
			get {
				return disableDrawing;
			}

			set {
				// The guard means each BeginUpdate is matched by exactly one EndUpdate, even if
				// the property is set to the same value twice.
				if (disableDrawing != value) {
					disableDrawing = value;
					if (value) {
						BeginUpdate(false);
					}
					else EndUpdate();
				}
			}
		}

		private bool EditMode {
			get {
				return Mode == ServiceOutlineMode.Edit;
			}
		}

		private bool LayoutMode {
			get {
				return Mode == ServiceOutlineMode.Layout;
			}
		}

		private bool PreviewMode {
			get {
				return Mode == ServiceOutlineMode.Preview;
			}
		}

		/// <summary>
		/// Gets the service element with the given hymn from the ServiceOutline.
		/// </summary>
		/// <param name="nodes">The nodes collection where the search begins.</param>
		/// <param name="hymn">The hymn to find.</param>
		/// <param name="ignoreSelectedNode">Whether or not to ignore the currently selected node during the search.</param>
		/// <returns></returns>
		protected ServiceElement FindHymnRecursive(ServiceElementCollection nodes, Hymn hymn, bool ignoreSelectedNode) {
			// An empty collection or a null hymn ends the search at once. Hymns are compared by
			// reference, and the search is depth-first, so the first match in outline order is
			// returned.
			if (nodes.Count == 0 || hymn == null) {
				return null;
			}

			ServiceElement element;
			HymnPackage hymnPackage;
			foreach (ServiceElement node in nodes) {
				if (node.Package is HymnPackage) {
					hymnPackage = (HymnPackage) node.Package;
					if (hymnPackage.Hymn == hymn) {
						return node;
					}
				}

				element = FindHymnRecursive(node.Elements, hymn, ignoreSelectedNode);
				if (element != null) {
					return element;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Gets the service element with the given hymn tune from the ServiceOutline.
		/// </summary>
		/// <param name="nodes">The nodes collection where the search begins.</param>
		/// <param name="tune">The hymn tune to find.</param>
		/// <param name="ignoreSelectedNode">Whether or not to ignore the currently selected node during the search.</param>
		/// <returns></returns>
		protected ServiceElement FindTuneRecursive(ServiceElementCollection nodes, Tune tune, bool ignoreSelectedNode) {
			if (nodes.Count == 0 || tune == null) {
				return null;
			}

			ServiceElement element;
			HymnPackage hymnPackage;
			foreach (ServiceElement node in nodes) {
				if (node.Package is HymnPackage) {
					hymnPackage = (HymnPackage) node.Package;
					// Hymn packages without a hymn are skipped, so an empty hymn placeholder never
					// matches a tune.
					if (hymnPackage.Hymn != null && hymnPackage.Hymn.Tune == tune) {
						return node;
					}
				}

				element = FindTuneRecursive(node.Elements, tune, ignoreSelectedNode);
				if (element != null) {
					return element;
				}
			}

			return null;
		}

		#endregion

		#region Default Logic

		protected void ProcessElementsRecursive(ServiceElementCollection elements) {
			if (elements == null) {
				return;
			}

			foreach (ServiceElement element in elements) {
				ProcessElement(element);
				ProcessElementsRecursive(element.Elements);
			}
		}

		protected void ProcessElement(ServiceElement element) {
			#region Show/hide radio buttons

			if (LayoutMode && element.IsOption) {
				element.ShowRadioButton = true;
				element.IsChecked = element.IsOptionSelected;
			}
			else element.ShowRadioButton = false;

			element.ShowCheckBox = PreviewMode;

			#endregion

			#region Show/hide this element depending on whether it's part of an option or not

			bool visible = true;
			if (!LayoutMode) {
				// This walks from the element up through its ancestors, so one unselected option
				// anywhere above hides the whole subtree. The cast assumes every parent is a
				// ServiceElement, or null at the root.
				for (ServiceElement se = element; se != null; se = (ServiceElement) se.Parent) {
					if (se.IsOption) {
						if (!se.IsOptionSelected) {
							visible = false;
						}
					}
				}

				// Option groups themselves are hidden
				if (element.IsOptionGroup) {
					visible = false;
				}
			}

			// Note that named content should not be displayed until the content has been filled in
			if (element.Role == Role.NamedContent) {
				visible = false;
			}
			if (element.Role == Role.LinkToNamedContent) {
				visible = false;
			}

			element.IsVisible = visible;

			#endregion

			#region Show/hide additional vertical space from headings and rubrics

			// A height of -1 is passed on for elements that need no extra space.
			int height = -1;

			if (element.Role == Role.Heading || element.Role == Role.Rite) {
				// Headings and rites get 28 pixels scaled by the display factor; at a factor of
				// 1.5 that is 42 pixels. The extra space above the text matches the 12-pixel
				// offsets in GetTextBounds and OnDrawNode.
				height = (int) (28 * RENVATRA.Utilities.AutoScaleFactor.Height);
			}
			else if (element.Role == Role.Rubric) {
				// Make graphics object
				// Find width accounting for indentation, and use that as the bounds.
				Graphics graphics = null;
				IntPtr hdc = IntPtr.Zero;
				try {
					graphics = CreateGraphics();
					Rectangle bounds = GetTextBounds(element);
					// The rubric is measured with the same font and format it is drawn with,
					// wrapped to the indented text width. A measured height of 31.2 therefore
					// gives a row of 33 pixels.
					SizeF size = graphics.MeasureString(element.Name, rubricFont, bounds.Width, rubricFormat);
					height = (int) Math.Ceiling(size.Height) + 1;
				}
				finally {
					if (graphics != null) graphics.Dispose();
					if (hdc != IntPtr.Zero) NativeMethods.DeleteDC(hdc);
				}
			}
			else if (EditMode && element.IsEditable) {
				// Reserve additional space for the content hint.
				height = (int) (28 * RENVATRA.Utilities.AutoScaleFactor.Height);
			}

			element.Height = height;

			#endregion
		}

		/// <summary>
		/// Nodes added after assimilation are processed, together with their children, as soon as
		/// they arrive, so they show with the right mode settings.
		/// </summary>
		private void INodeCollection_NodeAssimilated(object sender, RENVATRA.Dialogs.CustomTreeViewEventArgs e) {
			ServiceElement element = e.Node as ServiceElement;
			if (element != null) {
				ProcessElement(element);
				ProcessElementsRecursive(element.Elements);
			}
		}

		public override Rectangle GetTextBounds(INode node, bool measureWidth) {
			Rectangle textBounds = base.GetTextBounds(node, measureWidth);

			if (node is ServiceElement) {
				ServiceElement se = (ServiceElement) node;
				if (se.Role == Role.Heading || se.Role == Role.Rite) {
					// The text area of a heading or rite starts 12 pixels lower, leaving a gap
					// above it inside the taller row.
					textBounds.Y += 12;
					textBounds.Height -= 12;
				}
			}

			return textBounds;
		}

		protected override void OnDrawNode(RENVATRA.Dialogs.DrawNodeEventArgs2 e) {
			// Nodes that are not ServiceElements are not drawn at all, not even their default
			// background.
			if (!(e.node is ServiceElement)) {
				return;
			}

			Rectangle textBounds = e.textBounds;

			// Special handling for headings and rubrics
			ServiceElement element = (ServiceElement) e.node;

			#region Heading or rite

			if (element.Role == Role.Heading || element.Role == Role.Rite) {
				int space = (int) (12 * RENVATRA.Utilities.AutoScaleFactor.Height);
				// The fill bounds are shortened before DrawDefault, so the selection and
				// background fill leave out the gap above headings and rites.
				e.fillBounds.Y += space;
				e.fillBounds.Height -= space;
			}

			#endregion

			#region Set up specialized drawing

			Font font = Font;
			Brush brush = Brushes.Black;
			string text = element.Name;
			StringFormat format = StringFormat;

			// The default drawing happens first, so the text and hint below are painted over it.
			e.DrawDefault();

			#region Heading or rite

			if (element.Role == Role.Heading || element.Role == Role.Rite) {
				textBounds.Y -= (int) (3 * RENVATRA.Utilities.AutoScaleFactor.Height);
				textBounds.X -= (int) RENVATRA.Utilities.AutoScaleFactor.Width;
				textBounds.Width += (int) RENVATRA.Utilities.AutoScaleFactor.Width;
				font = headingFont;
				// In Edit mode headings and rubrics are drawn in muted brushes, because only the
				// editable elements are meant to stand out there.
				brush = EditMode ? disabledHeadingBrush : headingBrush;
			}

			#endregion
			#region Rubric

			else if (element.Role == Role.Rubric) {
				textBounds.Y -= (int) (3 * RENVATRA.Utilities.AutoScaleFactor.Height);
				font = rubricFont;
				brush = EditMode ? disabledRubricBrush : rubricBrush;

				format = rubricFormat;
			}

			#endregion
			#region Editable

			else if (EditMode) {
				// Elements that came from a rite are drawn muted in Edit mode. Editable ones still
				// get the bold font and the hint.
				if (element.ContentSource == ContentSource.Rite) {
					brush = disabledHeadingBrush;
				}

				if (element.IsEditable) {
					font = editableFont;
					Rectangle bounds = textBounds;
					// The 12 and 14 pixel offsets match GetInsertionPoint, so the hint shown while
					// dragging covers the same area as the one drawn at rest.
					int dx = (int) (12 * RENVATRA.Utilities.AutoScaleFactor.Width);
					int dy = (int) (14 * RENVATRA.Utilities.AutoScaleFactor.Height);
					bounds.X += dx;
					bounds.Width -= dx;
					bounds.Y += dy;
					bounds.Height -= dy;
					DrawHint(element, e.graphics, false, bounds, GetHint(element));
				}
			}

			#endregion

			#endregion

			#region Render the element's text

				e.graphics.DrawString(text, font, brush,
					new RectangleF(textBounds.X, textBounds.Y, textBounds.Width, textBounds.Height),
					format);

			#endregion
		}

		/// <summary>
		/// Determines whether or not a node can be a parent.
		/// </summary>
		/// <param name="node">The node for which to check whether it can have a child node.</param>
		/// <returns><c>true</c> if the node can be a parent, otherwise <c>false</c>.</returns>
		public override bool CanNodeHaveChildren(INode node) {
			if (node == null) {
				DebugLog.WriteLine("ServiceElementTree.CanNodeHaveChildren: tag is null");
				return false;
			}

			// The cast throws for a node that is not a ServiceElement. Only headings, subheadings
			// and rites can take children.
			ServiceElement element = (ServiceElement) node;
			return
				element.Role == Role.Heading ||
				element.Role == Role.Subheading ||
				element.Role == Role.Rite;
		}

		public override bool CanDropOnNode(INode dragNode, ref INode dropTarget) {
			if (dragNode == null) {
				return false;
			}

			// Is this happening on the service element tree of a content producer?
			if (EditMode && dropTarget is ServiceElement) {
				ServiceElement target = (ServiceElement) dropTarget;

				// Is this a drop from the Search / Results page?
				if (dragNode is Result && target.IsHymn) {
					return true;
				}
				
				// Is this a drop from the Content Tree Element page?
				if (dragNode.Tag is Element && target.IsCustom) {
					return true;
				}
			}

			// Review Software
			else if (LayoutMode) {
				// Roles
				if (dragNode.Tag is Role) {
					return true;
				}

				// Rites
				if (dragNode.Tag is Rite) {
					return true;
				}

			    // Regular reordering
				return base.CanDropOnNode(dragNode, ref dropTarget);
			}

			return false;
		}

		// Test the ok to delete event
		protected override bool CanDeleteNode(INode node, bool prompt) {
			// Editors should only delete when they know what they are doing.
			if (!LayoutMode) {
				return false;
			}

			ServiceOutlineCancelEventArgs e = new ServiceOutlineCancelEventArgs(node, node as ServiceElement, false);
			if (BeforeDeleteElement != null) BeforeDeleteElement(this, e);
			return !e.Cancel;
		}

		protected override void OnDragDrop(RENVATRA.Dialogs.CustomDragDropEventArgs e) {
			// Is this happening on the service element tree of the web-based content producer?
			if (EditMode && e.DropTarget is ServiceElement) {
				ServiceElement target = (ServiceElement) e.DropTarget;

				// Is this a drop from the Search / Results page?
				if (e.DragNode is Result) {
					DropResult((Result) e.DragNode, target);
					return;
				}
				
				// Is this a drop from the Content Tree Element page?
				if (e.DragNode.Tag is Element) {
					DropElement((Element) e.DragNode.Tag, target);
					return;
				}
			}

			// Review Software
			else if (LayoutMode) {
				// Rites
				if (e.DragNode.Tag is Rite) {
					InsertRite((Rite) e.DragNode.Tag, e.DropTarget, e.DropAction);
					return;
				}

				// Roles
				if (e.DragNode.Tag is Role) {
					InsertRole((Role) e.DragNode.Tag, e.DropTarget, e.DropAction);
					return;
				}

				// Regular reordering
				base.OnDragDrop(e);
			}
		}

		private void DropResult(Result result, ServiceElement target) {
			// The event is raised and the target selected only when SetPackage reports success.
			// The package is cloned first, so the target does not hold the result's own package
			// object.
			if (target.SetPackage(((Package) result.HymnPackage).Clone())) {
				OnElementPackageSetByDrop(new ServiceOutlineEventArgs(target, target));
				this.SelectedNode = target;
			}
		}

		private void DropElement(Element element, ServiceElement target) {
			if (target.SetPackage(new ElementPackage(element))) {
				OnElementPackageSetByDrop(new ServiceOutlineEventArgs(target, target));
				this.SelectedNode = target;
			}
		}

		private ServiceElement InsertRole(Role role, INode nodeTarget, RENVATRA.Dialogs.DropAction action) {
			ServiceElement element = ServiceElement.FromRole(role);

			InsertNode(element, nodeTarget, action);
			SelectedNode = element;
			ScrollToNode(element);
			return element;
		}

		private ServiceElement InsertRite(Rite rite, INode nodeTarget, RENVATRA.Dialogs.DropAction action) {
			using (IncludeRiteDialog dialog = new IncludeRiteDialog()) {
				#region Get answer.. cancel or create service elements

				// Cancelling the dialog inserts nothing and returns null.
				if (dialog.ShowDialog() == DialogResult.Cancel) {
					return null;
				}

				return InsertRite(rite, nodeTarget, action, dialog.TitleOnly);

				#endregion
			}
		}

		private ServiceElement InsertRite(Rite rite, INode nodeTarget, RENVATRA.Dialogs.DropAction action, bool titleOnly) {
			RiteElement riteElement = rite.rootElement;

			ServiceElement element;
			// With titleOnly, a single empty element carrying the rite's name and page number is
			// inserted. Otherwise the whole rite element tree is built.
			if (titleOnly) {
				element = ServiceElement.FromRole(Role.Empty);
				element.ContentSource = ContentSource.Rite;
				element.TextMusic = LANROTOR.Recordsets.TextMusic.Text;
				element.Name = riteElement.Name;
				element.PageNumber = rite.rootElement.PageNumber;
			}
			else {
				element = ServiceElement.FromRiteElement(riteElement);
			}

			InsertNode(element, nodeTarget, action);
			SelectedNode = element;
			ScrollToNode(element);
			return element;
		}

		protected void OnElementPackageSetByDrop(ServiceOutlineEventArgs e) {
			if (ElementPackageSetByDrop != null) ElementPackageSetByDrop(this, e);
		}

		protected override Rectangle GetInsertionPoint(DragEventArgs e, INode dropTarget, Point mouse) {
			// The hint target is cleared on every call, so a hint from an earlier drag position is
			// never drawn over a plain insertion line.
			nHint = null;
			Rectangle insertionPoint = base.GetInsertionPoint(e, dropTarget, mouse);

			// A hint takes the place of the insertion line only when the drag allows Link, the
			// outline is in Edit mode, and the target accepts the dragged item.
			if ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link && EditMode && dropTarget is ServiceElement) {

				ServiceElement target = (ServiceElement) dropTarget;
				INode node = GetDragNode(e);

				// Is this a drop from the Search / Results page?
				if (node is Result && target.IsHymn) {
					Result result = (Result) node;
					insertionPoint = GetTextBounds(dropTarget);
					int dx = (int) (12 * RENVATRA.Utilities.AutoScaleFactor.Width);
					int dy = (int) (14 * RENVATRA.Utilities.AutoScaleFactor.Height);
					insertionPoint.X += dx;
					insertionPoint.Width -= dx;
					insertionPoint.Y += dy;
					insertionPoint.Height -= dy;
					nHint = dropTarget;
					hint = result.hymn.name;
				}
				
				// Is this a drop from the Content Tree Element page?
				else if (node.Tag is Element && target.IsCustom) {
					Element element = (Element) node.Tag;
					insertionPoint = GetTextBounds(dropTarget);
					int dx = (int) (12 * RENVATRA.Utilities.AutoScaleFactor.Width);
					int dy = (int) (14 * RENVATRA.Utilities.AutoScaleFactor.Height);
					insertionPoint.X += dx;
					insertionPoint.Width -= dx;
					insertionPoint.Y += dy;
					insertionPoint.Height -= dy;
					nHint = dropTarget;
					hint = element.name;
				}
			}

			return insertionPoint;
		}

		protected override void DrawInsertionPoint(Graphics graphics, InsertionPoint ip, Rectangle newInsertionBounds) {
			if (newInsertionBounds.Equals(Rectangle.Empty)) {
				return;
			}

			if (nHint != null) {
				// While a hint is active it replaces the base insertion marker. Empty bounds mean
				// nothing is drawn at all.
				DrawHint((ServiceElement) nHint, graphics, true, newInsertionBounds, hint);
			}
			else {
				base.DrawInsertionPoint(graphics, ip, newInsertionBounds);
			}
		}

		private void DrawHint(ServiceElement element, Graphics graphics, bool isDragOver, Rectangle hintBounds, string hint) {
			Font font = null;
			try {
				// Draw the background
				Brush brush = brushBackground;
				// The hint background follows the same selected and hover states as the row, so
				// the hint blends with its row.
				if (element == nSelected) {
					if (element == nMouseOver) {
						brush = CustomBrushes.HighlightOnSelection;
					}
					else {
						brush = CustomBrushes.Selection;
					}
				}
				else if (element == nMouseOver) {
					brush = CustomBrushes.HighlightOnWhite;
				}
				graphics.FillRectangle(brush, hintBounds);

				// Draw the icon
				Image icon = element.IsEmpty ? todo : done;
				if (icon != null) {
					graphics.DrawImage(icon,
						new Rectangle(hintBounds.X - (int) (10 * RENVATRA.Utilities.AutoScaleFactor.Width), hintBounds.Y + (int) RENVATRA.Utilities.AutoScaleFactor.Height, (int) (icon.Width * RENVATRA.Utilities.AutoScaleFactor.Width), (int) (icon.Height * RENVATRA.Utilities.AutoScaleFactor.Height)),
						new Rectangle(0, 0, icon.Width, icon.Height),
						GraphicsUnit.Pixel);
				}

				// Write the hint
				if (!isDragOver) {
					// A font is created on every call and disposed in the finally block. During a
					// drag the hint is drawn bold and red to show what the drop would set.
					font = new Font("Arial", 7.5f, FontStyle.Regular);
					brush = Brushes.Black;
				}
				else {
					font = new Font("Arial", 7.5f, FontStyle.Bold);
					brush = Brushes.Red;
				}
				graphics.DrawString(hint, font, brush, hintBounds);
			}
			finally {
				if (font != null) font.Dispose();
			}
		}

		private string GetHint(ServiceElement element) {
			if (element == null) {
				return "";
			}

			// Get the current name if there is one
			string suggestion = element.Package == null ? "" : element.Package.Name;
			if (suggestion.Length == 0) {
				switch (element.ContentSource) {
					case ContentSource.Hymnody:
						suggestion = "TODO: Find a hymn";
						break;

					case ContentSource.RiteAction:
					case ContentSource.PlaceHolder:
						suggestion = "TODO: Select content";
						break;

					case ContentSource.LessonTheme:
						suggestion = "TODO: Pick a";
						switch (element.Name.ToLower()[0]) {
							case 'a':
							case 'e':
							case 'i':
							case 'o':
							case 'u':
								suggestion += "n";
								break;
						}
						suggestion += " " + element.Name;
						break;

					case ContentSource.Collect:
						suggestion = "TODO: Choose a collect";
						break;
				}
			}

			return suggestion;
		}

		#endregion

		#region Callbacks

		private void Nodes_AfterElementContentChanged(object sender, ServiceElementEventArgs e) {
			// Content changes are ignored while drawing is disabled. Those elements keep their old
			// height and visibility until they are processed again.
			if (!disableDrawing) {
				ProcessElement(e.ServiceElement);
				RefreshNode(e.ServiceElement);
			}
		}

		#endregion

		#region Implementation

		private static Image todo;
		private static Image done;

		private ServiceOutlineMode mode;
		private readonly Font headingFont;
		private readonly Font rubricFont;
		private readonly Font editableFont;
		private readonly Brush headingBrush;
		private readonly Brush rubricBrush, disabledHeadingBrush, disabledRubricBrush;
		private readonly Brush whitewashBrush;
		private readonly StringFormat rubricFormat;
		private bool disableDrawing;
		private INode nHint;
		private string hint = "";
		
		#endregion
	}
}
