using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using RENVATRA;

namespace LANROTOR.Recordsets {
	/// <summary>
	/// Options handed to hymn export; every field but utm is set by the caller after construction.
	/// </summary>
	public class HymnExportParams {
		public HymnExportParams(LANROTOR.UsageServices.UsedTextMusic utm) {
			this.utm = utm;
		}
		public LANROTOR.UsageServices.UsedTextMusic utm;
		public StanzaCollection stanzaMask;
		public Style style;
		public float imageScale = 1;
		public bool oneLinePerSystem;
		/// <summary>
		/// Shared default for maxInSystems; changing it affects only params built afterwards.
		/// </summary>
		public static int MaxStanzasInSystems = 5;
		public int maxInSystems = HymnExportParams.MaxStanzasInSystems;
		public int pageWidth = 8640;
		public bool htmlHighRes;
		public bool repeatRefrains;
		public IProgress progress;
	}

	public sealed class Hymns : ModuleRecordset<Hymn, Hymns, Hymnal> {
		public static bool ShowStanzaNumbers = true;
		public override bool HasStaticCategories { get { return false; } }
		/// <summary>
		/// An editor opening a non-user hymnal lists createdBy where other modes list order.
		/// </summary>
		public Hymns(Hymnal hymnal)
			: base(hymnal,
			(hymnal.OpenMode == ModuleOpenMode.Editor && !hymnal.IsUser) ?
				new string[] { "createdBy", "name", "category", "topics", "scripture", "roleID", "tuneID", "key", "number", "canReorderStanzas" } :
				new string[] { "order", "name", "category", "topics", "scripture", "roleID", "tuneID", "key", "number", "canReorderStanzas" },
			"Hymns") { }
		/// <summary>
		/// Stanzas are saved before the hymn record itself so both are written in the same save
		/// pass.
		/// </summary>
		protected internal override bool Save(Hymn record, long timestamp) {
			foreach (Stanza stanza in record.Stanzas)
				stanza.Save();
			return base.Save(record, timestamp);
		}
	}
}
