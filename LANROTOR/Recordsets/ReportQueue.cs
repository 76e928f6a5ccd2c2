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
			get
			{
				string hymnalName = this["hymnalName"] as string;
				object hymnID = this["hymnID"];
				return this.Module.Hymnals.FindHymn(hymnID is Guid ? (Guid)hymnID : Guid.Empty, ref hymnalName);
			}
		}

		public bool reported
		{
			get { object v = this["reported"]; return v is bool ? (bool)v : false; }
		}

		/// <summary>
		/// Marks the use reported (and saves it).
		/// </summary>
		public void Reported()
		{
			this["reported"] = true;
			this.Save();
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
		/// Queues a use of each hymn of the service (and of its elements' elements), in what of it
		/// the service uses, on the service's day.
		/// </summary>
		public void Add(Service service, UsedFormat format)
		{
			this.Add(service.elements, service.date, format);
		}

		private void Add(ServiceElementCollection elements, DateTime date, UsedFormat format)
		{
			foreach (ServiceElement element in elements)
			{
				HymnPackage package = element.Package as HymnPackage;
				if (package != null && package.Hymn != null)
				{
					UsedTextMusic textMusic = package.GetUsedTextMusic(element.TextMusic);
					// A hymn shown by its title alone is not a use of its text or music.
					if (textMusic != UsedTextMusic.TitleOnly)
						this.Add(package.Hymn, textMusic, format, date, HasSpanishStanzas(package.StanzaMask));
				}
				this.Add(element.Elements, date, format);
			}
		}

		private static bool HasSpanishStanzas(StanzaCollection stanzas)
		{
			foreach (Stanza stanza in stanzas)
				if (stanza.language.Equals("Spanish", StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}

		/// <summary>
		/// Queues a use of the hymn today.
		/// </summary>
		public void Add(Hymn hymn, UsedTextMusic textMusic, UsedFormat format)
		{
			this.Add(hymn, textMusic, format, DateTime.Today, false);
		}

		private void Add(Hymn hymn, UsedTextMusic textMusic, UsedFormat format, DateTime dateUsed, bool usedSpanishStanzas)
		{
			ReportItem item = new ReportItem();
			item["hymnalName"] = hymn.Module == null ? "" : hymn.Module.Name;
			item["hymnID"] = hymn.id;
			item.dateUsed = dateUsed;
			item.textMusic = textMusic;
			item.UsedSpanishStanzas = usedSpanishStanzas;
			item.format = format;
			item["reported"] = false;
			this.Add(item);
			item.Save();
		}

		/// <summary>
		/// The uses not reported yet.
		/// </summary>
		public Collection<ReportItem> Unreported
		{
			get
			{
				Collection<ReportItem> items = new Collection<ReportItem>();
				foreach (ReportItem item in this)
					if (!item.reported)
						items.Add(item);
				return items;
			}
		}

		/// <summary>
		/// When the last report was sent: when the last use was marked reported (ticks 0 for
		/// never).
		/// </summary>
		public DateTime LastReport
		{
			get
			{
				long last = 0;
				foreach (ReportItem item in this)
					if (item.reported && item.modified > last)
						last = item.modified;
				return last == 0 ? new DateTime(0) : DateTime.FromBinary(last).ToLocalTime();
			}
		}
	}
}
