/*
 * Keeps a word index over stanza texts in the StanzasIndex table, where each row maps one word to
 * a blob of 16-byte stanza GUIDs. Lookups run a LIKE query for a word pattern and split the blobs
 * back into GUIDs, optionally combining several words as a union or an intersection. Writes
 * delete, update or insert a word's row, depending on whether the ID list is empty and whether the
 * row exists. A statement that fails with one specific native OLE DB error first rebuilds the
 * whole table from the stanzas behind a progress dialog and is then retried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using RENVATRA;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets;

public sealed class StanzasIndex : IUpdatableTable, IRecordset, IEnumerable
{
	#region Construct
	private Stanzas stanzas;

	internal StanzasIndex(Stanzas stanzas) => this.stanzas = stanzas;
	#endregion
	#region Public Methods

	/// <summary>
	/// Getting resolves each ID from GetGuids through Stanzas.Find, in blob order; setting stores
	/// the given stanzas' ids as the word's full list, so an empty collection removes the word's
	/// row.
	/// </summary>
	public Collection<Stanza> this[string index]
	{
		get
		{
			var ids = GetGuids(index);
			var stanzas = new Collection<Stanza>();

			for (int k = 0; k < ids.Count; k++)
				stanzas.Add(this.stanzas.Find(ids[k]));

			return stanzas;
		}
		set
		{
			var ids = new Collection<Guid>();
			for (int k = 0; k < value.Count; k++)
				ids.Add(value[k].id);
			SetGuids(index, ids);
		}
	}

	#endregion
	
	#region Static Methods
	
	public Collection<Guid> GetGuids(string index)
	{
		var ids = new Collection<Guid>();

		OleDbDataReader reader = null;
		try
		{
			reader = GetIndex(index);
			while (reader.Read())
			{
				// GetBytes with a null buffer returns the blob length, which is then read in
				// 16-byte steps, one GUID per step. Example: a 48-byte blob yields GUIDs from
				// offsets 0, 16 and 32.
				long length = reader.GetBytes(0, 0, null, 0, 0);
				byte[] buffer = new byte[16];

				for (long k = 0; k < length; k += 16)
				{
					reader.GetBytes(0, k, buffer, 0, 16);

					var id = new Guid(buffer);
					
					// A LIKE pattern can match several rows, so a GUID already taken from an
					// earlier row or chunk is skipped and first-seen order is kept.
					if (!ids.Contains(id))
						ids.Add(new Guid(buffer));
				}
			}
		}
		finally
		{
			if (reader != null)
			{
				// GetIndex hands the reader over open, so it is closed here even if reading
				// throws.
				reader.Close();
				reader.Dispose();
			}
		}

		return ids;
	}

	public Collection<Guid> GetGuids(StringCollection indices, IndexCombineMode mode)
	{
		// An empty word list gives an empty result, not every stanza.
		if (indices.Count == 0)
			return new Collection<Guid>();

		var ids = GetGuids(indices[0]);

		// In Or mode the GUID lists are merged as a union; in the other mode only GUIDs present
		// in every list are kept.
		if (mode == IndexCombineMode.Or)
		{
			for (int k = 1; k < indices.Count; k++)
			{
				var ids2 = GetGuids(indices[k]);
				for (int j = 0; j < ids2.Count; j++)
				{
					if (!ids.Contains(ids2[j]))
						ids.Add(ids2[j]);
				}
			}
		}
		else
		{
			for (int k = 1; k < indices.Count; k++)
			{
				var ids2 = GetGuids(indices[k]);
				// j only advances when ids[j] is kept, because RemoveAt shifts the next entry into
				// position j. Example: [A, B, C] against [B, D] ends as [B].
				for (int j = 0; j < ids.Count; )
				{
					if (ids2.Contains(ids[j]))
						j++;
					else
						ids.RemoveAt(j);
				}
			}
		}

		return ids;
	}

	public void SetGuids(string index, Collection<Guid> ids)
	{
		// An empty list deletes the word's row instead of storing a zero-length blob.
		if (ids.Count == 0)
		{
			if (IndexExists(index))
				DeleteIndex(index);
			return;
		}

		var idBytes = GuidsToBytes(ids);
		if (IndexExists(index))
			UpdateIndex(index, idBytes);
		else
			CreateIndex(index, idBytes);
	}

	private void CreateIndex(string index, byte[] data)
	{
		var command = new System.Text.StringBuilder();
		
		command.Append("INSERT INTO [");
		command.Append("StanzasIndex");
		command.Append("] ([id], [word], [modified2], [stanzaIDs]) VALUES (");		
		// A new row gets a fresh random id, the current UTC time as the 8-byte ToBinary value in
		// modified2, and the GUID blob.
		command.Append(Data.FormatSQLValue(Guid.NewGuid(), typeof(Guid), 0, true)); command.Append(", ");
		command.Append(Data.FormatSQLValue(index, typeof(string)) + ", ");
		command.Append(Data.FormatSQLValue(BitConverter.GetBytes(DateTime.UtcNow.ToBinary()))); command.Append(", ");
		command.Append(Data.FormatSQLValue(data));

		command.Append(");");

		OleDbCommand comm = null;
		while (true)
		{
			try
			{
				comm = new OleDbCommand(command.ToString(), stanzas.Connection);
				comm.ExecuteNonQuery();
				break;
			}
			catch (OleDbException e)
			{
				// On one specific native error code the table is rebuilt through
				// CreateStanzasIndex and the loop retries the statement; any other OLE DB error is
				// wrapped in HandoffException. Every statement in this class follows this pattern.
				if (e.Errors.Count > 0 && e.Errors[0].NativeError == -524420377)
					CreateStanzasIndex();
				else
					throw new HandoffException(e);
			}
			finally
			{
				if (comm != null)
				{
					comm.Dispose();
				}
			}
		}
	}

	private void DeleteIndex(string index)
	{
		var command = new System.Text.StringBuilder();

		// Deletes every row whose word matches exactly; the wildcard handling of GetIndex does not
		// apply here.
		command.Append("DELETE FROM [StanzasIndex] WHERE ([word]=");
		command.Append(Data.FormatSQLValue(index, typeof(string)));
		command.Append(");");
		
		OleDbCommand comm = null;
		while (true)
		{
			try
			{
				comm = new OleDbCommand(command.ToString(), stanzas.Connection);
				comm.ExecuteNonQuery();
				break;
			}
			catch (OleDbException e)
			{
				if (e.Errors.Count > 0 && e.Errors[0].NativeError == -524420377)
					CreateStanzasIndex();
				else
					throw new HandoffException(e);
			}
			finally
			{
				if (comm != null)
					comm.Dispose();
			}
		}
	}

	private OleDbDataReader GetIndex(string index)
	{
		var command = new System.Text.StringBuilder();

		command.Append("SELECT [stanzaIDs] FROM [StanzasIndex] WHERE (");
		// Turns the formatted literal into a LIKE pattern: each '?' becomes '_', and each '*'
		// becomes text that, inside a single-quoted literal, splices a '%' between pieces joined
		// with +.
		command.Append("[word] LIKE " + Data.FormatSQLValue(index, typeof(string)).Replace('?', '_').Replace("*", "' + '%' + '"));
		command.Append(");");

		OleDbCommand comm = null;
		while (true)
		{
			try
			{
				comm = new OleDbCommand(command.ToString(), stanzas.Connection);
				// The reader is returned open and the caller must close it; the finally block only
				// disposes the command.
				return comm.ExecuteReader();
			}
			catch (OleDbException e)
			{
				if (e.Errors.Count > 0 && e.Errors[0].NativeError == -524420377)
					CreateStanzasIndex();
				else
					throw new HandoffException(e);
			}
			finally
			{
				if (comm != null)
					comm.Dispose();
			}
		}
	}

	private bool IndexExists(string index)
	{
		var command = new System.Text.StringBuilder();

		// OLE DB binds ? parameters by position, so the @word name given below plays no part in
		// matching; a null word is sent as an empty string.
		command.Append("SELECT Count([word]) FROM [StanzasIndex] WHERE ([word]=?);");

		OleDbCommand comm = null;
		while (true)
		{
			try
			{
				comm = new OleDbCommand(command.ToString(), stanzas.Connection);
				comm.Parameters.AddWithValue("@word", index ?? string.Empty);
				return (int)comm.ExecuteScalar() > 0;
			}
			catch (OleDbException e)
			{
				if (e.Errors.Count > 0 && e.Errors[0].NativeError == -524420377)
					CreateStanzasIndex();
				else
					throw new HandoffException(e);
			}
			finally
			{
				if (comm != null)
				{
					comm.Dispose();
				}
			}
		}
	}

	private void UpdateIndex(string index, byte[] data)
	{
		var command = new System.Text.StringBuilder();

		// Only modified2 and the GUID blob change, on every row with exactly this word.
		command.Append("UPDATE [StanzasIndex] SET [modified2]= ");
		command.Append(Data.FormatSQLValue(BitConverter.GetBytes(DateTime.UtcNow.ToBinary())));
		command.Append(", [stanzaIDs]= ");
		command.Append(Data.FormatSQLValue(data));
		command.Append(" WHERE [word]=?;");

		OleDbCommand comm = null;
		while (true)
		{
			try
			{
				comm = new OleDbCommand(command.ToString(), stanzas.Connection);
				comm.Parameters.AddWithValue("@word", index ?? string.Empty);
				comm.ExecuteNonQuery();
				break;
			}
			catch (OleDbException e)
			{
				if (e.Errors.Count > 0 && e.Errors[0].NativeError == -524420377)
					CreateStanzasIndex();
				else
					throw new HandoffException(e);
			}
			finally
			{
				if (comm != null)
				{
					comm.Dispose();
				}
			}
		}
	}
	
	private byte[] GuidsToBytes(Collection<Guid> ids)
	{
		// Lays the GUIDs end to end with ToByteArray, the layout the Guid(byte[]) constructor in
		// GetGuids reads back. Example: 3 IDs give 48 bytes, with ID k at offset k*16.
		var bytes = new byte[ids.Count * 16];
		{
			for (int k = 0; k < ids.Count; k++)
			{
				byte[] temp = ids[k].ToByteArray();
				for (int j = 0; j < 16; j++)
				{
					bytes[k * 16 + j] = temp[j];
				}
			}
		}
		return bytes;
	}

	
	private void CreateStanzasIndex()
	{
		// create our dialog
		using (ProgressDialog dialog = new ProgressDialog(true))
		{
			dialog.Text = "Creating Index of Hymn Texts...";
			dialog.DoWork += new ProgressedMethod(progress_DoWork);
			// begin initialization
			dialog.ShowDialog();
		}
	}

	private void progress_DoWork(object sender, ProgressedMethodArgs e)
	{
		// adjust progress to fit meter scale
		e.Maximum = stanzas.Count;
		e.Value = 0;
		e.Label = "Creating Index of Hymn Texts...";

		// create dictionary
		Dictionary<string, Collection<Guid>> index = new Dictionary<string, Collection<Guid>>();

		Guid id;
		StringCollection words;
		Collection<Guid> ids;
		
		int count;
		foreach (Stanza stanza in stanzas)
		{
			id = stanza.id;

			// A stanza adds its id at most once per word, so a word repeated within one stanza
			// still lists that stanza once.
			words = Globals.GetIndexWords(stanza.text);
			for (count = 0; count < words.Count; count++)
			{
				if (index.ContainsKey(words[count]))
				{
					// get IDs
					ids = index[words[count]];
					if (!ids.Contains(id))
					{
						ids.Add(id);
						index[words[count]] = ids;
					}
				}
				else
				{
					// create IDs collection
					ids = new Collection<Guid>();
					ids.Add(id); // add hymn ID to collection
					// add to index collection
					index.Add(words[count], ids);
				}
			}

			// add progress
			e.Value += 1;
		}

		// adjust progress to fit meter scale
		e.Maximum = index.Count;
		e.Value = 0;
		e.Label = "Saving Index of Hymn Texts...";

		// create it
		this.Create();

		// insert values
		byte[] uuid = BitConverter.GetBytes(stanzas.LastUpdated.ToBinary());
		OleDbCommand comm = null;
		try
		{
			// create command
			comm = stanzas.Connection.CreateCommand();

			// One INSERT per distinct word reuses a single command object, advancing the meter
			// after each.
			foreach (string word in index.Keys)
			{
				comm.CommandText =
					string.Format("INSERT INTO [StanzasIndex] ([id], [word], [modified2], [stanzaIDs]) VALUES ({0}, {1}, {2}, {3});",
						RENVATRA.Data.FormatSQLValue(Guid.NewGuid(), typeof (Guid), 0, true),
						RENVATRA.Data.FormatSQLValue(word, typeof (string), 50), // TEXT[50] index column
						RENVATRA.Data.FormatSQLValue(uuid),
						RENVATRA.Data.FormatSQLValue(GuidsToBytes(index[word]))
						);
				
				comm.ExecuteNonQuery();
				
				// increment progress
				e.Value += 1;
			}
		}
		finally
		{
			if (comm != null)
			{
				comm.Dispose();
			}
		}
	}

	private bool Create()
	{
		OleDbCommand comm = null;
		try
		{
			// Defines the columns every statement here uses: a GUID key, the word of up to 50
			// characters, and two binary columns.
			comm = new OleDbCommand("CREATE TABLE [StanzasIndex] ([id] UNIQUEIDENTIFIER PRIMARY KEY, [word] VARCHAR(50), [modified2] IMAGE, [stanzaIDs] IMAGE);", stanzas.Connection);

			comm.ExecuteNonQuery();
		}
		finally
		{
			if (comm != null)
			{
				comm.Dispose();
			}
		}
		return true;
	}
	#endregion
	#region IRecordset interface
	/// <summary>
	/// Of the explicit IRecordset members only Name, HasStaticCategories and SuspendReorder answer;
	/// each of the others throws.
	/// </summary>
	string IRecordset.Name => "StanzasIndex";
	bool IRecordset.Open() => throw new Exception("The method or operation is not implemented.");
	void IRecordset.Close() => throw new Exception("The method or operation is not implemented.");
	bool IRecordset.IsOpen => throw new Exception("The method or operation is not implemented.");
	bool IRecordset.HasChanges => throw new Exception("The method or operation is not implemented.");
	int IRecordset.Count => throw new Exception("The method or operation is not implemented.");
	bool IRecordset.Add(IRecord record) => throw new Exception("The method or operation is not implemented.");
	IRecord IRecordset.Append() => throw new Exception("The method or operation is not implemented.");
	bool IRecordset.HasStaticCategories => true;
	Type IRecordset.GetRecordType() => throw new Exception("The method or operation is not implemented.");
	void IRecordset.Revert() => throw new Exception("The method or operation is not implemented.");
	void IRecordset.Save() => throw new Exception("The method or operation is not implemented.");
	/// <summary>
	/// SuspendReorder always reads false and ignores writes.
	/// </summary>
	IRecord IRecordset.this[int index] => throw new Exception("The method or operation is not implemented."); bool IRecordset.SuspendReorder { get => false;
		set { } }

	private Record2ProgressEventHandler _OpenProgress;
	public event Record2ProgressEventHandler OpenProgress
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add
		{
			_OpenProgress += value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			_OpenProgress -= value;
		}
	}
	#endregion

	public DataChanges GetTableChanges(System.Data.SqlClient.SqlConnection connection, string sqlTableName, bool quick, ProgressedMethodArgs e)
	{
		if (quick)
		{
			// Quick mode leaves the comparison to Data.GetTableChanges; otherwise both tables are
			// loaded in full and passed to Data.GetChangesThorough.
			return Data.GetTableChanges(this.Connection, this.Name, connection, sqlTableName, e);
		}
		
		// thorough
		DataTable originalTable = null;
		DataTable updatedTable = null;
		
		try
		{
			e.Label = string.Format("Opening {0}...", Name);
			e.LogWriteLine(e.Label);
			originalTable = Data.OpenTable(this.Connection, this.Name, e);

			e.Label = string.Format("Opening {0}...", sqlTableName);
			updatedTable = Data.OpenTable(connection, sqlTableName, e);

			e.Label = string.Format("Getting changes to {0}...", Name);
			e.LogWriteLine(e.Label);
			return Data.GetChangesThorough(originalTable, updatedTable, e);
		}
		finally
		{
			// Both DataTables are disposed whether or not opening or comparing throws.
			if (originalTable != null)
				originalTable.Dispose();
			
			if (updatedTable != null)
				updatedTable.Dispose();
		}
	}

	public OleDbConnection Connection => stanzas.Module.Connection;

	public DateTime LastUpdated
	{
		get
		{
			if (this.Module != null)
			{
				// The timestamp lives in the module properties under this table's name, as UTF-8
				// decimal text of DateTime.ToBinary; a missing Module or unparsable text gives a
				// DateTime of zero ticks.
				var bytes = this.Module.Properties[this.Name];
				System.Text.Encoding encoding = System.Text.Encoding.UTF8;
				string s = encoding.GetString(bytes);
				if (long.TryParse(s, out long l))
					return DateTime.FromBinary(l);
			}
			return new DateTime(0);
		}
		set
		{
			if (this.Module == null)
				return;

			// Setting writes the same text form and saves the properties at once; with no Module
			// it does nothing.
			string s = value.ToBinary().ToString();
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
			this.Module.Properties[this.Name] = bytes;
			this.Module.Properties.Save();

		}
	}

	public Module Module => stanzas.Module;
	public string Name => "StanzasIndex";

	void IUpdatableTable.Save() => throw new System.Exception("The method or operation is not implemented.");
	System.Collections.IEnumerator IEnumerable.GetEnumerator() => throw new System.Exception("The method or operation is not implemented.");
}
