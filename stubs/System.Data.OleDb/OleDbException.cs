// Stands in for the Jet engine and OleDb (with OleDbConnection.cs): OleDbException, OleDbError and
// OleDbErrorCollection. SQLite's errors are raised with the Jet NativeError numbers that the code steers
// on (a missing file or table, no privileges, a damaged or locked database, a read-only database, a
// column that already exists). Errors Jet has no number for here keep SQLite's own (positive) code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbException : DbException
	{
		internal const int FileNotFound = -534578963;
		internal const int NoPrivileges = -67044352;
		internal const int Damaged = -536544438;
		internal const int Locked = -534709256;
		internal const int InUse = -534381846;
		internal const int TableNotFound = -524420377;
		internal const int CannotSave = -198839259;
		internal const int ColumnExists = -539297252;

		private readonly OleDbErrorCollection errors;

		internal OleDbException(int nativeError, string message) : base(message)
		{
			this.errors = new OleDbErrorCollection(new OleDbError[] { new OleDbError(nativeError, message) });
		}

		public OleDbErrorCollection Errors { get { return this.errors; } }

		/// <summary>
		/// SQLite's error as Jet reports it; opening tells a failed Open from a failed statement.
		/// </summary>
		internal static OleDbException From(SqliteException e, bool opening)
		{
			string message = e.Message.Substring(e.Message.LastIndexOf('\n') + 1).Trim();
			int nativeError = (int)e.ErrorCode;
			switch (e.ErrorCode)
			{
				case SQLiteErrorCode.Error:
					if (message.StartsWith("no such table"))
						nativeError = TableNotFound;
					else if (message.StartsWith("duplicate column name"))
						nativeError = ColumnExists;
					break;
				case SQLiteErrorCode.Perm:
				case SQLiteErrorCode.CantOpen:
					nativeError = opening ? NoPrivileges : CannotSave;
					break;
				case SQLiteErrorCode.ReadOnly:
					nativeError = CannotSave;
					break;
				case SQLiteErrorCode.Corrupt:
				case SQLiteErrorCode.NotADatabase:
					nativeError = Damaged;
					break;
				case SQLiteErrorCode.Busy:
					nativeError = Locked;
					break;
				case SQLiteErrorCode.Locked:
					nativeError = InUse;
					break;
			}
			return new OleDbException(nativeError, message);
		}

		/// <summary>
		/// Runs a SQLite call, raising its error as Jet's.
		/// </summary>
		internal static T Run<T>(Func<T> call)
		{
			try
			{
				return call();
			}
			catch (SqliteException e)
			{
				throw From(e, false);
			}
		}
	}

	public sealed class OleDbError
	{
		internal OleDbError(int nativeError, string message)
		{
			this.NativeError = nativeError;
			this.Message = message;
		}

		public int NativeError { get; private set; }
		public string Message { get; private set; }
	}

	public sealed class OleDbErrorCollection : ReadOnlyCollection<OleDbError>
	{
		internal OleDbErrorCollection(IList<OleDbError> errors) : base(errors)
		{
		}
	}
}
