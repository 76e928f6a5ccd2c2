/*
 * Queues command strings in three separate lists (update, insert and delete), with a parallel Guid
 * list for each kind, and reports how many commands are queued in total.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace RENVATRA
{
	public class DataChanges
	{
		/// <summary>
		/// Sums only the three command lists; the Guid lists are ignored, so recording IDs never
		/// changes Count.
		/// </summary>
		public int Count
		{
			get
			{
				return
					this.updateCommands.Count +
					this.insertCommands.Count +
					this.deleteCommands.Count;
			}
		} // int Count

		public readonly StringCollection updateCommands = new
			StringCollection();

		public readonly StringCollection insertCommands = new
			StringCollection();

		public readonly StringCollection deleteCommands = new
			StringCollection();

		public readonly Collection<Guid> updateIDs = new
			Collection<Guid>();

		public readonly Collection<Guid> insertIDs = new
			Collection<Guid>();

		public readonly Collection<Guid> deleteIDs = new
			Collection<Guid>();
	} // class DataChanges
}
