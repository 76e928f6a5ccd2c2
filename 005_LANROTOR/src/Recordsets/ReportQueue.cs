// Owner: presentation
using System;
using System.Collections.ObjectModel;
using RENVATRA;
using RENVATRA.Recordsets;
using LANROTOR.UsageServices;

namespace LANROTOR.Recordsets
{
	/// <summary>
	/// One use of a hymn to be reported: the hymn, the day, what of it was used and how.
	/// </summary>
	public sealed class ReportItem : ModuleRecord<ReportItem, ReportQueue, UserModule>
	{
		private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
			new Record2FieldSchema("id", typeof(Guid)),
			new Record2FieldSchema("created2", typeof(byte[]), 8),
			new Record2FieldSchema("createdBy", typeof(string), 50),
			new Record2FieldSchema("modified2", typeof(byte[]), 8),
			new Record2FieldSchema("modifiedBy", typeof(string), 50),
			new Record2FieldSchema("order", typeof(int)),
			new Record2FieldSchema("hymnalName", typeof(string), 255),
			new Record2FieldSchema("hymnID", typeof(Guid)),
			new Record2FieldSchema("dateUsed", typeof(DateTime)),
			new Record2FieldSchema("textMusic", typeof(int)),
			new Record2FieldSchema("usedSpanishStanzas", typeof(bool)),
			new Record2FieldSchema("format", typeof(int)),
			new Record2FieldSchema("reported", typeof(bool))
		};

		protected override Record2FieldSchema[] schema { get { return _schema; } }

		public DateTime dateUsed
		{
			get { object v = this["dateUsed"]; return v is DateTime ? (DateTime)v : DateTime.MinValue; }
			set { this["dateUsed"] = value; }
		}

		public UsedTextMusic textMusic
		{
			get { object v = this["textMusic"]; return v is int ? (UsedTextMusic)(int)v : UsedTextMusic.Unknown; }
			set { this["textMusic"] = (int)value; }
		}

		public bool UsedSpanishStanzas
		{
			get { object v = this["usedSpanishStanzas"]; return v is bool ? (bool)v : false; }
			set { this["usedSpanishStanzas"] = value; }
		}

		public UsedFormat format
		{
			get { object v = this["format"]; return v is int ? (UsedFormat)(int)v : UsedFormat.Bulletin; }
			set { this["format"] = (int)value; }
		}

		/// <summary>
		/// The hymn used, looked up in the hymnals.
		/// </summary>
		public Hymn Hymn
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// Marks the use reported (and saves it).
		/// </summary>
		public void Reported()
		{
			throw new NotImplementedException("skeleton");
		}
	}

	/// <summary>
	/// The uses of hymns waiting to be reported, and when the last report was sent.
	/// </summary>
	public sealed class ReportQueue : ModuleRecordset<ReportItem, ReportQueue, UserModule>
	{
		public ReportQueue(UserModule user)
			: base(user, new string[] { "order", "hymnalName", "hymnID", "dateUsed", "textMusic", "usedSpanishStanzas", "format", "reported" }, "ReportQueue")
		{
		}

		/// <summary>
		/// Queues a use of each hymn of the service, in what of it the service uses.
		/// </summary>
		public void Add(Service service, UsedFormat format)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// Queues a use of the hymn.
		/// </summary>
		public void Add(Hymn hymn, UsedTextMusic textMusic, UsedFormat format)
		{
			throw new NotImplementedException("skeleton");
		}

		/// <summary>
		/// The uses not reported yet.
		/// </summary>
		public Collection<ReportItem> Unreported
		{
			get { throw new NotImplementedException("skeleton"); }
		}

		/// <summary>
		/// When the last report was sent (ticks 0 for never).
		/// </summary>
		public DateTime LastReport
		{
			get { throw new NotImplementedException("skeleton"); }
		}
	}
}
