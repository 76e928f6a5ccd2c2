using System;
using System.Drawing.Design;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using RENVATRA.Dialogs;

namespace RENVATRA
{
	/// <summary>
	/// Notifies consumers of changes to a data schema etc..to re-sync with the database.
	/// </summary>
	/// <param name="e"></param>
	public delegate void DataSchemaChangedEventHandler(DataSchemaChangedEventArgs e);
	
	/// <summary>
	/// Defines callback prototypes.
	/// </summary>
	public delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);
	
	/// <summary>
	/// The struct is passed by ref, so the native pointer in lParam is marshalled as a
	/// KBDLLHOOKSTRUCT. Any delegate handed to native code must stay referenced for as long as the
	/// hook is installed, or the garbage collector can reclaim it.
	/// </summary>
	public delegate int LowLevelKeyboardProc(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);
	
	/// <summary>
	/// This handler takes only the args and has no sender parameter, unlike the usual EventHandler
	/// pattern.
	/// </summary>
	public delegate void KeyboardHookEventHandler(KeyboardHookEventArgs e);
	
	/// <summary>
	/// The mouse counterpart of LowLevelKeyboardProc: lParam arrives as an MSLLHOOKSTRUCT.
	/// </summary>
	public delegate int LowLevelMouseProc(int nCode, IntPtr wParam, ref MSLLHOOKSTRUCT lParam);

	/// <summary>
	/// These are the check states of a button. GETCHECK returns one of them, and SETCHECK is given
	/// one of them.
	/// </summary>
	public enum BST : Int32 {
		UNCHECKED = 0,
		CHECKED = 1,
		INDETERMINATE = 2,
		Checked = CHECKED
	}

	/// <summary>
	/// Values are fixed at 0 and 1 so that they stay stable if they are stored or compared as
	/// integers. The handlers name an added column by what it is for: a new column, one whose
	/// values are filled from another, one that takes over a renamed column.
	/// </summary>
	public enum DataSchemaChangeType : Int32 {
		Add = 0,
		Drop = 1,
		AddColumn = Add,
		ColumnModified = Add,
		FieldRenamed = Add
	}

	/// <summary>
	/// The download dialog passes None for the received count and Abbreviation for the total, so
	/// the unit appears only once in the progress text. Automatic and Always are the names of the
	/// same pair elsewhere.
	/// </summary>
	public enum DisplayUnits : Int32 {
		None = 0,
		Word = 1,
		Abbreviation = 2,
		Automatic = None,
		Always = Abbreviation,
		Abbreviated = Abbreviation,
		Caption = Abbreviation
	}

	public struct BM {
		/// <summary>
		/// These are decimal forms of hex values: 240 is 0xF0 and 241 is 0xF1.
		/// </summary>
		public const Int32 GETCHECK = 240;
		public const Int32 SETCHECK = 241;
	}

	public struct BS {
		public const Int32 AUTOCHECKBOX = 3;
	}

	/// <summary>
	/// Edit Specific Win32 message parameters
	/// </summary>
	public struct EM {
		/// <summary>
		/// The values in this group mix hex and decimal. CANUNDO is 198, which is 0xC6.
		/// </summary>
		public const Int32 CUT = 0x300;
		public const Int32 COPY = 0x301;
		public const Int32 PASTE = 0x302;
		public const Int32 CLEAR = 0x303;
		public const Int32 UNDO = 0x304;
		public const Int32 GETTEXTLENGTHEX = 0x45F;
		public const Int32 CANUNDO = 198;
		public const Int32 CANPASTE = 0x432;
	}

	public struct EP {
		public const Int32 EDITTEXT = 1;
	}

	public struct ETS {
		public const Int32 DISABLED = 4;
		public const Int32 NORMAL = 1;
		public const Int32 READONLY = 6;
	}

	public struct FW {
		public const Int32 DONTCARE = 0;
		public const Int32 THIN = 100;
		public const Int32 EXTRALIGHT = 200;
		/// <summary>
		/// Paired names share one value, for example EXTRALIGHT and ULTRALIGHT are both 200, so
		/// either name gives the same weight.
		/// </summary>
		public const Int32 ULTRALIGHT = 200;
		public const Int32 LIGHT = 300;
		public const Int32 NORMAL = 400;
		public const Int32 REGULAR = 400;
		public const Int32 MEDIUM = 500;
		public const Int32 SEMIBOLD = 600;
		public const Int32 DEMIBOLD = 600;
		public const Int32 BOLD = 700;
		public const Int32 EXTRABOLD = 800;
		public const Int32 ULTRABOLD = 800;
		public const Int32 HEAVY = 900;
		public const Int32 BLACK = 900;
	}

	public struct CHARSET {
		public const Int32 ANSI = 0;
		public const Int32 DEFAULT = 1;
		/// <summary>
		/// OEM is 255, which is 0xFF, the highest value a byte-sized charset field can hold.
		/// </summary>
		public const Int32 OEM = 255;
	}

	public struct CLIP {
		public const Int32 DEFAULT_PRECIS = 0;
		public const Int32 EMBEDDED = 0x80;
		public const Int32 LH_ANGLES = 16;
		public const Int32 STROKE_PRECIS = 2;
	}

	public enum FF : Int32 {
		ROMAN = 0x10,
		SWISS = 0x20,
		MODERN = 0x30,
		SCRIPT = 0x40,
		DECORATIVE = 0x50,
		Roman = ROMAN,
		Swiss = SWISS,
		Modern = MODERN,
		Script = SCRIPT,
		Decorative = DECORATIVE
	}

	public struct GWL {
		/// <summary>
		/// These window indexes are negative offsets, -16 and -20, and must keep their sign.
		/// </summary>
		public const Int32 STYLE = (-16);
		public const Int32 EXSTYLE = (-20);
	}

	public struct OUT {
		public const Int32 DEFAULT_PRECIS = 0;
		public const Int32 DEVICE_PRECIS = 5;
		public const Int32 OUTLINE_PRECIS = 8;
		public const Int32 RASTER_PRECIS = 6;
		public const Int32 STRING_PRECIS = 1;
		public const Int32 STROKE_PRECIS = 3;
		public const Int32 TT_ONLY_PRECIS = 7;
		public const Int32 TT_PRECIS = 4;
	}

	public struct PITCH {
		public const Int32 DEFAULT = 0;
		public const Int32 FIXED = 1;
		public const Int32 VARIABLE = 2;
	}

	public struct PM {
		public const Int32 NOREMOVE = 0;
		public const Int32 REMOVE = 1;
		public const Int32 NOYIELD = 2;
	}

	public struct QUALITY {
		public const Int32 DEFAULT = 0;
		public const Int32 DRAFT = 1;
		public const Int32 PROOF = 2;
		public const Int32 NONANTIALIASED = 3;
		public const Int32 ANTIALIASED = 4;
	}

	/// <summary>
	/// Each value is a single bit, so flags combine with OR. For example WINDOW | CACHE is 3.
	/// </summary>
	public struct DCX {
		public const Int32 WINDOW = 1;
		public const Int32 CACHE = 2;
		public const Int32 NORESETATTRS = 4;
		public const Int32 CLIPCHILDREN = 8;
		public const Int32 CLIPSIBLINGS = 16;
		public const Int32 PARENTCLIP = 32;
		public const Int32 EXCLUDERGN = 64;
		public const Int32 INTERSECTRGN = 128;
		public const Int32 EXCLUDEUPDATE = 256;
		public const Int32 INTERSECTUPDATE = 512;
		public const Int32 LOCKWINDOWUPDATE = 1024;
		/// <summary>
		/// 2097152 is 0x200000.
		/// </summary>
		public const Int32 VALIDATE = 2097152;
	}

	public struct ERROR {
		public const Int32 SUCCESS = 0;
		public const Int32 INVALID_PARAMETER = 87;
		public const Int32 NO_CONNECTION = 668;
		public const Int32 USER_DISCONNECTION = 631;
	}

	/// <summary>
	/// These flags combine with OR. For example EXPLORER | ENABLEHOOK is 524288 + 32 = 524320.
	/// </summary>
	public struct OFN {
		public const Int32 ENABLEHOOK = 32;
		public const Int32 EXPLORER = 524288;
		public const Int32 FILEMUSTEXIST = 4096;
		public const Int32 HIDEREADONLY = 4;
		public const Int32 CREATEPROMPT = 8192;
		public const Int32 NOTESTFILECREATE = 65536;
		public const Int32 OVERWRITEPROMPT = 2;
		public const Int32 PATHMUSTEXIST = 2048;
	}

	// WININET constants
	public struct INTERNET_DIAL {
		public const Int32 FORCE_PROMPT = 8192;
		public const Int32 SHOW_OFFLINE = 16384;
		public const Int32 DIAL_UNATTENDED = 32768;
	}

	/// <summary>
	/// Every member is a distinct bit, so a reported state can hold several at once. For example
	/// LAN | Proxy is 6.
	/// </summary>
	[FlagsAttribute]
	public enum InternetConnectionState : uint {
		Configured = 64,
		LAN = 2,
		Modem = 1,
		ModemBusy = 8,
		Offline = 32,
		Proxy = 4,
		RASInstalled = 16
	}
}
