/*
 * Recordset for a hymnal's Stanza records that keeps a word index of stanza text up to date. Save
 * and OnRecord2Deleted add and remove stanza ids under the words of their text. A schema change
 * that modifies the isRefrain column triggers a one-pass fill of that column from each row's
 * number. GetReorderField limits reordering to stanzas of the same hymn.
 */
using System;
using System.Collections.Generic;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets
{
	public sealed class Stanzas : ModuleRecordset<Stanza, Stanzas, Hymnal>
	{
		/// <summary>
		/// The column list handed to the base depends on whether the hymnal is open in Normal mode
		/// and is not a user hymnal. The index is created after the base constructor runs.
		/// </summary>
		public Stanzas(Hymnal hymnal) : base(hymnal, hymnal.OpenMode == ModuleOpenMode.Normal && !hymnal.IsUser ? new string[] { "hymnID", "scripture", "isSelectedDefault", "authors" } : new string[] { "order", "hymnID", "number", "language", "scripture", "isSelectedDefault" }, "Stanzas")
		{
			this.index = new StanzasIndex(this);
		}
		protected override void OnDataSchemaChanged(RENVATRA.DataSchemaChangedEventArgs e)
		{
			// The fill runs inside a modal progress dialog before the base handler sees the
			// change.
			if (e.type == RENVATRA.DataSchemaChangeType.ColumnModified && e.columnName.Equals("isRefrain"))
			{
				using (RENVATRA.ProgressDialog progress = new RENVATRA.ProgressDialog(true))
				{
					progress.Text = "Lutheran Service Builder";
					progress.Label = "Updating " + this.Name + "...";
					progress.DoWork += new RENVATRA.ProgressedMethod(this.progress_DoPopulateIsRefrain);
					progress.ShowDialog("modified");
				}
			}
			base.OnDataSchemaChanged(e);
		}
		private void progress_DoPopulateIsRefrain(object sender, RENVATRA.ProgressedMethodArgs e)
		{
			e.Maximum = RENVATRA.Data.GetTableCount(this.Connection, this.Name);
			e.Value = 0;
			System.Data.OleDb.OleDbCommand command1 = null;
			System.Data.OleDb.OleDbDataReader reader = null;
			System.Data.OleDb.OleDbCommand command2 = null;
			try
			{
				command1 = this.Connection.CreateCommand();
				command1.CommandText = "SELECT [id], [number] FROM [" + this.Name + "]";
				reader = command1.ExecuteReader();
				command2 = this.Connection.CreateCommand();
				while (reader.Read())
				{
					Guid id = reader.GetGuid(0);
					string number = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
					// A row is a refrain when its number starts with "ref" in any case: "Refrain"
					// gives true, and "1" or a null number gives false.
					bool isRefrain = number.StartsWith("ref", StringComparison.CurrentCultureIgnoreCase);
					command2.CommandText = "UPDATE [" + this.Name + "] SET [isRefrain]=" + RENVATRA.Data.FormatSQLValue(isRefrain) + " WHERE (([id]=" + RENVATRA.Data.FormatSQLValue(id, typeof(Guid)) + "))";
					command2.ExecuteNonQuery();
					e.Value++;
				}
			}
			catch (Exception exception)
			{
				// Any failure stops the loop and is only logged, and rows already updated stay
				// updated.
				RENVATRA.DebugLog.WriteLine("Stanzas.progress_DoPopulateIsRefrain: conversion stopped: " + exception.Message);
			}
			finally
			{
				// The reader and both commands are released here whether or not the loop finished.
				if (reader != null)
				{
					if (!reader.IsClosed)
					{
						reader.Close();
					}
					reader.Dispose();
				}
				if (command1 != null)
				{
					command1.Dispose();
				}
				if (command2 != null)
				{
					command2.Dispose();
				}
			}		
		}
		private StanzasIndex index;
		public StanzasIndex Index
		{
			get { return this.index; }
		}
		protected override void OnRecord2Deleted(Record2EventArgs e)
		{
			// The deleted stanza's id is removed from the index entry of every word of its text
			// before the base handler runs.
			Stanza stanza = (Stanza)e.Record2;
			Guid id = stanza.id;
			System.Collections.Specialized.StringCollection stanzaWords = Globals.GetIndexWords(stanza.text);
			for (int j = 0; j < stanzaWords.Count; j++)
			{
				System.Collections.ObjectModel.Collection<Guid> indexed = this.Index.GetGuids(stanzaWords[j]);
				indexed.Remove(id);
				this.Index.SetGuids(stanzaWords[j], indexed);
			}
			base.OnRecord2Deleted(e);
		}
		/// <summary>
		/// A stanza whose text is saved new or changed is indexed under the words it gained and
		/// taken out from under the words it lost.
		/// </summary>
		protected internal override bool Save(Stanza record, long timestamp)
		{
			RENVATRA.Recordsets.Record2Field text = record.fields[record.IndexOf("text")];
			// Only a record that is not deleted, and is new or has a current text value, is
			// re-indexed. The old and new word lists are read before base.Save, and a new record
			// passes null as its old text.
			bool indexed = !record.IsDeleted && (record.IsAdded || text.currentValue != null);
			System.Collections.Specialized.StringCollection oldWords = Globals.GetIndexWords(record.IsAdded ? null : text.originalValue as string);
			System.Collections.Specialized.StringCollection newWords = Globals.GetIndexWords(record.text);
			if (!base.Save(record, timestamp))
				return false;
			// The index is touched only after a successful save. Removal writes back only when the
			// id was present, and addition skips words already holding the id, so repeated saves
			// do not duplicate entries.
			for (int j = 0; indexed && j < oldWords.Count; j++)
			{
				if (newWords.Contains(oldWords[j]))
					continue;
				System.Collections.ObjectModel.Collection<Guid> ids = this.Index.GetGuids(oldWords[j]);
				if (ids.Remove(record.id))
					this.Index.SetGuids(oldWords[j], ids);
			}
			for (int j = 0; indexed && j < newWords.Count; j++)
			{
				System.Collections.ObjectModel.Collection<Guid> ids = this.Index.GetGuids(newWords[j]);
				if (ids.Contains(record.id))
					continue;
				ids.Add(record.id);
				this.Index.SetGuids(newWords[j], ids);
			}
			return true;
		}
		/// <summary>
		/// Returns every stanza in this recordset with the same hymnID as me, including me, in
		/// recordset order.
		/// </summary>
		protected override System.Collections.ObjectModel.Collection<Stanza> GetReorderField(Stanza me)
		{
			System.Collections.ObjectModel.Collection<Stanza> subCollection = new System.Collections.ObjectModel.Collection<Stanza>();
			for (int x = 0; x < this.Count; x++)
			{
				Stanza stanza = this[x];
				if (me.hymnID.Equals(stanza.hymnID))
				{
					subCollection.Add(stanza);
				}
			}
			return subCollection;
		}
	}
}
