// Owner: ui-shell
using System;

namespace LANROTOR.Tasks
{
	/// <summary>
	/// The icons of a task set, in its order.
	/// </summary>
	public sealed class TaskIconCollection : System.Collections.CollectionBase
	{
		public TaskIcon this[int index]
		{
			get { return (TaskIcon)this.List[index]; }
		}

		/// <summary>
		/// The last icon, null when there is none.
		/// </summary>
		public TaskIcon Last
		{
			get { return this.Count > 0 ? this[this.Count - 1] : null; }
		}

		public int Add(TaskIcon icon)
		{
			return this.List.Add(icon);
		}

		public void Insert(int index, TaskIcon icon)
		{
			this.List.Insert(index, icon);
		}
	}
}
