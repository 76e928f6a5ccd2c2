/*
 * An owner-drawn, scrollable tree control. Nodes are rendered into an off-screen bitmap that sits
 * on an inner Canvas surface, and that surface is hosted in this auto-scrolling user control; a
 * paint only copies the needed part of the bitmap. Mouse handlers on the surface keep track of
 * which node is hovered, pressed, under a handle or under a check box, and repaint only the nodes
 * whose state changed through RefreshNodes. HardRefresh resizes the surface to fit the content and
 * forces every node to be redrawn. BeginUpdate and EndUpdate nest through a counter that ignores
 * input and defers layout while the image is shown greyed. Dragging turns a held press into a
 * native image-list drag, places insertion markers by where the pointer sits inside the target,
 * and either reorders nodes within the tree or raises DragDrop. Label edits overlay a TextBox and
 * install a keyboard hook for Enter and Escape.
 */
namespace RENVATRA.Dialogs
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Drawing.Text;
	using System.Diagnostics;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	public class CustomTreeView2 : CustomUserControl
	{
		#region Defs

		/// <summary>
		/// Minimum number of milliseconds between two automatic scroll steps during a drag;
		/// ScrollOnDrag returns early when less time than this has passed since lastScroll.
		/// </summary>
		private const int ScrollTimeOut = 35;
		/// <summary>
		/// Height in pixels of the bands at the top and bottom of the client area where hovering
		/// during a drag scrolls the view; it is also the height of the strip repainted after each
		/// scroll step.
		/// </summary>
		private const int ScrollZone = 30;

		private delegate void RefreshNodesDelegate(INode[] nodes);

		/// <summary>
		/// Locks down the alignment values usable on the 
		/// <see cref="CustomTreeView2.HandlesAlignment"/> property.
		/// </summary>
		public enum VerticalAlignment
		{
			/// <summary>
			/// The top of the handle is peer to the top of the label.
			/// </summary>
			Top,
			/// <summary>
			/// The middle of the handle is peer to the middle of the label.
			/// </summary>
			Center,
			/// <summary>
			/// The bottom of the handle is peer to the bottom of the label.
			/// </summary>
			Bottom,
			/// <summary>
			/// Shares the value of Center, so either name selects the centred layout and any switch
			/// case on Center also matches Middle.
			/// </summary>
			Middle = Center
		};

		/// <summary>
		/// Describes where a dragged node is about to be dropped.
		/// </summary>
		protected class InsertionPoint
		{
			/// <summary>
			/// The drag event that was being handled when the marker was recorded; set by
			/// DrawInsertionPointInternal.
			/// </summary>
			public DragEventArgs DragEventArgs;
			/// <summary>
			/// Node passed in as the target when the marker was recorded; null when the tree has no
			/// nodes.
			/// </summary>
			public INode DropTarget;
		}

		#endregion

		#region Vars

		/// <summary>
		/// Drives the temporary highlight: HighlightNode starts it at 3000 ms, and its tick clears
		/// the highlight and stops it.
		/// </summary>
		private System.Windows.Forms.Timer timerBlink;
		/// <summary>
		/// Child Canvas that all nodes are painted on and that receives every mouse, key and drag
		/// event; HardRefresh sizes it to the content, so scrolling this control moves it under the
		/// client area.
		/// </summary>
		protected internal Canvas surface;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// When true, a left click anywhere on a node that shows a check box or radio button
		/// changes its check state, not only a click inside GetCheckBounds.
		/// </summary>
		private bool entireNodeChecks							= false;
		/// <summary>
		/// When true, pressing anywhere on a draggable node arms the grab timer; otherwise the
		/// press must fall inside the measured text bounds.
		/// </summary>
		private bool entireNodeDrags							= false;
		private bool enableDelete								= true;
		private bool enableDrag									= true;
		/// <summary>
		/// When true, assigning the node that is already selected to SelectedNode returns without
		/// raising BeforeSelect or AfterSelect.
		/// </summary>
		private bool eventOnlyOnNewSelection					= false;
		/// <summary>
		/// Tells surface_Paint to redraw every node into the buffer before copying it; set when the
		/// buffer is recreated or when HardRefresh finds the surface size unchanged.
		/// </summary>
		private bool hardRefresh								= false;
		private INodeCollection nodes							= null;
		private bool ownerDraw									= false;
		private bool scrollOnSelection							= false;
		private CustomTreeView2.VerticalAlignment handlesAlignment = CustomTreeView2.VerticalAlignment.Center;
		private CustomTreeView2.VerticalAlignment textAlignment	= CustomTreeView2.VerticalAlignment.Top;
		private int itemHeight									= 16;
		private int itemIndent									= 8;
		private bool labelEdit									= true;
		private bool useHand									= false;
		/// <summary>
		/// Chooses what expands or collapses a node on a click: only its handle, anywhere on the
		/// node, or nothing at all.
		/// </summary>
		private NodeToggleAgent nodeToggleAgent					= NodeToggleAgent.Handles;
		private CustomDrawing drawing							= CustomDrawing.MatchSystem;

		/// <summary>
		/// Interaction state that PaintNode reads to pick each node's look. Each field holds at
		/// most one node, and whenever one changes the old node and the new node are both
		/// repainted.
		/// </summary>
		protected INode nMouseOver								= null;
		protected INode nMouseDown								= null;
		protected INode nHandleOver								= null;
		protected INode nCheckOver								= null;
		protected INode nHighlight								= null;
		protected INode nSelected								= null;
		/// <summary>
		/// Node that has been held past timerGrab's interval; while it is set, hover highlighting
		/// is suppressed and the next mouse move starts the drag.
		/// </summary>
		private INode nMouseGrab								= null;
		/// <summary>
		/// Node under the pointer during the current drag; OnDragDrop hands it to the drop events
		/// as the target.
		/// </summary>
		private INode nDragOver									= null;

		/// <summary>
		/// Only Left is read, as the starting x of every node in GetLeftOfNode.
		/// </summary>
		private Padding margin									= new Padding( 3 );

		private bool scrollOnDrag								= true;
		private bool showButtons								= true;
		private YesNoAuto showHandles							= YesNoAuto.Auto;
		private bool showHorizontalScrollbar					= true;
		/// <summary>
		/// Where a pending drop goes relative to its target. GetInsertionPoint writes it on each
		/// drag-over, and OnDragDrop and DrawInsertionPoint read it.
		/// </summary>
		private DropAction dropAction							= DropAction.None;
		/// <summary>
		/// Non-null while an insertion marker is shown. insertionBounds is the marker's rectangle
		/// in surface coordinates and is Empty when no marker is shown.
		/// </summary>
		protected CustomTreeView2.InsertionPoint insertionPoint	= null;
		protected internal Brush brushBackground				= null;
		protected internal Brush brushForeground				= null;
		protected Rectangle insertionBounds						= Rectangle.Empty;
		/// <summary>
		/// A shared stock pen, so Dispose leaves it alone, unlike penHandleDisabled, which this
		/// control creates.
		/// </summary>
		internal Pen penHandleEnabled							= Pens.Black;
		internal Pen penHandleDisabled							= null;
		/// <summary>
		/// Off-screen bitmap the same size as the surface that holds the rendered nodes;
		/// surface_Resize discards it and the next paint recreates it.
		/// </summary>
		protected Bitmap buffer									= null;
		private Image insertionPointImage						= null;
		private Image insertionPointBackwardsImage				= null;
		internal RadioButtonDrawer radioButtonDrawer			= null;
		internal CheckBoxDrawer checkBoxDrawer					= null;
		
		/// <summary>
		/// Tab stops, trimming and line alignment are set in the constructor and by TextAlignment;
		/// node drawing reaches it through the StringFormat property.
		/// </summary>
		private StringFormat format								= new StringFormat();

		// used only for mouse motions
		private Point grabPoint									= Point.Empty;

		/// <summary>
		/// Whether paints during an update draw the buffer at half opacity; only the outermost
		/// BeginUpdate call captures it.
		/// </summary>
		private bool disableDuringUpdate						= true;

		private System.Windows.Forms.TextBox textLabel;
		private System.Windows.Forms.ImageList imageListDrag;
		private System.Windows.Forms.Timer timerGrab;
		private System.Windows.Forms.Timer timerClick;
		/// <summary>
		/// Installed only while a label edit is open, so that Enter and Escape are seen before the
		/// text box handles them.
		/// </summary>
		private KeyboardHook keyboardHook						= null;
		/// <summary>
		/// Nesting depth of BeginUpdate calls. While it is above zero, mouse input is ignored,
		/// HardRefresh does nothing and paints may be greyed.
		/// </summary>
		private int duringUpdate								= 0;
		/// <summary>
		/// Set by a double click and consumed by the next mouse up, so releasing the button after a
		/// double click does not open the label editor.
		/// </summary>
		private bool recentDoubleClick							= false;
		private bool hasPaintedOnceAfterDisable					= false;

		/// <summary>
		/// Time of the last drag-scroll step. It starts at tick zero, so the first step is never
		/// throttled.
		/// </summary>
		private DateTime lastScroll								= new DateTime(0);

		private bool allowReorder								= false;
		/// <summary>
		/// True when the top-level count differs from the total count, meaning some node has
		/// children; under YesNoAuto.Auto this decides whether handles are shown.
		/// </summary>
		private bool anyChildren								= false;
		private bool canNodesHaveChildren						= true;
		/// <summary>
		/// Nodes handed from RefreshNodes to RefreshNodesInternal, which takes no arguments so that
		/// it can be invoked through a MethodInvoker.
		/// </summary>
		private INode[] refreshNodes							= null;
		/// <summary>
		/// True after a left click until timerClick ticks (900 ms); a following click on the
		/// already selected node inside that window opens the label editor.
		/// </summary>
		private bool allowLabelEdit								= false;
		private INode nodeInEdit								= null;
		/// <summary>
		/// While true, INodeCollection_Changed ignores notifications; OnDragReorder sets it around
		/// removing the dragged node.
		/// </summary>
		private bool suspectChanged								= false;

		#endregion

		#region Constructor

		public CustomTreeView2()
		{
			// Goes through SetNodes before InitializeComponent has run. HardRefresh returns early
			// because surface is still null, and the empty collection is still attached to this
			// tree.
			this.Nodes = new CustomNodeCollection();

			// Call designer generated code.
			InitializeComponent();

			// Sizes are scaled by Utilities.AutoScaleFactor in the layout code rather than by
			// WinForms auto-scaling.
			AutoScaleMode = AutoScaleMode.None;

			this.surface.Width = this.ClientSize.Width;
			// The check box side is 14 px scaled; radio buttons share the size because
			// GetCheckBounds reads only checkBoxDrawer for both kinds.
			checkBoxDrawer.Size = new Size( (int) (14.0F * Utilities.AutoScaleFactor.Width), (int) (14.0F * Utilities.AutoScaleFactor.Height) );
			radioButtonDrawer.Size = checkBoxDrawer.Size;

			// A disabled tree uses the Control colour; OnEnabledChanged keeps this in step later.
			BackColor = ( this.Enabled ? SystemColors.Window : SystemColors.Control );

			// BackColor and ForeColor changes replace these brushes in the overrides below, so
			// both must stay non-null for painting.
			this.brushBackground			= new SolidBrush( this.BackColor );
			this.brushForeground			= new SolidBrush( this.ForeColor );
			this.penHandleDisabled			= new Pen( Color.FromArgb( 48, 0, 0, 0 ) );

			// Attach the mouse event handler that will respond to the wheel being rolled.
			surface.MouseWheel				+= new MouseEventHandler( surface_MouseWheel );
			Assembly asm					= Assembly.GetAssembly( typeof(CustomTreeView2) );
			// The first image marks Before, After, First and Last positions; the second is drawn
			// only for Under drops.
			this.insertionPointImage		= Utilities.FromResource( asm, "RENVATRA.Resources.insertion.ico" );
			this.insertionPointBackwardsImage = Utilities.FromResource( asm, "RENVATRA.Resources.insertion2.ico" );

			// Set the tab width to something other than default.
			float[] tabs					= new float[] { 20, 40, 60, 80, 100 };
			format.SetTabStops( 0, tabs );
			// NoWrap keeps each label on one line, and EllipsisWord cuts a long label at a word
			// boundary with an ellipsis.
			format.FormatFlags				= StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap;
			format.Trimming					= StringTrimming.EllipsisWord;

			// Used to process special keyboard messages.
			this.keyboardHook				= new KeyboardHook();
			// The handler sees keys only while BeginEdit has installed the hook.
			this.keyboardHook.KeyDown		+= new KeyboardHookEventHandler( keyboardHook_KeyDown );
		}

		#endregion

		#region Designer Generated Code

		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerBlink = new System.Windows.Forms.Timer(this.components);
			this.surface = new Canvas();
			this.radioButtonDrawer = new RadioButtonDrawer();
			this.checkBoxDrawer = new CheckBoxDrawer();
			this.textLabel = new System.Windows.Forms.TextBox();
			this.imageListDrag = new System.Windows.Forms.ImageList(this.components);
			this.timerGrab = new System.Windows.Forms.Timer(this.components);
			this.timerClick = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timerBlink
			// 
			this.timerBlink.Tick += new System.EventHandler(this.timerBlink_Tick);
			// 
			// surface
			// 
			this.surface.AllowDrop = true;
			this.surface.Location = new System.Drawing.Point(0, 0);
			this.surface.Margin = new System.Windows.Forms.Padding(0);
			this.surface.Name = "surface";
			this.surface.Size = new System.Drawing.Size(132, 83);
			this.surface.TabIndex = 0;
			this.surface.Text = "surface1";
			this.surface.MouseLeave += new System.EventHandler(this.surface_MouseLeave);
			this.surface.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.surface_QueryContinueDrag);
			this.surface.DragOver += new System.Windows.Forms.DragEventHandler(this.surface_DragOver);
			this.surface.MouseDown += new System.Windows.Forms.MouseEventHandler(this.surface_MouseDown);
			this.surface.MouseMove += new System.Windows.Forms.MouseEventHandler(this.surface_MouseMove);
			this.surface.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.surface_MouseDoubleClick);
			this.surface.DragDrop += new System.Windows.Forms.DragEventHandler(this.surface_DragDrop);
			this.surface.Resize += new System.EventHandler(this.surface_Resize);
			this.surface.KeyUp += new System.Windows.Forms.KeyEventHandler(this.surface_KeyUp);
			this.surface.Paint += new System.Windows.Forms.PaintEventHandler(this.surface_Paint);
			this.surface.MouseUp += new System.Windows.Forms.MouseEventHandler(this.surface_MouseUp);
			this.surface.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.surface_GiveFeedback);
			this.surface.DragLeave += new System.EventHandler(this.surface_DragLeave);
			// 
			// radioButtonDrawer
			// 
			this.radioButtonDrawer.BackColor = System.Drawing.Color.Transparent;
			this.radioButtonDrawer.Location = new System.Drawing.Point(0, 0);
			this.radioButtonDrawer.Name = "radioButtonDrawer";
			this.radioButtonDrawer.Size = new System.Drawing.Size(14, 14);
			this.radioButtonDrawer.State = System.Windows.Forms.VisualStyles.RadioButtonState.UncheckedNormal;
			this.radioButtonDrawer.TabIndex = 2;
			this.radioButtonDrawer.Visible = false;
			// 
			// checkBoxDrawer
			// 
			this.checkBoxDrawer.Location = new System.Drawing.Point(0, 15);
			this.checkBoxDrawer.Name = "checkBoxDrawer";
			this.checkBoxDrawer.Size = new System.Drawing.Size(14, 14);
			this.checkBoxDrawer.State = System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
			this.checkBoxDrawer.TabIndex = 3;
			this.checkBoxDrawer.Visible = false;
			// 
			// textLabel
			// 
			this.textLabel.AcceptsReturn = true;
			this.textLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textLabel.Location = new System.Drawing.Point(12, 53);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(100, 20);
			this.textLabel.TabIndex = 4;
			this.textLabel.Visible = false;
			this.textLabel.Leave += new System.EventHandler(this.textLabel_Leave);
			this.textLabel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textLabel_KeyPress);
			// 
			// imageListDrag
			// 
			this.imageListDrag.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListDrag.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListDrag.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// timerGrab
			// 
			this.timerGrab.Interval = 125;
			this.timerGrab.Tick += new System.EventHandler(this.timerGrab_Tick);
			// 
			// timerClick
			// 
			this.timerClick.Interval = 900;
			this.timerClick.Tick += new System.EventHandler(this.timerClick_Tick);
			// 
			// CustomTreeView2
			// 
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Controls.Add(this.surface);
			this.Controls.Add(this.textLabel);
			this.Controls.Add(this.checkBoxDrawer);
			this.Controls.Add(this.radioButtonDrawer);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "CustomTreeView2";
			this.Size = new System.Drawing.Size(151, 134);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Unhooks and disposes the keyboard hook, the brushes and the disabled-handle pen;
		/// components owns the timers and the drag image list, so disposing it releases those too.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing ) {
				if ( keyboardHook != null ) {
					this.keyboardHook.KeyDown -= new KeyboardHookEventHandler( keyboardHook_KeyDown );
					keyboardHook.Dispose();
					keyboardHook					= null;
				}

				if ( this.brushBackground != null ) {
					this.brushBackground.Dispose();
				}

				if ( this.brushForeground != null ) {
					this.brushForeground.Dispose();
				}

				if ( this.penHandleDisabled != null ) {
					this.penHandleDisabled.Dispose();
				}

				if ( components != null ) {
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Events

		// AfterHighlight
		public event CustomTreeViewEventHandler AfterHighlight;

		// AfterLabelEdit
		public event AfterNodeLabelEditEventHandler AfterLabelEdit;

		// AfterSelect
		public event EventHandler AfterSelect;

		// BeforeDelete
		public event CustomTreeViewCancelEventHandler BeforeDelete;

		// BeforeHighlight
		public event CustomTreeViewCancelEventHandler BeforeHighlight;

		// BeforeLabelEdit
		public event BeforeNodeLabelEditEventHandler BeforeLabelEdit;

		// BeforeSelect
		public event CustomTreeViewCancelEventHandler BeforeSelect;

		// ContextMenu
		public event CustomTreeViewEventHandler ContextMenu;

		// DragHover
		public event CustomDragDropEventHandler DragHover;

		// DrawNode
		public event DrawNodeEventHandler2 DrawNode;

		// DoubleClick
		public event CustomTreeViewEventHandler DoubleClick;

		// LinkClicked
		public event CustomTreeViewEventHandler LinkClicked;

		// NodeChecked
		public event CustomTreeViewEventHandler NodeChecked;

		// NodeCollectionChanged
		public event EventHandler NodeCollectionChanged;

		// NodesSet
		public event EventHandler NodesSet;

		// Reorder
		public event EventHandler Reorder;

		// CanDrop
		public event CustomTreeViewCanDropEventHandler CanDrop;

		// DragDrop
		public event CustomDragDropEventHandler DragDrop;

		#endregion

		#region Properties

		/// <summary>
		/// Counts nodes at every depth through the collection, and returns 0 when no collection is
		/// attached.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public int CountAll
		{
			get
			{
				if ( this.Nodes == null ) {
					return 0;
				}
				return Nodes.CountAll;
			}
		}

		public CustomDrawing Drawing
		{
			get { return drawing; }
			set
			{
				// Only an actual change triggers the full relayout and redraw.
				if ( drawing != value ) {
					drawing = value;
					this.HardRefresh();
				}
			}
		}

		public bool EnableDrag
		{
			get { return enableDrag; }
			set { enableDrag = value; }
		}

		protected bool EnableScrollOnDrag
		{
			get { return scrollOnDrag; }
			set { scrollOnDrag = value; }
		}

		public bool EntireNodeChecks
		{
			get { return entireNodeChecks; }
			set { entireNodeChecks = value; }
		}

		public bool EntireNodeDrags
		{
			get { return entireNodeDrags; }
			set { entireNodeDrags = value; }
		}

		protected bool EnableDelete
		{
			get { return enableDelete; }
			set { enableDelete = value; }
		}

		public VerticalAlignment HandlesAlignment
		{
			get
			{
				return this.handlesAlignment;
			}
			set
			{
				if ( this.handlesAlignment != value ) {
					this.handlesAlignment = value;
					this.Refresh();
				}
			}
		}

		public int ItemHeight
		{
			get { return itemHeight; }
			// The stored value is unscaled; ItemHeightInternal applies the scale factor.
			set { if ( itemHeight != value ) { itemHeight = value; HardRefresh(); } }
		}

		public int ItemIndent
		{
			get { return itemIndent; }
			set { if ( itemIndent != value ) { itemIndent = value; HardRefresh(); } }
		}

		public bool LabelEdit
		{
			get { return labelEdit; }
			set { labelEdit = value; }
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public INodeCollection Nodes
		{
			get { return nodes; }
			set { SetNodes( value, null ); }
		}

		public bool OwnerDraw
		{
			get { return ownerDraw; }
			set { ownerDraw = value; }
		}

		public bool ScrollOnSelection
		{
			get { return scrollOnSelection; }
			set { scrollOnSelection = value; }
		}

		public bool ShowButtons
		{
			get { return showButtons; }
			set { showButtons = value; }
		}

		public YesNoAuto ShowHandles
		{
			get { return showHandles; }
			set { if ( showHandles != value ) { showHandles = value; HardRefresh(); } }
		}

		public bool ShowHorizontalScrollbar
		{
			get { return showHorizontalScrollbar; }
			set
			{
				if ( showHorizontalScrollbar != value ) {
					showHorizontalScrollbar		= value;
					// The counter is raised while the dock style changes, so any HardRefresh
					// reached meanwhile returns at once; the explicit HardRefresh afterwards sizes
					// the surface a single time.
					++duringUpdate;
					if ( value ) {
						// Undocked, the surface can grow wider than the client and scroll
						// horizontally; docked to the top, layout holds its width to the client
						// and only its height follows the content.
						surface.Dock				= DockStyle.None;
					}
					else {
						surface.Dock				= DockStyle.Top;
					}
					--duringUpdate;
					HardRefresh();
				}
			}
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public StringFormat StringFormat
		{
			get { return format; }
		}

		public VerticalAlignment TextAlignment
		{
			get { return textAlignment; }
			set
			{
				if ( textAlignment != value ) {
					textAlignment				= value;
					switch ( value ) {
						// Top, and any value not listed, maps to Near.
						case VerticalAlignment.Center:	format.LineAlignment = StringAlignment.Center;	break;
						case VerticalAlignment.Bottom:	format.LineAlignment = StringAlignment.Far;		break;
						default:						format.LineAlignment = StringAlignment.Near;	break;
					}
					this.Refresh();
				}
			}
		}

		protected bool UseHandCursor
		{
			get { return useHand; }
			set { useHand = value; }
		}

		protected bool DuringUpdate
		{
			get { return duringUpdate > 0; }
		}

		public NodeToggleAgent Toggle
		{
			get { return nodeToggleAgent; }
			set { nodeToggleAgent = value; }
		}

		public bool AllowSelectionOfInvisibleNodes
		{
			get { return this.allowSelectionOfInvisibleNodes; }
			set { this.allowSelectionOfInvisibleNodes = value; }
		}

		protected internal bool ShowingHandles
		{
			// Yes always shows handles, Auto shows them only when some node has children, and No
			// never does.
			get { return ( showHandles == YesNoAuto.Yes || ( showHandles == YesNoAuto.Auto && anyChildren ) ); }
		}

		public bool AllowReorder
		{
			get { return this.allowReorder; }
			set
			{
				// Enabling reorder also turns on dropping and dragging, since both are needed;
				// disabling it leaves those settings unchanged.
				this.allowReorder = value;
				if ( value ) {
					AllowDrop = true;
					EnableDrag = true;
				}
			}
		}

		public bool CanNodesHaveChildren
		{
			get { return this.canNodesHaveChildren; }
			set { this.canNodesHaveChildren = value; }
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public INode SelectedNode
		{
			get { return nSelected; }
			set
			{
				// Requests are filtered first: a repeat when eventOnlyOnNewSelection is set, a
				// node from another tree, or an invisible node when that is not allowed are all
				// ignored without events. A null value clears the selection but still goes through
				// BeforeSelect, which can cancel it.
				if ( eventOnlyOnNewSelection && nSelected == value ) return;
				if ( value != null ) {
					if ( value.TreeView != this ) return;
					if ( !allowSelectionOfInvisibleNodes && !value.IsVisible ) return;
				}

				CustomTreeViewCancelEventArgs args = new CustomTreeViewCancelEventArgs( value, false );
				this.OnBeforeSelect( args );
				if ( args.Cancel ) return;

				if ( this.ScrollOnSelection ) {
					this.ScrollToNode( value );
				}
				// The previous node is repainted with the new one, so it loses its selected look
				// in the buffer.
				INode previous					= nSelected;
				nSelected						= value;
				this.RefreshNodes( value, previous );
				this.OnAfterSelect( EventArgs.Empty );
			}
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public int ScrollPos
		{
			// AutoScrollPosition reports negative offsets and is set with positive ones; negating
			// keeps ScrollPos positive. For example, after scrolling 40 px down the getter sees Y
			// = -40 and ScrollPos returns 40.
			get { return -this.AutoScrollPosition.Y; }
			set
			{
				Point position					= this.AutoScrollPosition;
				position.Y						= value;
				this.AutoScrollPosition			= position;
				this.SetSurfaceOffset();
			}
		}

		protected virtual int MinWidth
		{
			// The surface is never laid out narrower than this; by default that is the client
			// width.
			get { return this.ClientSize.Width; }
		}

		#endregion

		#region Handlers

		private void surface_KeyUp( object sender, KeyEventArgs e )
		{
			// Delete removes the selected node with a prompt, F2 opens the label editor, and Up
			// and Down move the selection among visible nodes.
			switch ( e.KeyData ) {
				case Keys.Delete:
					if ( !enableDelete ) break;
					this.DeleteNode( this.SelectedNode, true );
					break;

				case Keys.F2:
					if ( !this.LabelEdit ) break;
					this.BeginEdit( this.SelectedNode );
					break;

				case Keys.Up:
				{
					INode nextNode				= this.SelectedNode;
					// At the first visible node PreviousVisible yields null and the selection
					// stays where it is.
					if ( nextNode != null ) nextNode = nextNode.PreviousVisible;
					if ( nextNode == null ) break;
					this.SelectedNode			= nextNode;
					this.ScrollToNode( nextNode );
					break;
				}

				case Keys.Down:
				{
					INode nextNode				= this.SelectedNode;
					if ( nextNode != null ) nextNode = nextNode.NextVisible;
					if ( nextNode != null ) {
						this.SelectedNode		= nextNode;
						if ( !this.IsNodeVisible( nextNode ) ) {
							// Scrolls so the node's bottom lines up with the client bottom instead
							// of putting its top at the top. For example, a node ending at 260 in
							// a 200 px high client scrolls to 60.
							int newY			= nextNode.Bounds.Bottom - ClientSize.Height;
							this.AutoScrollPosition = new Point( 0, newY );
							this.SetSurfaceOffset();
						}
					}
					break;
				}

				case Keys.Right:
					break;
			}
		}

		private void surface_Paint( object sender, PaintEventArgs e )
		{
			try {
				// The buffer is created lazily at the surface size; a zero-sized surface is
				// skipped because a Bitmap cannot have a zero dimension.
				if ( buffer == null ) {
					if ( surface.Width == 0 || surface.Height == 0 ) return;
					buffer						= new Bitmap( surface.Width, surface.Height );
					hardRefresh					= true;
				}

				if ( hardRefresh ) {
					hardRefresh					= false;
					using ( Graphics graphics = Graphics.FromImage( buffer ) ) {
						graphics.FillRectangle( brushBackground, surface.ClientRectangle );
						if ( Nodes.Count > 0 ) {
							// Only top-level siblings are walked here. Each gets the running Top,
							// and an invisible node adds no height, so it shares its Top with the
							// next node.
							int top				= 0;
							for ( INode node = Nodes[0]; node != null; node = node.Next ) {
								node.Top		= top;
								if ( node.IsVisible ) {
									top			+= node.Height;
									this.PaintNode( graphics, node );
								}
							}
						}
					}
				}

				Rectangle clip					= e.ClipRectangle;
				// During an update the buffer is drawn with a colour matrix whose Matrix33 scales
				// alpha by 0.5, so nodes appear faded over the background fill.
				if ( duringUpdate > 0 && disableDuringUpdate ) {
					ImageAttributes attributes	= new ImageAttributes();
					ColorMatrix matrix			= new ColorMatrix();
					matrix.Matrix33				= 0.5F;
					attributes.SetColorMatrix( matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap );
					e.Graphics.FillRectangle( brushBackground, clip );
					e.Graphics.DrawImage( buffer, clip, clip.X, clip.Y, clip.Width, clip.Height, GraphicsUnit.Pixel, attributes );
				}
				else {
					// Copies the invalidated region one to one from the buffer.
					e.Graphics.DrawImage( buffer, clip, clip, GraphicsUnit.Pixel );
				}
				// The marker is drawn on the screen graphics after the buffer, so it is never
				// baked into the buffer and disappears on the next repaint once insertionPoint is
				// cleared.
				this.DrawInsertionPoint( e.Graphics, insertionPoint, insertionBounds );
			}
			catch ( Exception ex ) {
				// Paint errors are logged rather than thrown, so a failing node drawing cannot
				// break the message loop.
				DebugLog.WriteLine( "CustomTreeView2.surface_Paint: " + ex.Message );
				DebugLog.WriteLine( ex.StackTrace );
			}
		}

		private void surface_Resize( object sender, EventArgs e )
		{
			// A buffer whose size no longer matches the surface is dropped; the next paint
			// recreates it and sets hardRefresh for a full redraw.
			if ( buffer != null ) {
				buffer.Dispose();
				buffer							= null;
			}
			if ( this.Created ) {
				surface.Refresh();
			}
		}

		private void surface_MouseMove( object sender, MouseEventArgs e )
		{
			if ( duringUpdate > 0 || !this.Enabled ) return;

			Collection<INode> changed			= new Collection<INode>();
			// The hovered node is resolved in stages: handle hover, then check hover, then
			// highlight. A stage that claims the node clears overNode, so the node is hovered in
			// only one sense at a time.
			INode overNode						= this.GetNodeAt( e.X, e.Y );
			if ( nMouseGrab != null ) {
				// While a node is grabbed for dragging, nothing is treated as hovered.
				overNode						= null;
			}

			INode handleNode					= null;
			if ( overNode != null && overNode.Nodes.Count > 0 ) {
				Rectangle handleBounds			= this.GetHandleBounds( overNode );
				// The handle hit area is grown 4 px on every side, so an 8x8 handle becomes a
				// 16x16 target.
				handleBounds.Inflate( 4, 4 );
				if ( this.Toggle == NodeToggleAgent.EntireNode || ( this.Toggle == NodeToggleAgent.Handles && handleBounds.Contains( e.X, e.Y ) ) ) {
					handleNode					= overNode;
					overNode					= null;
				}
			}
			if ( nHandleOver != handleNode ) {
				changed.Add( nHandleOver );
				changed.Add( handleNode );
				nHandleOver						= handleNode;
			}

			INode checkNode						= null;
			// With no node under the pointer, checkNode stays null, which clears any previous
			// check hover.
			if ( overNode == null || overNode.ShowCheckBox || overNode.ShowRadioButton ) {
				if ( this.ShowButtons ) {
					if ( this.EntireNodeChecks ) {
						checkNode				= overNode;
					}
					else if ( this.GetCheckBounds( overNode, false ).Contains( e.X, e.Y ) ) {
						checkNode				= overNode;
						overNode				= null;
					}
				}
			}
			if ( nCheckOver != checkNode ) {
				// Duplicates are skipped so each node is repainted once; nulls can be added and
				// RefreshNodesInternal skips them.
				if ( !changed.Contains( nCheckOver ) ) changed.Add( nCheckOver );
				if ( !changed.Contains( checkNode ) ) changed.Add( checkNode );
				nCheckOver						= checkNode;
			}

			// BeforeHighlight subscribers can veto the hover highlight through CanHighlightNode.
			if ( !this.CanHighlightNode( overNode ) ) {
				overNode						= null;
			}
			if ( overNode != nMouseOver ) {
				if ( !changed.Contains( nMouseOver ) ) changed.Add( nMouseOver );
				if ( !changed.Contains( overNode ) ) changed.Add( overNode );
				nMouseOver						= overNode;
				this.OnAfterHighlight( new CustomTreeViewEventArgs( overNode ) );
			}

			if ( ( this.UseHandCursor && this.CanSelectNode( overNode ) ) || ( overNode != null && overNode.IsLink ) ) {
				this.Cursor						= Cursors.Hand;
			}
			else {
				this.Cursor						= Cursors.Default;
			}

			INode[] changedNodes				= new INode[changed.Count];
			for ( int i = 0; i < changed.Count; i++ ) {
				changedNodes[i]					= changed[i];
			}
			this.RefreshNodes( changedNodes );

			// Starts the modal drag from the original press point; DragNode clears nMouseGrab
			// first, so the drag starts only once.
			if ( nMouseGrab != null ) {
				this.DragNode( nMouseGrab, grabPoint );
			}
		}

		private void surface_MouseLeave( object sender, EventArgs e )
		{
			if ( duringUpdate > 0 || !this.Enabled ) return;

			if ( nMouseOver != null ) {
				INode n							= nMouseOver;
				nMouseOver						= null;
				this.RefreshNode( n );
				this.OnAfterHighlight( new CustomTreeViewEventArgs( nMouseOver ) );
			}
			this.Cursor							= Cursors.Default;
		}

		private void surface_MouseDown( object sender, MouseEventArgs e )
		{
			// Focus is taken even when input is ignored, so key events still go to the surface.
			surface.Focus();
			if ( duringUpdate > 0 || !this.Enabled ) return;

			INode node							= this.GetNodeAt( e.X, e.Y );
			if ( nMouseDown != node ) {
				INode previous					= nMouseDown;
				nMouseDown						= node;
				this.RefreshNodes( previous, nMouseDown );
			}

			if ( nMouseDown != null && this.CanDragNode( nMouseDown ) ) {
				// A drag begins only after the press is held for timerGrab's 125 ms; Tag records
				// the node so the tick can check that it is still the one pressed.
				if ( this.EntireNodeDrags || this.GetTextBounds( nMouseDown, true ).Contains( e.X, e.Y ) ) {
					grabPoint					= new Point( e.X, e.Y );
					timerGrab.Tag				= nMouseDown;
					timerGrab.Start();
					return;
				}
			}
			// Stopping here keeps an earlier armed press from turning into a grab.
			timerGrab.Stop();
		}

		private void timerGrab_Tick( object sender, EventArgs e )
		{
			// MouseUp clears nMouseDown, so a release before the tick leaves nothing grabbed; the
			// timer is one-shot either way.
			if ( timerGrab.Tag == nMouseDown ) {
				nMouseGrab						= nMouseDown;
			}
			timerGrab.Stop();
		}

		private void surface_MouseUp( object sender, MouseEventArgs e )
		{
			if ( duringUpdate > 0 || !this.Enabled ) return;

			// Press state is cleared and the node repainted before the hit test, so the pressed
			// look goes away even when the release lands elsewhere.
			INode downNode						= nMouseDown;
			nMouseDown							= null;
			this.RefreshNode( downNode );
			nMouseGrab							= null;
			bool wasDoubleClick					= recentDoubleClick;
			recentDoubleClick					= false;
			// Captures whether this click falls inside the window opened by the previous click,
			// before this click reopens the window.
			bool canEditLabel					= allowLabelEdit;

			INode node							= this.GetNodeAt( e.X, e.Y );
			if ( node == null ) return;
			// Press and release must be on the same node; releasing elsewhere after a press does
			// nothing.
			if ( downNode != node ) return;

			if ( e.Button == MouseButtons.Left ) {
				if ( this.LabelEdit ) {
					allowLabelEdit				= true;
					timerClick.Start();
				}

				if ( this.ShowButtons && ( node.ShowRadioButton || node.ShowCheckBox ) ) {
					// A click inside the check area sets a radio button or flips a check box, then
					// returns, so it neither toggles nor selects the node.
					if ( this.GetCheckBounds( node, false ).Contains( e.X, e.Y ) ) {
						if ( node.ShowRadioButton ) {
							node.IsChecked		= true;
						}
						else if ( node.ShowCheckBox ) {
							node.IsChecked		= !node.IsChecked;
						}
						return;
					}
					// With EntireNodeChecks the check state changes as well, but handling
					// continues on to toggling and selection.
					if ( this.EntireNodeChecks ) {
						if ( node.ShowRadioButton ) {
							node.IsChecked		= true;
						}
						else if ( node.ShowCheckBox ) {
							node.IsChecked		= !node.IsChecked;
						}
					}
				}

				if ( this.ShowingHandles ) {
					Rectangle handleBounds		= this.GetHandleBounds( node );
					handleBounds.Inflate( 4, 4 );
					// A click on the enlarged handle area toggles the node unless toggling is off,
					// and returns in both cases.
					if ( handleBounds.Contains( e.X, e.Y ) ) {
						if ( this.Toggle != NodeToggleAgent.None ) {
							node.Toggle();
						}
						return;
					}
				}

				// In EntireNode mode a click away from the handle also toggles, and processing
				// goes on to link and selection handling.
				if ( this.Toggle == NodeToggleAgent.EntireNode ) {
					node.Toggle();
				}

				if ( node.IsLink ) {
					this.OnLinkClicked( new CustomTreeViewEventArgs( node ) );
				}

				if ( this.CanSelectNode( node ) ) {
					// A second click on the selected node opens the editor only inside the click
					// window and not as the tail of a double click. For example: click, then click
					// again 500 ms later opens the editor; a double click does not.
					if ( this.SelectedNode == node ) {
						if ( !wasDoubleClick && this.LabelEdit && canEditLabel ) {
							this.BeginEdit( this.SelectedNode );
						}
						return;
					}
					this.SelectedNode			= node;
				}
			}
			else if ( e.Button == MouseButtons.Right && this.ContextMenu != null ) {
				this.ContextMenu( this, new CustomTreeViewEventArgs( node ) );
			}
		}

		private void surface_MouseDoubleClick( object sender, MouseEventArgs e )
		{
			// The flag suppresses label editing on the mouse up that follows; the event carries
			// the selected node, not the node under the pointer.
			recentDoubleClick					= true;
			this.OnDoubleClick( new CustomTreeViewEventArgs( nSelected ) );
		}

		private void timerClick_Tick( object sender, EventArgs e )
		{
			timerClick.Stop();
			// Closes the window in which a second click would start a label edit.
			allowLabelEdit						= false;
		}

		private void surface_DragDrop( object sender, DragEventArgs dea )
		{
			this.OnDragDrop( dea );
		}

		private void surface_DragOver( object sender, DragEventArgs e )
		{
			this.OnDragOver( e );
		}

		private void surface_GiveFeedback( object sender, GiveFeedbackEventArgs e )
		{
			// Moves the drag ghost image with the cursor, in screen coordinates.
			Point position						= Control.MousePosition;
			DragHelper.ImageList_DragMove( position.X, position.Y );
		}

		private void surface_QueryContinueDrag( object sender, QueryContinueDragEventArgs e )
		{
			Form form							= this.FindForm();
			// The drag is cancelled as soon as the pointer leaves the owning form's desktop
			// bounds.
			if ( !form.DesktopBounds.Contains( Control.MousePosition ) ) {
				e.Action						= DragAction.Cancel;
			}
		}

		private void surface_DragLeave( object sender, EventArgs e )
		{
			this.OnDragLeave( e );
		}

		private void surface_MouseWheel( object sender, MouseEventArgs e )
		{
			int position						= this.ScrollPos;
			// One wheel notch (Delta 120) moves the view 30 px; rolling away from the user gives a
			// positive Delta and scrolls up.
			position							-= e.Delta / 4;
			this.ScrollPos						= position;
		}

		private void timerBlink_Tick( object sender, EventArgs e )
		{
			this.ClearHighlightedNode();
		}

		private void textLabel_Leave( object sender, EventArgs e )
		{
			// Losing focus commits the edit instead of cancelling it.
			this.EndEdit( nodeInEdit, false );
		}

		private void textLabel_KeyPress( object sender, KeyPressEventArgs e )
		{
		}

		#endregion

		#region Overrides

		protected override void OnBackColorChanged( EventArgs e )
		{
			base.OnBackColorChanged( e );
			// The old brush is disposed before it is replaced; HardRefresh then repaints every
			// node with the new colour.
			if ( brushBackground != null ) {
				brushBackground.Dispose();
			}
			brushBackground						= new SolidBrush( this.BackColor );
			hasPaintedOnceAfterDisable			= false;
			this.HardRefresh();
		}

		protected override void OnForeColorChanged( EventArgs e )
		{
			base.OnForeColorChanged( e );
			if ( brushForeground != null ) {
				brushForeground.Dispose();
			}
			brushForeground						= new SolidBrush( this.ForeColor );
			hasPaintedOnceAfterDisable			= false;
			this.HardRefresh();
		}

		protected override void OnEnabledChanged( EventArgs e )
		{
			// Setting BackColor runs OnBackColorChanged, which rebuilds the brush and redraws
			// everything.
			this.BackColor						= ( this.Enabled ? SystemColors.Window : SystemColors.Control );
			base.OnEnabledChanged( e );
		}

		protected override void OnSizeChanged( EventArgs e )
		{
			// Only when the surface is not docked does its width depend on MinWidth, so it is
			// recomputed on resize.
			if ( this.ShowHorizontalScrollbar ) {
				this.HardRefresh();
			}
			base.OnSizeChanged( e );
		}

		protected override void OnDragDrop( DragEventArgs dea )
		{
			base.OnDragDrop( dea );
			// The marker is erased before anything else, so it does not stay on screen after the
			// drop.
			this.EraseInsertionPoint( false );

			// Built from the dropAction and the target recorded by the last drag-over; a drop
			// whose data carries no node is ignored.
			CustomDragDropEventArgs args		= new CustomDragDropEventArgs( dea, dropAction, nDragOver );
			if ( args.DragNode == null ) return;

			if ( args.DragNode.TreeView == this ) {
				// Drops from this tree need reorder enabled, and a node may not be dropped onto
				// one of its own descendants, which would move a subtree inside itself.
				if ( !allowReorder ) return;
				if ( args.DropTarget != null ) {
					for ( INode parent = args.DropTarget.Parent; parent != null; parent = parent.Parent ) {
						if ( args.DragNode == parent ) return;
					}
				}
				// Dropping a node onto itself only selects it.
				if ( args.DragNode == args.DropTarget ) {
					this.SelectedNode			= args.DragNode;
					return;
				}
				this.OnDragReorder( args );
				return;
			}

			// Nodes from elsewhere are passed to DragDrop subscribers.
			this.OnDragDrop( args );
		}

		protected override void OnDragOver( DragEventArgs e )
		{
			base.OnDragOver( e );
			// The event gives screen coordinates; converting to surface client coordinates already
			// accounts for scrolling, because the surface moves as the view scrolls.
			Point screenPoint					= new Point( e.X, e.Y );
			Point clientPoint					= surface.PointToClient( screenPoint );
			if ( this.EnableScrollOnDrag ) {
				this.ScrollOnDrag( clientPoint );
			}

			// An empty tree accepts any effect and shows the marker at a fixed spot near the top
			// left, with dropAction First.
			if ( Nodes.Count == 0 ) {
				e.Effect						= DragDropEffects.All;
				Rectangle firstBounds			= this.GetInsertionPoint( e, null, clientPoint );
				this.DrawInsertionPointInternal( e, null, firstBounds );
				nDragOver						= null;
				return;
			}

			// Over the trailing strip the lookup returns null, which GetInsertionPoint turns into
			// a Last drop after the final node.
			INode dropTarget					= this.GetNodeAt( clientPoint, true, false );
			if ( this.CanDropOnNode( e, ref dropTarget ) ) {
				e.Effect						= e.AllowedEffect;
				Rectangle newBounds				= this.GetInsertionPoint( e, dropTarget, clientPoint );
				// The marker is redrawn only when its rectangle changes, which avoids repainting
				// on every drag-over.
				if ( !insertionBounds.Equals( newBounds ) ) {
					this.DrawInsertionPointInternal( e, nDragOver, newBounds );
				}
			}
			else {
				e.Effect						= DragDropEffects.None;
				if ( !insertionBounds.Equals( Rectangle.Empty ) ) {
					// The ghost image is hidden while the old marker area repaints and is then
					// shown again.
					DragHelper.ImageList_DragShowNolock( false );
					this.EraseInsertionPoint( false );
					DragHelper.ImageList_DragShowNolock( true );
				}
			}

			// DragHover fires only when the node under the pointer changes.
			bool targetChanged					= ( nDragOver != dropTarget );
			nDragOver							= dropTarget;
			if ( targetChanged ) {
				this.OnDragHover( new CustomDragDropEventArgs( e, DropAction.None, nDragOver ) );
			}
		}

		protected override void OnDragLeave( EventArgs e )
		{
			base.OnDragLeave( e );
			// The ghost is hidden during the erase here because the drag is leaving the surface.
			this.EraseInsertionPoint( true );
		}

		protected override void OnScroll( ScrollEventArgs e )
		{
			// Keeps the surface offset in step after any scrollbar movement.
			this.SetSurfaceOffset();
		}

		#endregion

		#region Functions

		public virtual void BeginUpdate( bool disableDuringUpdate )
		{
			// The hovered and pressed nodes are captured before clearing, so the repaint draws
			// them in their plain state.
			INode[] refreshableNodes				= { nMouseOver, nMouseDown };
			nMouseOver								= null;
			nMouseDown								= null;
			nMouseGrab								= null;

			// Only the outermost call decides greying. For example, BeginUpdate(false) nested
			// inside BeginUpdate(true) still shows the faded image.
			if ( duringUpdate == 0 ) {
				this.disableDuringUpdate			= disableDuringUpdate;
			}

			++this.duringUpdate;

			this.RefreshNodes( refreshableNodes );
			// A full repaint right away shows the greyed image while the update runs.
			this.Refresh();
		}

		public void BeginUpdate()
		{
			this.BeginUpdate( true );
		}

		public void ClearHighlightedNode()
		{
			if ( nHighlight != null ) {
				INode n						= nHighlight;
				nHighlight					= null;
				this.RefreshNode( n );
			}

			// The timer is stopped even when nothing was highlighted, so a pending tick cannot
			// fire later.
			timerBlink.Stop();
		}

		public void DeleteNode( INode node, bool prompt )
		{
			if ( node == null ) return;
			if ( node.TreeView != this ) return;
			// A null node, a node from another tree, or a vetoed delete leaves the tree untouched.
			if ( !this.CanDeleteNode( node, prompt ) ) return;

			// The selection is cleared first so that it does not refer to a removed node; this
			// goes through BeforeSelect, which can cancel it.
			if ( this.SelectedNode == node ) {
				// get rid of our dangling reference as best we can
				this.SelectedNode			= null;
			}

			RemoveNode( node );
		}

		protected virtual void RemoveNode( INode node )
		{
			node.Remove();
		}

		protected virtual bool CanDeleteNode( INode node, bool prompt )
		{
			// A BeforeDelete subscriber decides on its own and prompt is then ignored; with no
			// subscriber, prompt false allows the delete and prompt true asks the user with a
			// Yes/No box showing the node text.
			if ( this.BeforeDelete != null ) {
				CustomTreeViewCancelEventArgs args = new CustomTreeViewCancelEventArgs( node, false );
				this.BeforeDelete( this, args );
				return !args.Cancel;
			}
			if ( !prompt ) return true;

			return MessageBox.Show( string.Format( "Do you want to delete the item \"{0}\"?", node.Text ), "Lutheran Service Builder - Delete Node", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes;
		}

		public virtual void EndUpdate()
		{
			// Must be balanced with BeginUpdate. HardRefresh takes effect only once the counter is
			// back at zero, so nested pairs produce a single full redraw.
			--this.duringUpdate;
			this.HardRefresh();
		}

		public INode GetNodeAt( int x, int y )
		{
			return this.GetNodeAt( x, y, false, false );
		}

		public INode GetNodeAt( Point p )
		{
			return this.GetNodeAt( p.X, p.Y, false, false );
		}

		public INode GetNodeAt( int x, int y, bool returnLastNodeIfAfter, bool useOnlyTextBounds )
		{
			// Coordinates are in surface space; the search walks the collection by Top and
			// descends into expanded nodes.
			return GetNodeAtRecursive( Nodes, x, y, returnLastNodeIfAfter, useOnlyTextBounds );
		}

		public INode GetNodeAt( Point p, bool returnLastNodeIfAfter, bool useOnlyTextBounds )
		{
			return this.GetNodeAt( p.X, p.Y, returnLastNodeIfAfter, useOnlyTextBounds );
		}

		bool allowSelectionOfInvisibleNodes = false;
		
		public TreeState GetState()
		{
			TreeState result		= new TreeState();
			// The snapshot holds a reference to the collection, together with the selected node
			// and scroll offset, for SetState.
			result.Nodes			= this.Nodes;
			result.SelectedNode		= this.SelectedNode;
			result.scroll			= this.ScrollPos;
			return result;
		}

		public void HighlightNode( INode node )
		{
			ClearHighlightedNode();
			nHighlight					= node;
			this.RefreshNode( node );
			// Any previous highlight is cleared first, and the new one lasts 3 seconds until
			// timerBlink clears it.
			timerBlink.Interval			= 3000;
			timerBlink.Start();
		}

		/// <summary>
		/// Indicates whether a node is visible on the surface.
		/// </summary>
		/// <param name="node">The node you want to know about.</param>
		/// <returns>True if the node is both visible and viewable on the surface;
		/// false if it's not.</returns>
		/// <remarks>This function determines visibility based upon the bounds of
		/// the surface. Therefore, it will always return false if the node is not
		/// visible within those nodes.</remarks>
		public bool IsNodeVisible( INode node )
		{
			// Returns false if node is not visible on the tree view.

			if ( node.TreeView != this ) {
				return false;
			}
			// The node must lie fully inside the view. For example, with ScrollPos 100 and a 200
			// px high client, the view spans 100–300, so a node at 280–296 counts as visible and
			// one at 290–306 does not.
			Rectangle nodeBounds		= node.Bounds;
			if ( nodeBounds.Height == 0 ) {
				return false;
			}
			Rectangle view				= new Rectangle( 0, this.ScrollPos, surface.Width, this.ClientSize.Height );
			if ( !view.Contains( nodeBounds ) ) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Forces repaint of part of the panel surface.
		/// </summary>
		/// <param name="clipRectangle">The area to repaint.</param>
		public void Refresh( Rectangle clipRectangle )
		{
			// Invalidate followed by Update paints the area synchronously instead of waiting for
			// the message loop.
			this.surface.Invalidate( clipRectangle );
			this.surface.Update();
		}

		public void RefreshNode( INode node )
		{
			this.RefreshNodes( new INode[] { node } );
		}

		public void RefreshNodes( params INode[] nodes )
		{
			// The nodes are stored in a field and the work is marshalled to the UI thread with
			// Invoke when needed; Invoke waits until the repaint has finished.
			refreshNodes					= nodes;
			if ( this.InvokeRequired ) {
				this.Invoke( new MethodInvoker( this.RefreshNodesInternal ) );
				return;
			}
			this.RefreshNodesInternal();
		}

		private void RefreshNodesInternal()
		{
			// With no buffer yet, a full refresh lets surface_Paint create one and draw
			// everything.
			if ( buffer == null ) {
				this.Refresh();
				return;
			}

			INode[] nodesToRefresh			= refreshNodes;
			using ( Graphics graphics = Graphics.FromImage( buffer ) ) {
				for ( int i = 0; i < nodesToRefresh.Length; i++ ) {
					INode node				= nodesToRefresh[i];
					// Nulls, nodes of other trees and invisible nodes are skipped. Each remaining
					// node's rectangle is cleared to the background, redrawn into the buffer and
					// invalidated, and one Update then paints them all.
					if ( node != null && node.TreeView == this && node.IsVisible ) {
						graphics.FillRectangle( brushBackground, node.Bounds );
						this.PaintNode( graphics, node );
						surface.Invalidate( node.Bounds );
					}
				}
			}
			surface.Update();
		}

		protected void RefreshNodeHandles( INode node )
		{
			// The whole node is redrawn into the buffer, but only the handle rectangle, grown by 1
			// px, is pushed to the screen.
			if ( node == null || node.TreeView == null || !node.IsVisible ) return;

			if ( buffer == null ) {
				this.Refresh();
				return;
			}

			using ( Graphics graphics = Graphics.FromImage( buffer ) ) {
				graphics.FillRectangle( brushBackground, node.Bounds );
				this.PaintNode( graphics, node );
			}

			Rectangle handleBounds			= this.GetHandleBounds( node );
			handleBounds.Inflate( 1, 1 );
			surface.Invalidate( handleBounds );
			surface.Update();
		}

		protected void HardRefresh()
		{
			this.HardRefresh( this.MinWidth );
		}

		private void HardRefresh( int width )
		{
			if ( duringUpdate > 0 ) return;
			if ( surface == null ) return;

			// The surface gets the content size, at least the given width wide, plus a 13 px
			// trailing strip that IsMouseOverSpaceAfterLastNode treats as space after the last
			// node. For example, 300 px of nodes in a 151 px wide client with 250 px wide content
			// gives 250 x 313.
			Size size						= this.GetSizeOfNodes();
			size.Width						= Math.Max( width, size.Width );
			size.Height						+= 13;
			// With the size unchanged, a full redraw is forced here; otherwise resizing raises
			// surface_Resize, which drops the buffer, and the next paint redraws everything.
			if ( surface.Width == size.Width && surface.Height == size.Height ) {
				hardRefresh					= true;
				if ( this.Created ) {
					surface.Refresh();
				}
			}
			else {
				surface.Size				= size;
			}
		}

		/// <summary>
		/// Scrolls the scrollable parent to the top of the tree control surface.
		/// </summary>
		public void ScrollToTop()
		{
			this.AutoScrollPosition			= new Point( 0, 0 );
			this.SetSurfaceOffset();
		}

		/// <summary>
		/// Scrolls the scrollable parent until the given node is visible.
		/// </summary>
		/// <param name="node">The node you want in view.</param>
		/// <remarks>This is done by setting the surface's vertical offset.</remarks>
		public void ScrollToNode( INode node )
		{
			if ( node == null ) return;
			if ( node.TreeView != this ) return;

			if ( this.IsNodeVisible( node ) ) {
				// no scroll necessary!
				return;
			}

			// Puts the node's top at the top of the view, capped so the view does not pass the
			// bottom of the surface. For example, on a 1000 px surface with a 200 px client, a
			// node at 950 scrolls to 800.
			int newY = Math.Min( node.Bounds.Top, surface.Height - ClientSize.Height );
			// I want only to scroll so that the header is visible. Setting the
			// point to the upper-left corner makes that the case.
			this.AutoScrollPosition = new Point( 0, newY );

			this.SetSurfaceOffset();
		}

		protected void SetSurfaceOffset()
		{
			// Copies the surface's current location, which moves as this control scrolls, into its
			// AutoScrollOffset; called after each change of scroll position.
			surface.AutoScrollOffset		= surface.Location;
		}

		public void SetNodes( INodeCollection value, INode selected )
		{
			// Runs inside an update so nothing repaints halfway. The old collection is unhooked,
			// null becomes an empty collection, and the new one is hooked and given this tree
			// before the selection is set.
			this.BeginUpdate();

			if ( nodes != null ) {
				Unassimilate( nodes );
			}

			if ( value == null ) {
				value = new CustomNodeCollection();
			}
			Assimilate( value );

			// Cleared directly rather than through SelectedNode, so the old collection's node is
			// dropped without a repaint or events.
			nSelected = null;
			nodes = value;
			bool xx					= eventOnlyOnNewSelection;
			// Forced false so that BeforeSelect and AfterSelect fire even when the new selection
			// equals the reset value of null.
			eventOnlyOnNewSelection	= false;
			this.SelectedNode = selected;
			eventOnlyOnNewSelection	= xx;
			this.anyChildren = ( value.Count != value.CountAll );

			// EndUpdate lays out and redraws the new nodes; NodesSet comes last, once everything
			// is in place.
			this.EndUpdate();

			this.OnNodesSet( EventArgs.Empty );
		}

		protected virtual void Assimilate( INodeCollection nodes )
		{
			// These subscriptions route node changes into repaints and relayouts, and SetTreeView
			// makes this the owner that node.TreeView checks compare against; Unassimilate must
			// undo exactly the same set.
			nodes.Changed				+= new EventHandler( this.INodeCollection_Changed );
			nodes.NodeChecked    		+= new CustomTreeViewEventHandler( this.INodeCollection_NodeChecked );
			nodes.NodeHeightChanged    	+= new CustomTreeViewEventHandler( this.INodeCollection_NodeHeightChanged );
			nodes.NodeTextChanged    	+= new CustomTreeViewEventHandler( this.INodeCollection_NodeTextChanged );
			nodes.NodeToggled    		+= new CustomTreeViewEventHandler( this.INodeCollection_NodeToggled );
			nodes.SetTreeView( this );
		}

		protected virtual void Unassimilate( INodeCollection nodes )
		{
			nodes.Changed				-= new EventHandler( this.INodeCollection_Changed );
			nodes.NodeChecked    		-= new CustomTreeViewEventHandler( this.INodeCollection_NodeChecked );
			nodes.NodeHeightChanged    	-= new CustomTreeViewEventHandler( this.INodeCollection_NodeHeightChanged );
			nodes.NodeTextChanged    	-= new CustomTreeViewEventHandler( this.INodeCollection_NodeTextChanged );
			nodes.NodeToggled    		-= new CustomTreeViewEventHandler( this.INodeCollection_NodeToggled );
			nodes.SetTreeView( null );
		}

		public void SetState( TreeState state )
		{
			// Restores only when the collection differs; with the same collection, scroll and
			// selection are left as they are. Nodes are assigned first because SetNodes resets the
			// selection and layout.
			if ( this.Nodes != state.Nodes ) {
				this.Nodes				= state.Nodes;
				this.ScrollPos			= state.scroll;
				this.SelectedNode		= state.SelectedNode;
			}
		}

		protected void InsertNode( INode newNode, INode dropTarget, DropAction dropAction )
		{
			// First and Last both append to the top-level collection; Under appends as the last
			// child of the target, and does nothing without a target.
			switch ( dropAction ) {
				case DropAction.First:
				case DropAction.Last:
					Nodes.Add( newNode );
					break;

				case DropAction.Under:
					if ( dropTarget != null ) {
						dropTarget.Nodes.Add( newNode );
					}
					break;

				case DropAction.Before:
				case DropAction.After:
				{
					INodeCollection collection	= Nodes;
					// Before and After need a target; its siblings are the parent's children, or
					// the top level when it has no parent.
					if ( dropTarget.Parent != null ) {
						collection				= dropTarget.Parent.Nodes;
					}
					int index;
					if ( dropAction == DropAction.Before ) {
						index					= dropTarget.Index;
					}
					else if ( dropTarget.Nodes.Count > 0 && dropTarget.IsExpanded ) {
						collection				= dropTarget.Nodes;
						index					= 0;
					}
					else {
						index					= dropTarget.Index + 1;
					}
					collection.Insert( index, newNode );
					break;
				}
			}
		}

		public virtual Rectangle GetHandleBounds( INode node )
		{
			if ( node == null || !node.IsVisible ) return Rectangle.Empty;
			if ( node.Nodes.Count == 0 ) return Rectangle.Empty;

			// The handle sits 11 scaled px left of the text, plus 17 more when a check box or
			// radio button is shown, and is 8x8 scaled.
			Rectangle bounds				= this.GetTextBounds( node );
			bounds.X						-= (int) (11.0F * Utilities.AutoScaleFactor.Width);
			if ( node.ShowRadioButton || node.ShowCheckBox ) {
				if ( this.ShowButtons ) {
					bounds.X				-= (int) (17.0F * Utilities.AutoScaleFactor.Width);
				}
			}
			Size handleSize					= new Size( (int) (8.0F * Utilities.AutoScaleFactor.Width), (int) (8.0F * Utilities.AutoScaleFactor.Height) );
			bounds.Width					= handleSize.Width;
			switch ( this.HandlesAlignment ) {
				case VerticalAlignment.Top:		bounds.Y += 1;											break;
				// For example, text bounds at Y 17 with height 15 and no scaling give Y = 17 + (15
				// - 8) / 2 - 1 = 19.
				case VerticalAlignment.Center:	bounds.Y += ( bounds.Height - handleSize.Height ) / 2 - 1;	break;
				case VerticalAlignment.Bottom:	bounds.Y += bounds.Height - ( handleSize.Height + 2 );		break;
			}
			bounds.Height					= handleSize.Height;
			return bounds;
		}

		public virtual Rectangle GetCheckBounds( INode node, bool exact )
		{
			if ( node == null || !node.IsVisible ) return Rectangle.Empty;
			// Empty when the node shows neither button or buttons are hidden, so Contains tests on
			// the result always fail.
			if ( ( !node.ShowCheckBox && !node.ShowRadioButton ) || !this.ShowButtons ) return Rectangle.Empty;

			Size checkSize					= new Size( checkBoxDrawer.Width, checkBoxDrawer.Height );
			Rectangle bounds				= this.GetTextBounds( node );
			bounds.X						-= checkSize.Width;
			bounds.Width					= checkSize.Width;
			// Exact bounds centre the box vertically for drawing; otherwise it spans the node's
			// full height, which gives a taller hit area.
			if ( exact ) {
				bounds.Y					+= ( bounds.Height - checkSize.Height ) / 2;
				bounds.Height				= checkSize.Height;
			}
			else {
				bounds.Y					= node.Bounds.Y;
				bounds.Height				= node.Bounds.Height;
			}
			return bounds;
		}

		public virtual Rectangle GetTextBounds( INode node, bool measureWidth )
		{
			if ( node == null || !node.IsVisible ) return Rectangle.Empty;

			Rectangle bounds				= node.Bounds;
			// X comes from GetLeftOfNode; the width is either the measured label width or the
			// remaining surface width, and the 1 px shift trims the top of the row.
			bounds.X						= this.GetLeftOfNode( node );
			if ( measureWidth ) {
				// Measuring creates a Graphics on each call, so hit tests with exact text bounds
				// cost a string measurement.
				using ( Graphics graphics = this.CreateGraphics() ) {
					bounds.Width			= this.GetWidthOfNode( node, graphics );
				}
			}
			else {
				bounds.Width				= surface.Width - bounds.X;
			}
			bounds.Y						+= 1;
			bounds.Height					-= 1;
			return bounds;
		}

		public Rectangle GetTextBounds( INode node )
		{
			return this.GetTextBounds( node, false );
		}

		public bool CanHighlightNode( INode node )
		{
			// The internal rule gives the default, and a BeforeHighlight subscriber receives
			// Cancel preset to its inverse and may change it either way.
			bool result						= this.CanHighlightNodeInternal( node );
			if ( this.BeforeHighlight != null ) {
				CustomTreeViewCancelEventArgs args = new CustomTreeViewCancelEventArgs( node, !result );
				this.BeforeHighlight( this, args );
				result						= !args.Cancel;
			}
			return result;
		}

		public virtual bool CanHighlightNodeInternal( INode node )
		{
			return this.CanSelectNodeInternal( node );
		}

		public bool CanSelectNode( INode node )
		{
			// Like highlighting: BeforeSelect gets Cancel preset from CanSelectNodeInternal and
			// its final value decides. The SelectedNode setter raises BeforeSelect separately.
			bool result						= this.CanSelectNodeInternal( node );
			if ( this.BeforeSelect != null ) {
				CustomTreeViewCancelEventArgs args = new CustomTreeViewCancelEventArgs( node, !result );
				this.BeforeSelect( this, args );
				result						= !args.Cancel;
			}
			return result;
		}

		public virtual bool CanSelectNodeInternal( INode node )
		{
			return true;
		}

		protected bool CanDropOnNode( DragEventArgs e, ref INode dropTarget )
		{
			// The dragged node comes from the drag data; drags with no node are refused.
			INode dragNode					= GetDragNode( e );
			if ( dragNode == null ) return false;

			if ( dragNode.TreeView == this ) {
				if ( !allowReorder ) return false;
				// Nodes from this tree follow the reorder rules, and a drop onto one of the node's
				// own descendants is refused.
				if ( dropTarget != null ) {
					for ( INode parent = dropTarget.Parent; parent != null; parent = parent.Parent ) {
						if ( dragNode == parent ) return false;
					}
				}
				return this.CanReorderToNode( dragNode, ref dropTarget );
			}

			// Foreign nodes go to the virtual overload; dropTarget is passed by ref so that
			// overrides can redirect the target, and OnDragOver keeps the redirected node.
			return this.CanDropOnNode( dragNode, ref dropTarget );
		}

		protected virtual DragDropEffects GetDragDropEffects( INode node )
		{
			return DragDropEffects.Move;
		}

		public virtual bool CanReorderToNode( INode dragNode, ref INode dropTarget )
		{
			return true;
		}

		public virtual bool CanDropOnNode( INode dragNode, ref INode dropTarget )
		{
			// Without a CanDrop subscriber, drops of foreign nodes are refused.
			if ( this.CanDrop != null ) {
				CustomTreeViewCanDropEventArgs args = new CustomTreeViewCanDropEventArgs( dragNode, dropTarget );
				this.CanDrop( this, args );
				return args.Result;
			}
			return false;
		}

		public virtual bool CanDragNode( INode dragNode )
		{
			return ( dragNode != null && dragNode.TreeView == this );
		}

		public virtual bool CanNodeHaveChildren( INode node )
		{
			return canNodesHaveChildren;
		}

		protected internal static INode GetDragNode( DragEventArgs e )
		{
			// The first data format whose object is an INode wins; null when none is.
			foreach ( string dataFormat in e.Data.GetFormats() ) {
				INode node					= e.Data.GetData( dataFormat ) as INode;
				if ( node != null ) {
					return node;
				}
			}
			return null;
		}

		#endregion

		#region Event Handlers

		// AfterHighlight
		protected virtual void OnAfterHighlight( CustomTreeViewEventArgs e )
		{
			if ( this.AfterHighlight != null )
				this.AfterHighlight( this, e );
		}

		// AfterLabelEdit
		protected virtual void OnAfterLabelEdit( AfterNodeLabelEditEventArgs e )
		{
			if ( this.AfterLabelEdit != null )
				this.AfterLabelEdit( this, e );
		}

		// AfterSelect
		protected virtual void OnAfterSelect( EventArgs e )
		{
			if ( this.AfterSelect != null )
				this.AfterSelect( this, e );
		}

		// BeforeDelete
		protected virtual void OnBeforeDelete( CustomTreeViewCancelEventArgs e )
		{
			if ( this.BeforeDelete != null )
				this.BeforeDelete( this, e );
		}

		// BeforeHighlight
		protected virtual void OnBeforeHighlight( CustomTreeViewCancelEventArgs e )
		{
			if ( this.BeforeHighlight != null )
				this.BeforeHighlight( this, e );
		}

		// BeforeLabelEdit
		protected virtual void OnBeforeLabelEdit( BeforeNodeLabelEditEventArgs e )
		{
			if ( this.BeforeLabelEdit != null )
				this.BeforeLabelEdit( this, e );
		}

		// BeforeSelect
		protected virtual void OnBeforeSelect( CustomTreeViewCancelEventArgs e )
		{
			if ( this.BeforeSelect != null )
				this.BeforeSelect( this, e );
		}

		// DragHover
		protected virtual void OnDragHover( CustomDragDropEventArgs e )
		{
			if ( DragHover != null )
				this.DragHover( this, e );
		}

		// DragDrop
		protected virtual void OnDragDrop( CustomDragDropEventArgs e )
		{
			if ( this.DragDrop != null ) {
				// Handled is reset before subscribers run, so each drop starts unhandled.
				e.Handled = false;
				this.DragDrop( this, e );
			}
		}

		// Reorder by dragging within this tree
		protected virtual void OnDragReorder( CustomDragDropEventArgs e )
		{
			// The update does not grey the image. While the node is removed, suspectChanged hides
			// the intermediate change from INodeCollection_Changed.
			this.BeginUpdate( false );
			suspectChanged					= true;
			e.DragNode.Remove();
			suspectChanged					= false;
			// Inserted by the dropAction recorded during the drag, then selected; EndUpdate
			// redraws once, and the view scrolls to the moved node before Reorder fires.
			this.InsertNode( e.DragNode, e.DropTarget, e.DropAction );
			this.SelectedNode				= e.DragNode;
			this.EndUpdate();
			this.ScrollToNode( e.DragNode );
			this.OnReorder( EventArgs.Empty );
		}

		// DrawNode
		protected void OnDrawNodeInternal( DrawNodeEventArgs2 e )
		{
			// With OwnerDraw and a subscriber, the handler does all the drawing; otherwise the
			// default drawing plus the node's own Draw run, and their exceptions are logged.
			if ( this.OwnerDraw && this.DrawNode != null ) {
				this.DrawNode( this, e );
			}
			else {
				try {
					this.OnDrawNode( e );
				}
				catch ( Exception ex ) {
					DebugLog.WriteLine( "CustomTreeView2.OnDrawNodeInternal: " + ex.Message );
					DebugLog.WriteLine( ex.StackTrace );
				}
			}
		}

		protected virtual void OnDrawNode( DrawNodeEventArgs2 e )
		{
			e.DrawDefault();
			e.node.Draw( e );
		}

		// DoubleClick
		protected virtual void OnDoubleClick( CustomTreeViewEventArgs e )
		{
			if ( DoubleClick != null )
				this.DoubleClick( this, e );
		}

		// LinkClicked
		protected virtual void OnLinkClicked( CustomTreeViewEventArgs e )
		{
			if ( this.LinkClicked != null )
				this.LinkClicked( this, e );
		}

		// NodeChecked
		protected virtual void OnNodeChecked( CustomTreeViewEventArgs e )
		{
			if ( NodeChecked != null )
				this.NodeChecked( this, e );
		}

		// NodeCollectionChanged
		protected virtual void OnNodeCollectionChanged( EventArgs e )
		{
			if ( NodeCollectionChanged != null )
				this.NodeCollectionChanged( this, e );
		}

		// NodesSet
		protected virtual void OnNodesSet( EventArgs e )
		{
			if ( this.NodesSet != null )
				this.NodesSet( this, e );
		}

		// Reorder
		protected virtual void OnReorder( EventArgs e )
		{
			if ( this.Reorder != null )
				this.Reorder( this, e );
		}

		#endregion

		#region Protected

		internal int ItemHeightInternal
		{
			get
			{
				// Scales the stored height. For example, 16 at a factor of 1.25 gives 20.
				return (int) (this.itemHeight * Utilities.AutoScaleFactor.Height);
			}
		}

		protected virtual Rectangle GetInsertionPoint( DragEventArgs e, INode dropTarget, Point mouse )
		{
			Rectangle bounds				= Rectangle.Empty;
			// Without a target, an empty tree gets a First marker at (4,4), and otherwise a Last
			// marker just below the deepest last node.
			if ( dropTarget == null ) {
				if ( Nodes.Count == 0 ) {
					bounds					= new Rectangle( 4, 4, 8, 8 );
					dropAction				= DropAction.First;
				}
				else {
					INode lastNode			= this.GetLastNode();
					Rectangle lastBounds	= this.GetTextBounds( lastNode );
					bounds					= new Rectangle( 4, lastBounds.Bottom - 4, 8, 8 );
					dropAction				= DropAction.Last;
				}
				return bounds;
			}

			Rectangle targetBounds			= this.GetTextBounds( dropTarget );
			if ( dropTarget.ShowCheckBox || dropTarget.ShowRadioButton ) {
				if ( this.ShowButtons ) {
					// When buttons are shown, the target area is widened 15 px to the left to
					// include them.
					targetBounds.X			-= 15;
					targetBounds.Width		+= 15;
				}
			}

			int offset						= mouse.Y - targetBounds.Top;
			if ( this.CanNodeHaveChildren( dropTarget ) && ( dropTarget.Nodes.Count == 0 || !dropTarget.IsExpanded ) ) {
				// The middle third of a target that may take children and is collapsed or
				// childless means Under. For example, with a height of 15 an offset of 6 lies
				// between 4.95 and 9.9.
				if ( offset > targetBounds.Height * 0.33 && offset <= targetBounds.Height * 0.66 ) {
					int top					= targetBounds.Top + targetBounds.Height / 2 - 4;
					bounds					= new Rectangle( targetBounds.X - 8, top, 8, 8 );
					dropAction				= DropAction.Under;
					return bounds;
				}
			}

			// The upper half means Before and the lower half means After. An offset of exactly
			// Height / 2 matches neither branch, so the result is Empty and dropAction keeps its
			// previous value.
			if ( offset < targetBounds.Height / 2 ) {
				bounds						= new Rectangle( targetBounds.X - 8, targetBounds.Top - 5, 8, 8 );
				dropAction					= DropAction.Before;
			}
			else if ( offset > targetBounds.Height / 2 ) {
				// After an expanded node, the marker is indented to the first child's x, because
				// InsertNode then makes the node that child's first sibling.
				if ( dropTarget.Nodes.Count > 0 && dropTarget.IsExpanded ) {
					Rectangle childBounds	= this.GetTextBounds( dropTarget.Nodes[0] );
					if ( dropTarget.ShowCheckBox || dropTarget.ShowRadioButton ) {
						if ( this.ShowButtons ) {
							childBounds.X	-= 15;
						}
					}
					bounds					= new Rectangle( childBounds.X - 8, targetBounds.Bottom - 4, 8, 8 );
				}
				else {
					bounds					= new Rectangle( targetBounds.X - 8, targetBounds.Bottom - 4, 8, 8 );
				}
				dropAction					= DropAction.After;
			}
			return bounds;
		}

		protected virtual void DrawInsertionPoint( Graphics graphics, CustomTreeView2.InsertionPoint ip, Rectangle newInsertionBounds )
		{
			if ( ip == null ) return;

			// Under drops use the second image; all other actions use the first.
			if ( dropAction == DropAction.Under ) {
				graphics.DrawImageUnscaled( insertionPointBackwardsImage, newInsertionBounds );
				return;
			}
			graphics.DrawImageUnscaled( insertionPointImage, newInsertionBounds );
		}

		protected void EraseInsertionPoint( bool hideGhost )
		{
			// Nothing happens when no marker is showing; otherwise its area is repainted without
			// it.
			if ( insertionBounds.IsEmpty ) return;

			if ( hideGhost ) {
				DragHelper.ImageList_DragShowNolock( false );
			}
			insertionPoint					= null;
			Rectangle oldBounds				= insertionBounds;
			insertionBounds					= Rectangle.Empty;
			this.Refresh( oldBounds );
			if ( hideGhost ) {
				DragHelper.ImageList_DragShowNolock( true );
			}
		}

		#endregion

		#region Private

		private void CountNodesRecursive( INodeCollection collection, ref int count )
		{
			// Adds the counts of every collection at every depth, whether or not the nodes are
			// expanded.
			count += collection.Count;
			for ( int i = 0; i < collection.Count; i++ ) {
				CountNodesRecursive( collection[i].Nodes, ref count );
			}
		}

		private Size GetSizeOfNodes()
		{
			return this.GetSizeOfNodes( Nodes );
		}

		private Size GetSizeOfNodes( INodeCollection nodes )
		{
			Graphics graphics				= null;
			Size size						= Size.Empty;
			try {
				// A Graphics is created only when widths are measured, which happens only with
				// horizontal scrolling on; errors are logged and leave the size Empty.
				if ( this.ShowHorizontalScrollbar ) {
					graphics				= this.CreateGraphics();
				}
				size						= this.GetSizeOfNodesRecursive( nodes, graphics );
			}
			catch ( Exception ex ) {
				DebugLog.WriteLine( "CustomTreeView2.GetSizeOfNodes: " + ex.Message );
				DebugLog.WriteLine( ex.StackTrace );
			}
			finally {
				if ( graphics != null ) {
					graphics.Dispose();
				}
			}
			return size;
		}

		private Size GetSizeOfNodesRecursive( INodeCollection nodes, Graphics graphics )
		{
			int width						= 0;
			int height						= 0;
			for ( int i = 0; i < nodes.Count; i++ ) {
				// Height sums the visible nodes in expanded branches, and width is the largest
				// right edge. For example, two visible 16 px nodes, one expanded with three
				// visible 16 px children, give a height of 80.
				if ( nodes[i].IsVisible ) {
					height					+= nodes[i].Height;
					if ( this.ShowHorizontalScrollbar ) {
						int right			= this.GetWidthOfNode( nodes[i], graphics ) + this.GetLeftOfNode( nodes[i] );
						width				= Math.Max( width, right );
					}
				}
				if ( nodes[i].IsExpanded ) {
					Size childSize			= this.GetSizeOfNodesRecursive( nodes[i].Nodes, graphics );
					height					+= childSize.Height;
					if ( this.ShowHorizontalScrollbar ) {
						width				= Math.Max( width, childSize.Width );
					}
				}
			}
			return new Size( width, height );
		}

		private int GetWidthOfNode( INode node, Graphics graphics )
		{
			// Measures the node's string in the control font and rounds up to whole pixels.
			return (int) Math.Ceiling( graphics.MeasureString( node.ToString(), this.Font ).Width );
		}

		private int GetLeftOfNode( INode node )
		{
			// For example, level 2 with an indent of 8, handles shown, no buttons and no scaling
			// gives 3 + 16 + 13 = 32.
			int left						= margin.Left;
			left							+= node.PerceivedLevel * this.ItemIndent;
			if ( this.ShowingHandles ) {
				left						+= (int) (13.0F * Utilities.AutoScaleFactor.Width);
			}
			if ( node.ShowRadioButton || node.ShowCheckBox ) {
				if ( this.ShowButtons ) {
					left					+= (int) (15.0F * Utilities.AutoScaleFactor.Width);
				}
			}
			return left;
		}

		private bool IsMouseOverSpaceAfterLastNode( int y )
		{
			// The final 13 px match the extra height HardRefresh adds below the last node.
			return y > surface.Height - 13;
		}

		private INode GetNodeAtRecursive( INodeCollection nodes, int x, int y, bool returnLastNodeIfAfter, bool useOnlyTextBounds )
		{
			if ( returnLastNodeIfAfter && this.IsMouseOverSpaceAfterLastNode( y ) ) return null;

			// Takes the last sibling whose Top is at or above y, so siblings must be in ascending
			// Top order, as surface_Paint assigns them.
			INode candidate					= null;
			for ( int i = 0; i < nodes.Count; i++ ) {
				if ( nodes[i].Top > y ) break;
				candidate					= nodes[i];
			}
			if ( candidate == null ) return null;

			// A hit inside the candidate's bounds returns it, or null when only the text counts
			// and x falls outside it; below the candidate, the search continues into its children
			// if it is expanded.
			if ( y <= candidate.Bounds.Bottom && candidate.IsVisible ) {
				if ( useOnlyTextBounds && !this.GetTextBounds( candidate, true ).Contains( x, y ) ) {
					return null;
				}
				return candidate;
			}
			if ( candidate.IsExpanded ) {
				return this.GetNodeAtRecursive( candidate.Nodes, x, y, returnLastNodeIfAfter, useOnlyTextBounds );
			}
			return null;
		}

		private void PaintNode( Graphics graphics, INode node )
		{
			DrawNodeEventArgs2 args			= new DrawNodeEventArgs2();
			args.tree						= this;
			args.buffer						= buffer;
			args.graphics					= graphics;
			args.node						= node;
			// The node is drawn into the buffer, with flags taken from the interaction state
			// fields so each state has its own look.
			args.fillBounds					= node.Bounds;
			args.textBounds					= this.GetTextBounds( node );
			args.isSelected					= ( node == nSelected );
			args.isMouseOver				= ( node == nMouseOver );
			args.isMouseDown				= ( node == nMouseDown );
			args.isHandleOver				= ( node == nHandleOver );
			args.isCheckOver				= ( node == nCheckOver );
			args.isHighlighted				= ( node == nHighlight );
			args.isInDrag					= false;
			args.backgroundBrush			= brushBackground;
			this.OnDrawNodeInternal( args );
		}

		private void DragNode( INode dragNode, Point p )
		{
			if ( !enableDrag ) return;
			// Press and grab are cleared first, so the drag starts only once.
			nMouseDown						= null;
			nMouseGrab						= null;
			if ( dragNode == null ) return;
			if ( dragNode.TreeView != this ) return;

			// The ghost image is 256 px wide and as tall as the node, drawn with isInDrag set.
			Size imageSize					= new Size( 256, dragNode.Height );
			imageListDrag.Images.Clear();
			imageListDrag.ImageSize			= imageSize;
			Bitmap image					= new Bitmap( imageSize.Width, imageSize.Height );
			using ( Graphics graphics = Graphics.FromImage( image ) ) {
				DrawNodeEventArgs2 args		= new DrawNodeEventArgs2();
				args.tree					= this;
				args.buffer					= image;
				args.graphics				= graphics;
				args.node					= dragNode;
				args.fillBounds				= new Rectangle( 0, 0, imageSize.Width, imageSize.Height );
				args.textBounds				= args.fillBounds;
				args.isSelected				= false;
				args.isMouseOver			= false;
				args.isDragOver				= false;
				args.isInDrag				= true;
				this.OnDrawNodeInternal( args );
			}
			imageListDrag.Images.Add( image );

			int hotX						= p.X - this.GetTextBounds( dragNode ).X - dragNode.Bounds.Left;
			int hotY						= p.Y - dragNode.Bounds.Top;
			// Blocks in DoDragDrop until the drop or cancel, then ends the image-list drag and
			// repaints the node to remove any drag look.
			if ( DragHelper.ImageList_BeginDrag( imageListDrag.Handle, 0, hotX, hotY ) ) {
				DragHelper.ImageList_DragEnter( IntPtr.Zero, Control.MousePosition.X, Control.MousePosition.Y );
				surface.DoDragDrop( dragNode, this.GetDragDropEffects( dragNode ) );
				DragHelper.ImageList_EndDrag();
				this.RefreshNode( dragNode );
			}
		}

		private void ScrollOnDrag( Point clientMouse )
		{
			TimeSpan elapsed				= new TimeSpan( DateTime.Now.Ticks - lastScroll.Ticks );
			// Steps are throttled by ScrollTimeOut. The pointer position is read fresh from
			// Control.MousePosition in this control's client coordinates.
			if ( elapsed.TotalMilliseconds <= ScrollTimeOut ) return;

			clientMouse						= this.PointToClient( Control.MousePosition );
			if ( clientMouse.Y < ScrollZone ) {
				SCROLLINFO info				= new SCROLLINFO();
				info.cbSize					= (uint) Marshal.SizeOf( typeof(SCROLLINFO) );
				info.fMask					= 5;
				NativeMethods.GetScrollInfo( this.Handle, 1, ref info );
				// Scrolls up 10 px, stopping at 0; the marker is erased and the ghost hidden
				// during the step, and only the newly exposed top strip is repainted.
				if ( info.nPos > 0 ) {
					DragHelper.ImageList_DragShowNolock( false );
					this.EraseInsertionPoint( false );
					int newY				= info.nPos - 10;
					if ( newY < 0 ) {
						newY				= 0;
					}
					this.AutoScrollPosition	= new Point( 0, newY );
					this.Refresh( new Rectangle( 0, newY, this.Width, ScrollZone ) );
					DragHelper.ImageList_DragShowNolock( true );
					lastScroll				= DateTime.Now;
				}
			}
			else if ( clientMouse.Y > this.ClientRectangle.Bottom - ScrollZone ) {
				SCROLLINFO info				= new SCROLLINFO();
				info.cbSize					= (uint) Marshal.SizeOf( typeof(SCROLLINFO) );
				info.fMask					= 5;
				NativeMethods.GetScrollInfo( this.Handle, 1, ref info );
				// The furthest allowed position. For example, nMax 1012 with a client bottom of
				// 200 gives 815, so a position of 810 moves only to 815.
				int maxY					= info.nMax - this.ClientRectangle.Bottom + 3;
				if ( info.nPos < maxY ) {
					DragHelper.ImageList_DragShowNolock( false );
					this.EraseInsertionPoint( false );
					int newY				= info.nPos + 10;
					if ( newY > maxY ) {
						newY				= maxY;
					}
					this.AutoScrollPosition	= new Point( 0, newY );
					this.Refresh( new Rectangle( 0, newY + this.ClientRectangle.Height - ScrollZone, this.Width, ScrollZone ) );
					DragHelper.ImageList_DragShowNolock( true );
					lastScroll				= DateTime.Now;
				}
			}
		}

		private void DrawInsertionPointInternal( DragEventArgs e, INode dropTarget, Rectangle newInsertionBounds )
		{
			// The old marker area is invalidated and the new one refreshed; Update paints both
			// pending regions in one pass while the ghost is hidden.
			DragHelper.ImageList_DragShowNolock( false );
			surface.Invalidate( insertionBounds );
			insertionBounds					= newInsertionBounds;
			// An empty rectangle means no marker, so insertionPoint is cleared.
			if ( newInsertionBounds.Equals( Rectangle.Empty ) ) {
				insertionPoint				= null;
			}
			else {
				insertionPoint				= new CustomTreeView2.InsertionPoint();
				insertionPoint.DragEventArgs = e;
				insertionPoint.DropTarget	= dropTarget;
			}
			this.Refresh( newInsertionBounds );
			DragHelper.ImageList_DragShowNolock( true );
		}

		private INode GetLastNode()
		{
			// Follows the last child at every level down, whether or not it is expanded.
			return this.GetLastNodeRecursive( nodes );
		}

		private INode GetLastNodeRecursive( INodeCollection nodes )
		{
			if ( nodes == null || nodes.Count == 0 ) return null;

			INode last						= nodes[nodes.Count - 1];
			INode lastChild					= this.GetLastNodeRecursive( last.Nodes );
			if ( lastChild != null ) {
				return lastChild;
			}
			return last;
		}

		// If we're in edit mode and the user presses [ENTER] or [ESC],
		// we need to undo the edit booleans.
		internal void BeginEdit( INode node )
		{
			if ( node == null ) return;

			// BeforeLabelEdit can cancel the edit or change the label and MaxLength. For example,
			// a 30-character label with MaxLength 20 opens showing its first 20 characters.
			BeforeNodeLabelEditEventArgs args = new BeforeNodeLabelEditEventArgs( node, node.Text, false );
			this.OnBeforeLabelEdit( args );
			if ( args.Cancel ) return;

			nodeInEdit						= node;
			textLabel.Text					= ( args.Label.Length > args.MaxLength ? args.Label.Substring( 0, args.MaxLength ) : args.Label );
			textLabel.MaxLength				= args.MaxLength;
			Rectangle textBounds			= this.GetTextBounds( node );
			// Text bounds are in surface coordinates; subtracting ScrollPos maps them into this
			// control's client area, where the text box lives.
			textLabel.Location				= new Point( textBounds.X - 3, textBounds.Y - 2 - this.ScrollPos );
			textLabel.Width					= this.ClientSize.Width - textLabel.Left - 6;
			textLabel.BringToFront();
			textLabel.Visible				= true;
			textLabel.Select();
			// The hook is installed last, so Enter and Escape are intercepted only once the editor
			// is showing.
			keyboardHook.Install();
		}

		/// <summary>
		/// Ends edit mode and fires the AfterLabelEdit event.
		/// </summary>
		/// <param name="node">The node that was edited.</param>
		/// <param name="cancel">True indicates the edit session was cancelled.</param>
		internal void EndEdit( INode node, bool cancel )
		{
			// The hook is removed and the box hidden before anything else, so the editor closes
			// even when there is no node or the event cancels.
			keyboardHook.Uninstall();
			textLabel.Visible				= false;
			nodeInEdit						= null;
			if ( node == null ) return;

			// The cancel flag goes into the args; the node takes args.Label, which a handler may
			// have changed, only when the args are not cancelled.
			AfterNodeLabelEditEventArgs args= new AfterNodeLabelEditEventArgs( node, textLabel.Text, cancel );
			this.OnAfterLabelEdit( args );
			if ( args.Cancel ) return;

			node.Text						= args.Label;
			this.RefreshNode( node );
		}

		private void keyboardHook_KeyDown( KeyboardHookEventArgs e )
		{
			// Enter commits and Escape cancels; AllowKey false swallows the key so the text box
			// does not act on it.
			switch ( e.Key ) {
				case Keys.Return:
					this.EndEdit( nodeInEdit, false );
					e.AllowKey				= false;
					break;

				case Keys.Escape:
					this.EndEdit( nodeInEdit, true );
					e.AllowKey				= false;
					break;
			}
		}

		private void INodeCollection_Changed( object sender, EventArgs e )
		{
			if ( suspectChanged ) return;

			// Recomputes anyChildren for ShowingHandles, then relays out and forwards the event.
			this.anyChildren				= ( this.nodes != null && this.nodes.Count != this.nodes.CountAll );
			this.HardRefresh();
			this.OnNodeCollectionChanged( e );
		}

		private void INodeCollection_NodeChecked( object sender, CustomTreeViewEventArgs e )
		{
			// A check change repaints only its node; height and toggle changes alter the layout
			// and need a hard refresh.
			this.RefreshNode( e.Node );
			this.OnNodeChecked( e );
		}

		private void INodeCollection_NodeHeightChanged( object sender, CustomTreeViewEventArgs e )
		{
			this.HardRefresh();
		}

		private void INodeCollection_NodeTextChanged( object sender, CustomTreeViewEventArgs e )
		{
			this.RefreshNode( e.Node );
		}

		private void INodeCollection_NodeToggled( object sender, CustomTreeViewEventArgs e )
		{
			this.HardRefresh();
		}

		#endregion

		#region Sorting

		public virtual void Sort( INodeSorter sorter )
		{
			if ( nodes == null || nodes.Count == 0 ) return;
			// Runs inside an update with a wait cursor, so collection changes cause no
			// intermediate redraws and EndUpdate redraws once.
			this.BeginUpdate();
			Cursor.Current					= Cursors.WaitCursor;
			this.SortRecursive( Nodes, sorter );
			Cursor.Current					= Cursors.Default;
			this.EndUpdate();
		}

		protected virtual void SortRecursive( INodeCollection nodes, INodeSorter sorter )
		{
			// Each collection's children are sorted before the collection itself is ordered by
			// insertion sort; a node that does not compare greater than its predecessor moves to
			// just before the first earlier node it compares less than.
			if ( nodes.Count > 0 ) this.SortRecursive( nodes[0].Nodes, sorter );
			for ( int i = 1; i < nodes.Count; i++ ) {
				INode n							= nodes[i];
				this.SortRecursive( n.Nodes, sorter );
				if ( sorter.Compare( nodes[i-1], n ) < 0 ) continue;
				int j;
				for ( j = 0; j < i; j++ ) {
					// Equal nodes are not passed, so the order among them is kept. For example,
					// [B, C, A] gives [A, B, C] after A moves from index 2 to 0.
					if ( sorter.Compare( n, nodes[j] ) < 0 ) break;
				}
				nodes.RemoveAt( i );
				nodes.Insert( j, n );
			}
		}

		#endregion

		#region MultipleSelection

		/// <summary>
		/// The CustomTreeView2 will not let you set this property to true, because we
		/// have not finished coding multiple selection yet.
		/// </summary>
		protected bool AllowMultipleSelection
		{
			get { return false; }
			set {}
		}

		#endregion

	}
}
