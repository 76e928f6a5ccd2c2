using System;

namespace LANROTOR
{
	public delegate void FindTopicEventHandle(object sender, FindTopicEventArgs e);

	/// <summary>
	/// The topic whose link was clicked in a hymn's details.
	/// </summary>
	public sealed class FindTopicEventArgs : EventArgs
	{
		public readonly string Topic;

		public FindTopicEventArgs(string topic)
		{
			this.Topic = topic;
		}
	}
}
