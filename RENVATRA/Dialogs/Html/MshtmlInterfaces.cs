using System;
using System.Collections;
using System.Drawing;

namespace RENVATRA.Dialogs.Html
{
	// The HTML engine's interfaces, hand-declared with the members, names and casing that the editor,
	// its site and the content editor call. The document object behind them is the HTMLDocument class.

	public interface IHTMLDocument2
	{
		void SetDesignMode(string mode);
		IHTMLBodyElement GetBody();
		IHTMLWindow2 GetParentWindow();
		bool QueryCommandEnabled(string cmdID);
		bool QueryCommandState(string cmdID);
		object QueryCommandValue(string cmdID);
		bool ExecCommand(string cmdID, bool showUI, object value);
		string GetReadyState();
		IHTMLSelectionObject GetSelection();
		void SetOnkeypress(object handler);
		void SetOnclick(object handler);
		/// <summary>Writes HTML into the document; the first write after a load starts a new one.</summary>
		void Write(params object[] psarray);
		/// <summary>Ends the writing started by Write; the document then loads what was written.</summary>
		void Close();
	}

	public interface IHTMLDocument5
	{
		object onfocusin { set; }
		object onfocusout { set; }
	}

	public interface IHTMLWindow2
	{
		object onscroll { set; }
		/// <summary>The event being handled, null outside an event handler.</summary>
		IHTMLEventObj eventobj { get; }
	}

	public interface IHTMLEventObj
	{
		string EventType { get; }
	}

	public interface IHTMLElement
	{
		string tagName { get; }
		IHTMLElement parentElement { get; }
		/// <summary>Every element inside this one, in document order.</summary>
		IHTMLElementCollection all { get; }
		string className { get; }
		string innerHTML { get; }
		string outerHTML { get; }
	}

	public interface IHTMLElement2
	{
		int GetScrollHeight();
	}

	public interface IHTMLElementCollection : IEnumerable
	{
	}

	public interface IHTMLBodyElement : IHTMLElement
	{
		IHTMLTxtRange createTextRange();
	}

	public interface IHTMLTxtRange
	{
		string htmlText { get; }
		void pasteHTML(string html);
		void select();
		bool execCommand(string cmdID, bool showUI, object value);
		IHTMLTxtRange duplicate();
		void collapse(bool start);
		IHTMLElement parentElement();
		void moveToElementText(IHTMLElement element);
		/// <summary>how is "StartToStart", "StartToEnd", "EndToStart" or "EndToEnd": this range's end
		/// point first, then the end point of sourceRange it is moved to.</summary>
		void setEndPoint(string how, IHTMLTxtRange sourceRange);
	}

	public interface IHTMLSelectionObject
	{
		/// <summary>An IHTMLTxtRange, or an IHTMLControlRange when SelectionType is "Control".</summary>
		object createRange();
		/// <summary>"None" (a caret), "Text" or "Control".</summary>
		string SelectionType { get; }
		void Empty();
	}

	public interface IHTMLControlRange
	{
		IHTMLElement Item(int index);
		int GetLength();
	}

	/// <summary>Told of every change of the markup it is registered for.</summary>
	public interface IHTMLChangeSink
	{
		void Notify();
	}

	public interface IMarkupContainer2
	{
		void registerForDirtyRange(IHTMLChangeSink changeSink, out uint cookie);
	}

	public interface IMarkupServices
	{
		void CreateMarkupPointer(out IMarkupPointer pointer);
		void MoveRangeToPointers(IMarkupPointer start, IMarkupPointer finish, IHTMLTxtRange range);
		void MovePointersToRange(IHTMLTxtRange range, IMarkupPointer start, IMarkupPointer finish);
	}

	/// <summary>A place in the markup that stays where it is while the markup around it changes.</summary>
	public interface IMarkupPointer
	{
		void MoveAdjacentToElement(IHTMLElement element, POINTER_ADJACENCY adjacency);
		/// <summary>The adjacency as a number: 0 before the start tag, 1 after it, 2 before the end
		/// tag, 3 after it (the values of POINTER_ADJACENCY and _ELEMENT_ADJACENCY).</summary>
		void MoveAdjacentToElement(IHTMLElement element, int adjacency);
		void IsRightOfOrEqualTo(IMarkupPointer other, out bool result);
		void IsLeftOfOrEqualTo(IMarkupPointer other, out bool result);
	}

	public enum POINTER_ADJACENCY
	{
		POINTER_ADJACENCY_BeforeBegin = 0,
		POINTER_ADJACENCY_AfterEnd = 3
	}

	public enum _ELEMENT_ADJACENCY
	{
		ELEM_ADJ_BeforeBegin = 0,
		ELEM_ADJ_AfterEnd = 3
	}

	public interface IDisplayServices
	{
		void CreateDisplayPointer(out IDisplayPointer pointer);
		void GetCaret(out IHTMLCaret caret);
	}

	public interface IDisplayPointer
	{
		void MoveToMarkupPointer(IMarkupPointer pointer, IDisplayPointer lineContext);
	}

	public interface IHTMLCaret
	{
		void MoveCaretToPointer(IDisplayPointer pointer, bool scrollIntoView, CARET_DIRECTION direction);
		/// <summary>The caret's place in the document's window (translate) or in the document.</summary>
		void GetLocation(out Point point, bool translate);
	}

	public enum CARET_DIRECTION
	{
		CARET_DIRECTION_FORWARD = 3
	}

	public interface IHTMLEditServices
	{
		void AddDesigner(IHTMLEditDesigner designer);
	}

	/// <summary>Joins in the editing: it sees each event before the document handles it and is told
	/// after the document has.</summary>
	public interface IHTMLEditDesigner
	{
		/// <summary>Returns 0 when the designer has handled the event, 1 to let the document handle it.</summary>
		int PreHandleEvent(int dispId, IHTMLEventObj eventObj);
		int PostEditorEventNotify(int dispId, IHTMLEventObj eventObj);
	}
}
