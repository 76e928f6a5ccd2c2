/*
 * Declares Win32 interop structures, the node, collection and sorter contracts of the custom tree
 * view, contracts for proxy settings and edit commands, and a few callback delegates. Every struct
 * uses sequential layout, so fields are marshalled in the order written and must match the native
 * definition. IntPtr and UIntPtr fields change size with process bitness, which shifts the offsets
 * of the fields after them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;

namespace RENVATRA
{
	/// <summary>
	/// cbData is the byte length of the buffer that data points to.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CopyDataStruct
	{
		public IntPtr dwData;
		public Int32 cbData;
		public IntPtr data;
	}

	/// <summary>
	/// Native code reads cbSize to learn which structure size it was given, so cbSize must hold
	/// this struct's marshalled size before the call.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DLLVersionInfo
	{
		public Int32 cbSize;
		public Int32 dwMajorVersion;
		public Int32 dwMinorVersion;
		public Int32 dwBuildNumber;
		public Int32 dwPlatformID;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct GETTEXTLENGTHEX
	{
		public Int32 uiFlags;
		public Int32 uiCodePage;
	}

	/// <summary>
	/// Checked state, expansion, height, check box, radio button and text are each a settable
	/// property paired with its own changed event.
	/// </summary>
	public interface INode
	{
		event EventHandler CheckedChanged;
		event EventHandler ExpandedChanged;
		event EventHandler HeightChanged;
		event EventHandler ShowCheckBoxChanged;
		event EventHandler ShowRadioButtonChanged;
		event EventHandler TextChanged;

		INodeCollection Nodes { get; set; }
		INodeCollection Family { get; }
		INode Parent { get; }
		RENVATRA.Dialogs.CustomTreeView2 TreeView { get; }
		int Index { get; }
		INode Next { get; }
		INode Previous { get; }
		INode NextSibling { get; }
		INode PreviousSibling { get; }
		INode NextVisible { get; }
		INode PreviousVisible { get; }
		int Level { get; }
		int PerceivedLevel { get; }
		Rectangle Bounds { get; }
		string FullPath { get; }
		bool IsChecked { get; set; }
		bool IsExpanded { get; set; }
		bool IsLink { get; set; }
		bool IsVisible { get; }
		int Height { get; set; }
		bool ShowCheckBox { get; set; }
		bool ShowRadioButton { get; set; }
		object Tag { get; set; }
		string Text { get; set; }

		void BeginEdit();
		INode Clone();
		void Collapse();
		void Draw(RENVATRA.Dialogs.DrawNodeEventArgs2 e);
		void Expand();
		void Remove();
		void Toggle();
		int Insert(INode node);

		int Top { get; set; }
	}

	/// <summary>
	/// The typed indexer hides the object indexer of IList, so callers get INode items without a
	/// cast.
	/// </summary>
	public interface INodeCollection : IList, ICollection, IEnumerable
	{
		event EventHandler Changed;
		event RENVATRA.Dialogs.CustomTreeViewEventHandler NodeAssimilated;
		event RENVATRA.Dialogs.CustomTreeViewEventHandler NodeChecked;
		event RENVATRA.Dialogs.CustomTreeViewEventHandler NodeHeightChanged;
		event RENVATRA.Dialogs.CustomTreeViewEventHandler NodeTextChanged;
		event RENVATRA.Dialogs.CustomTreeViewEventHandler NodeToggled;

		RENVATRA.Dialogs.CustomTreeView2 TreeView { get; }
		INode Parent { get; }
		int CountAll { get; }
		new INode this[int index] { get; set; }

		void SetTreeView(RENVATRA.Dialogs.CustomTreeView2 tree);
		void SetParent(INode node);

		INodeCollection RootCollection { get; }

		INodeCollection Clone();
	}

	public interface INodeSorter
	{
		int Compare(INode node1, INode node2);

		SortOrder Order { get; set; }
	}

	public interface IProxySettings
	{
		bool ProxyUseProxy { get; set; }
		string ProxyHost { get; set; }
		int ProxyPort { get; set; }
		bool ProxyLogin { get; set; }
		string ProxyUsername { get; set; }
		string ProxyPassword { get; set; }
		string[] ProxyBypassList { get; set; }

		void ProxySave();
	}

	/// <summary>
	/// Every command has a matching Can property, so callers can test availability before invoking.
	/// The Visible properties are separate from whether an action is possible.
	/// </summary>
	public interface ISupportsEdit
	{
		bool UndoRedoVisible { get; }
		bool PropertiesVisible { get; }
		bool ShowFindDialogVisible { get; }

		bool CanUndo { get; }
		bool Undo();
		bool CanRedo { get; }
		bool Redo();
		bool CanCut { get; }
		bool Cut();
		bool CanCopy { get; }
		bool Copy();
		bool CanPaste { get; }
		bool Paste();
		bool CanSelectAll { get; }
		bool SelectAll();
		bool CanDelete { get; }
		bool Delete();
		bool CanShowProperties { get; }
		bool ShowProperties();
		bool CanShowFindDialog { get; }
		bool ShowFindDialog();
	}

	/// <summary>
	/// Passed by reference to LowLevelKeyboardProc. vkCode is the virtual-key code and scanCode is
	/// the hardware scan code.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct KBDLLHOOKSTRUCT
	{
		public Int32 vkCode;
		public Int32 scanCode;
		public Int32 flags;
		public Int32 time;
		public Int32 dwExtraInfo;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MSLLHOOKSTRUCT
	{
		public POINT pt;
		public Int32 mouseData;
		public Int32 flags;
		public Int32 time;
		public Int32 dwExtraInfo;
	}

	/// <summary>
	/// The three RECTs are embedded inline, so together they fix the offset of lppos.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct NCCALCSIZE_PARAMS
	{
		public RECT rgrc0;
		public RECT rgrc1;
		public RECT rgrc2;
		public IntPtr lppos;
	}

	/// <summary>
	/// Header at the start of a notification. idFrom is pointer-sized.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct NMHDR
	{
		public IntPtr hwndFrom;
		public UIntPtr idFrom;
		public Int32 code;
	}

	/// <summary>
	/// The parameters come in the order hdlg, msg, wParam, lParam; lParam carries pointers (to the
	/// OPENFILENAME, to a notification), so it is pointer-sized.
	/// </summary>
	public delegate int OFNHookProcDelegate(IntPtr hdlg, int msg, int wParam, IntPtr lParam);

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public Int32 X;
		public Int32 Y;
	}

	public delegate void ProgressedMethod(object sender, ProgressedMethodArgs e);
	
	/// <summary>
	/// Within namespace RENVATRA this delegate takes precedence over the System.ComponentModel one
	/// of the same name brought in by the using directive.
	/// </summary>
	public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}
