using System;
using System.ComponentModel;


namespace RENVATRA.Dialogs.Html
{
	/// <summary>
	/// eArgs
	/// </summary>
	public sealed class HtmlNavigateEventArgs
	{
			/// <summary>
			/// The target url as string
			/// </summary>
			private string target;
			
			/// <summary>
			/// Only Constructor
			/// </summary>
			/// <param name="target">a URL.</param>
			public HtmlNavigateEventArgs(string target)
			{
					// A null target is stored and returned unchanged.
					this.target = target;
			}
			
			/// <summary>
			/// Property that Provides Target
			/// </summary>
			public string Target
			{
					get { return target; }
			}
	}
	
	/// <summary>
	/// eArgs
	/// </summary>
	public sealed class HtmlUpdateUIEventArgs : System.EventArgs
	{
		/// <summary>
		/// This stays null until a handler sets currentElement.
		/// </summary>
		private IHTMLElement mcurrentElement = null;
		
		public HtmlUpdateUIEventArgs()
		{
			
		}
		
		/// <summary>
		/// This property is writable so that handlers can change the element after the args are
		/// constructed.
		/// </summary>
		public IHTMLElement currentElement {
			get {
				return mcurrentElement;
			}
			set { mcurrentElement = value; }
		}
	}
	
	public sealed class ReadyStateChangedEventArgs : System.EventArgs
	{
		private string mReadyState;
		
		public ReadyStateChangedEventArgs( string readystateVal )
		{ 
			mReadyState = readystateVal;
		}
 
		public string ReadyState {
			get { return mReadyState; }
		}
	}


	/// <summary>
	/// KeyboardEventArgs
	/// </summary>
	public sealed class HtmlKeyPressEventArgs : System.EventArgs
	{
			/// <summary>
			/// IHTMLEventObj
			/// </summary>
			private IHTMLEventObj m_ev;

			/// <summary>
			/// Only Constructor
			/// </summary>
			/// <param name="ev">An IHTMLEventObj</param>
			public HtmlKeyPressEventArgs(ref IHTMLEventObj ev)
			{
					// Only the reference is stored. The ref parameter is never reassigned, so the
					// caller's variable is left unchanged.
					m_ev = ev; 
			}
			
			/// <summary>
			/// Returns the IHTMLEventObj being passed.
			/// </summary>
			public IHTMLEventObj HtmlEventObject
			{
					get { return m_ev; }
			}
	}
	
	/// <summary>
	/// EventArgs
	/// </summary>
	public sealed class HtmlEventArgs
	{
			/// <summary>
			/// IHTMLEventObj
			/// </summary>
			public IHTMLEventObj Event;
			
			/// <summary>
			/// Only Constructor
			/// </summary>
			/// <param name="Event">An IHTMLEventObj</param>
			public HtmlEventArgs(IHTMLEventObj Event) 
			{
					this.Event = Event;	
			}
	}
	
	/// <summary>
	/// Delegate
	/// </summary>
	/// <param name="s"><see cref="object"/> sender</param>
	/// <param name="e"><see cref="RENVATRA.Dialogs.Html.BeforeNavigateEventArgs"/></param>
	public delegate void BeforeNavigateEventHandler(object s, BeforeNavigateEventArgs e);

	/// <summary>
	/// BeforeNavigateEventArgs
	/// </summary>
	public sealed class BeforeNavigateEventArgs : System.ComponentModel.CancelEventArgs
	{
			/// <summary>
			/// Target and NewTarget.
			/// </summary>
			private string pTarget = string.Empty;
			/// <summary>
			/// Cancel comes from CancelEventArgs and defaults to false.
			/// </summary>
			private string pNewTarget = string.Empty;

			/// <summary>
			/// Only Constructor
			/// </summary>
			/// <param name="Target"></param>
			public BeforeNavigateEventArgs(string Target)
			{
					// Both values start equal, so a handler that changes nothing leaves the
					// navigation target as it was.
					pTarget = Target;
					pNewTarget = Target;
			}

			/// <summary>
			/// Read-only, returns the Url that will be navigated to if canceled.
			/// </summary>
			[Description("Gets the URL that will be navigated to.")]
			public string Target
			{
					get { return pTarget; }
			}
			
			/// <summary>
			/// Readable and writable, returns the new Url.
			/// </summary>
			[Description("Gets/Sets the revised URL that will be used to navigate.")]
			public string NewTarget
			{
					get { return pNewTarget; }
					set { pNewTarget = value; }
			}
	}
	
	/// <summary>
	/// BeforeShortcutEventArgs
	/// </summary>
	public sealed class BeforeShortcutEventArgs
	{
		/// <summary>
		/// Shortcut Keys
		/// </summary>
		private System.Windows.Forms.Keys mKey;
		
		/// <summary>
		/// Only Constructor
		/// </summary>
		/// <param name="key"></param>
		public BeforeShortcutEventArgs(System.Windows.Forms.Keys key)
		{
			mKey = key;
		}
		
		/// <summary>
		/// Read-only. Returns shortcut keys We're Evaluating
		/// </summary>
		public System.Windows.Forms.Keys Key
		{
			get { return mKey; }
		}
		
		/// <summary>
		/// Read-And-Write. Returns if shortcut keys should be canceled.
		/// </summary>
		public bool Cancel
		{
			// This defaults to false, so the shortcut proceeds unless a handler sets it.
			get { return mCancel; }
			set { mCancel = value; }
		}
		
		#region Private Fields
			/// <summary>
			/// bool
			/// </summary>
			private bool mCancel = false;
		#endregion
	}
	
	/// <summary>
	/// BeforePasteArgs
	/// </summary>
	public sealed class BeforePasteArgs
	{
		/// <summary>
		/// The paste goes ahead unless a handler sets this to true.
		/// </summary>
		private bool mCancel = false;

		public bool Cancel {
			get { return mCancel; }
			set { mCancel = value; }
		}
	}

	public delegate void HtmlNavigateEventHandler(object sender, HtmlNavigateEventArgs e);
	public delegate void ReadyStateChangedHandler(object sender, ReadyStateChangedEventArgs e);
	public delegate void UpdateUIHandler(object sender, HtmlUpdateUIEventArgs e);
	public delegate void HtmlKeyPressHandler(object sender, HtmlKeyPressEventArgs e);
	public delegate void HtmlEventHandler(object sender, HtmlEventArgs e);
	public delegate void BeforeShortcutEventHandler(object sender, BeforeShortcutEventArgs e);
	public delegate void HtmlEditorPasteEventHandler(object sender, HtmlEditorPasteEventArgs e);
	public delegate void CaretMovedEventHandler(object sender, CaretMovedEventArgs e);

	/// <summary>
	/// The HTML read from the clipboard and the HTML that will be pasted, which handlers may change
	/// or cancel.
	/// </summary>
	public sealed class HtmlEditorPasteEventArgs : System.EventArgs
	{
		private string clipboardHtml;
		private string pasteHtml;
		private bool cancel = false;

		public HtmlEditorPasteEventArgs(string clipboardHtml, string pasteHtml)
		{
			this.clipboardHtml = clipboardHtml;
			this.pasteHtml = pasteHtml;
		}

		public string ClipboardHtml {
			get { return clipboardHtml; }
		}

		public string PasteHtml {
			get { return pasteHtml; }
			set { pasteHtml = value; }
		}

		public bool Cancel {
			get { return cancel; }
			set { cancel = value; }
		}
	}

	/// <summary>
	/// The caret's new place, in the editor's coordinates.
	/// </summary>
	public sealed class CaretMovedEventArgs : System.EventArgs
	{
		private System.Drawing.Point caret;

		public CaretMovedEventArgs(System.Drawing.Point caret)
		{
			this.caret = caret;
		}

		public System.Drawing.Point Caret {
			get { return caret; }
		}
	}

	public class HtmlEditorException : System.Exception
	{
		public HtmlEditorException(string message) : base(message)
		{
		}
	}

	public enum CommandStatus
	{
		Unknown,
		Unsupported,
		Disabled,
		Enabled,
		EnabledAndToggledOn
	}

	/// <summary>
	/// The encoding the document's source is read back in.
	/// </summary>
	public enum EncodingType
	{
		ASCII,
		WindowsCurrent,
		takeFromServer
	}

	public enum HtmlEditorScrollbars
	{
		None,
		Auto
	}

	/// <summary>
	/// The block that Enter starts.
	/// </summary>
	public enum HtmlEditorTagOnEnter
	{
		Paragraph
	}
}
