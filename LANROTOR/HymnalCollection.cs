/*
 * Keeps the hymnal modules found under a data path in one ordered collection and answers lookups
 * across all of them. Most Find methods first consult the hymnal named by the ref argument,
 * otherwise walk the modules in index order, and on a hit write the holding module's name back
 * into that argument. The GetUnique methods merge values from every module in first-seen order.
 * DoClone copies a module file, gives most of the copy's records new ids while rewriting the ids
 * that point at them, then saves and closes it, reporting progress up to 100.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using RENVATRA;
using LANROTOR.UsageServices;
using LANROTOR.Recordsets;

namespace LANROTOR {
	public sealed class HymnalCollection : ModuleCollection<Hymnal> {
		private readonly SystemModule system;
		/// <summary>
		/// Set only by AddUser; until then User returns null.
		/// </summary>
		private Hymnal user;

		protected internal HymnalCollection(string dataPath, string username,
			string extension, SystemModule system, ModuleOpenMode openMode)
			: base (dataPath, username, "Hymnals", extension, openMode) {
			this.system = system;
			string[] names = this.FindModuleNames();
			foreach (string name in names) {
				// One fixed name goes to index 0 so the index-order scans below reach it before
				// any other module; the rest keep FindModuleNames order.
				Hymnal hymnal = new Hymnal(dataPath, username, name, system, openMode);
				if (name =="Lutheran Service Book")
					this.Insert(0, hymnal);
				else
					this.Add(hymnal);
			}
		}

		/// <summary>
		/// Returns null and adds nothing when CreateModule fails; otherwise the hymnal is opened in
		/// Editor mode whatever the collection's mode, and appended.
		/// </summary>
		public override Hymnal New(string name, Guid id) {
			if (!this.CreateModule("hymnal.mdb", name))
				return null;
			Hymnal hymnal = new Hymnal(this.dataPath, this.username, name, this.system, ModuleOpenMode.Editor);
			hymnal.Name = name;
			hymnal.ID = id;
			this.Add(hymnal);
			return hymnal;
		}
		public Hymnal User { get { return this.user; } }
		public SystemModule System { get { return this.system; } }

		public Hymnal[] ToArray() {
			int count = this.Count;
			Hymnal[] hymnals = new Hymnal[count];
			for (int i = 0; i < count; i++)
				hymnals[i] = this[i];
			return hymnals;
		}
		/// <summary>
		/// The user module is both remembered and appended, so the scans below also search it,
		/// after the modules added before it.
		/// </summary>
		public void AddUser(UserModule user) {
			this.user = user;
			this.Add(user);
		}
		/// <summary>
		/// A named module's answer is returned as is, even Liturgy.Empty, with no other module
		/// tried. Otherwise the first result other than Liturgy.Empty wins and hymnalName is
		/// updated. Only a miss with a non-empty id is logged, and Liturgy.Empty is returned rather
		/// than null.
		/// </summary>
		public Liturgy FindLiturgy(Guid liturgyID, ref string hymnalName) {
			Hymnal hymnal = null;
			if ((hymnal = this.FindName(hymnalName)) != null) {
				return hymnal.Liturgies.Find(liturgyID);
			}
			else {
				for (int i = 0; i < this.Count; i++) {
					hymnal = this[i];
					Liturgy liturgy = hymnal.Liturgies.Find(liturgyID);
					if (liturgy != Liturgy.Empty) {
						hymnalName = hymnal.Name;
						return liturgy;
					}
				}
			}
			if (liturgyID != Guid.Empty)
				DebugLog.WriteLine(String.Format(
					"Hymnal.FindLiturgy: Could not find liturgy with id ({0}) in hymnal ({1}).",
					liturgyID, hymnalName));
			return Liturgy.Empty;
		}
		/// <summary>
		/// A hit in the named hymnal leaves hymnalName untouched; otherwise, or when no module has
		/// that name, every module is scanned, the named one again included, and the first non-null
		/// record wins. Null on a miss.
		/// </summary>
		public Element FindElement(Guid elementID, ref string hymnalName) {
			IRecord element = null;
			Hymnal hymnal = null;
			if ((hymnal = this.FindName(hymnalName)) != null) {
				element = hymnal.Elements.Find(elementID);
				if (element is Element)
					return (Element)element;
			}
			for (int i = 0; i < this.Count; i++) {
				hymnal = this[i];
				element = hymnal.Elements.Find(elementID);
				if (element != null) {
					hymnalName = hymnal.Name;
					return (Element)element;
				}
			}
			if (elementID != Guid.Empty)
				DebugLog.WriteLine(String.Format(
					"Hymnal.FindElement: Could not find element with id ({0}) in hymnal ({1}).",
					elementID, hymnalName));
			return null;
		}
		/// <summary>
		/// Same order as FindElement; null on a miss.
		/// </summary>
		public Collect FindCollect(Guid collectID, ref string hymnalName) {
			IRecord collect = null;
			Hymnal hymnal = null;
			if ((hymnal = this.FindName(hymnalName)) != null) {
				collect = hymnal.Collects.Find(collectID);
				if (collect is Collect)
					return (Collect)collect;
			}
			for (int i = 0; i < this.Count; i++) {
				hymnal = this[i];
				collect = hymnal.Collects.Find(collectID);
				if (collect != null) {
					hymnalName = hymnal.Name;
					return (Collect)collect;
				}
			}
			if (collectID != Guid.Empty)
				DebugLog.WriteLine(String.Format(
					"Hymnal.FindCollect: Could not find collect with id ({0}) in hymnal ({1}).",
					collectID, hymnalName));
			return null;
		}
		public PsalmTone FindPsalmTone(Guid psalmToneID, ref string hymnalName) {
			IRecord psalmTone = null;
			Hymnal hymnal = null;
			if ((hymnal = this.FindName(hymnalName)) != null) {
				psalmTone = hymnal.PsalmTones.Find(psalmToneID);
				if (psalmTone is PsalmTone)
					return (PsalmTone)psalmTone;
			}
			for (int i = 0; i < this.Count; i++) {
				hymnal = this[i];
				psalmTone = hymnal.PsalmTones.Find(psalmToneID);
				if (psalmTone != null) {
					hymnalName = hymnal.Name;
					return (PsalmTone)psalmTone;
				}
			}
			if (psalmToneID != Guid.Empty)
				DebugLog.WriteLine(String.Format(
					"Hymnal.FindPsalmTone: Could not find psalmTone with id ({0}) in hymnal ({1}).",
					psalmToneID, hymnalName));
			return null;
		}
		/// <summary>
		/// Unlike the other id lookups, hymnalName never narrows the search; it is overwritten only
		/// on a hit. A miss returns Tune.Empty, not null.
		/// </summary>
		public Tune FindTune(Guid tuneID, ref string hymnalName) {
			IRecord tune = null;
			Hymnal hymnal = null;
			for (int i = 0; i < this.Count; i++) {
				hymnal = this[i];
				tune = hymnal.Tunes.Find(tuneID);
				if (tune != null) {
					hymnalName = hymnal.Name;
					return (Tune)tune;
				}
			}
			if (tuneID != Guid.Empty)
				DebugLog.WriteLine(String.Format(
					"Hymnal.FindTune: Could not find tune with id ({0}) in hymnal ({1}).",
					tuneID, hymnalName));
			return Tune.Empty;
		}
		/// <summary>
		/// Same order as FindElement; null on a miss.
		/// </summary>
		public Hymn FindHymn(Guid hymnID, ref string hymnalName) {
			IRecord hymn = null;
			Hymnal hymnal = null;
			if ((hymnal = this.FindName(hymnalName)) != null) {
				hymn = hymnal.Hymns.Find(hymnID);
				if (hymn is Hymn)
					return (Hymn)hymn;
			}
			for (int i = 0; i < this.Count; i++) {
				hymnal = this[i];
				hymn = hymnal.Hymns.Find(hymnID);
				if (hymn != null) {
					hymnalName = hymnal.Name;
					return (Hymn)hymn;
				}
			}
			if (hymnID != Guid.Empty)
				DebugLog.WriteLine(String.Format(
					"Hymnal.FindHymn: Could not find hymn with id ({0}) in hymnal ({1}).",
					hymnID, hymnalName));
			return null;
		}
		/// <summary>
		/// Names must match exactly, case included. A named module is searched alone with no
		/// fallback, hymnalName is never updated, and a miss gives Tune.Empty.
		/// </summary>
		public Tune FindTuneByName(String name, ref string hymnalName) {
			Hymnal hymnal = null;
			if ((hymnal = this.FindName(hymnalName)) != null) {
				foreach (Tune tune in hymnal.Tunes)
					if (tune.name == name)
						return tune;
			}
			else {
				for (int i = 0; i < this.Count; i++) {
					hymnal = this[i];
					foreach (Tune tune in hymnal.Tunes)
						if (tune.name == name)
							return tune;
				}
			}
			return Tune.Empty;
		}
		public TuneCollection FindTunesByMeter(String meter) {
			TuneCollection tunes = new TuneCollection();
			foreach (Hymnal hymnal in this) {
				foreach (Tune tune in hymnal.Tunes)
					if (tune.meter == meter)
						tunes.Add(tune);
			}
			return tunes;
		}
		public TuneCollection FindTunesByMeter(String meter, String hymnalName) {
			TuneCollection tunes = new TuneCollection();
			Hymnal hymnal = this.FindName(hymnalName);
			if (hymnal != null) {
				foreach (Tune tune in hymnal.Tunes)
					if (tune.meter == meter)
						tunes.Add(tune);
			}
			return tunes;
		}
		public CopyrightHolder FindCopyrightHolder(Guid id, ref string hymnalName) {
			CopyrightHolder holder = null;
			Hymnal hymnal = null;
			if ((hymnal = this.FindName(hymnalName)) != null) {
				return hymnal.CopyrightHolders.Find(id);
			}
			else {
				for (int i = 0; i < this.Count; i++) {
					hymnal = this[i];
					holder = hymnal.CopyrightHolders.Find(id);
					if (holder != CopyrightHolder.Empty) {
						hymnalName = hymnal.Name;
						return holder;
					}
				}
			}
			if (id != Guid.Empty)
				DebugLog.WriteLine(String.Format(
					"Hymnal.FindCopyrightHolder: Could not find copyright holder with id ({0}) in hymnal ({1}).",
					id, hymnalName));
			return CopyrightHolder.Empty;
		}
		/// <summary>
		/// Empty topics are dropped; StringCollection.Contains compares case-sensitively, so
		/// "Advent" and "advent" both stay.
		/// </summary>
		public String[] GetUniqueHymnTopics() {
			StringCollection topics = new StringCollection();
			{
				foreach (Hymnal hymnal in this)
					foreach (Hymn hymn in hymnal.Hymns) {
						String[] hymnTopics = hymn.topics;
						foreach (String s in hymnTopics)
							if (s.Length > 0 && !topics.Contains(s))
								topics.Add(s);
					}
			}
			String[] result = new String[topics.Count];
			for (int i = 0; i < topics.Count; i++)
				result[i] = topics[i];
			return result;
		}
		/// <summary>
		/// No empty-string filter here, so an empty createdBy becomes its own entry.
		/// </summary>
		public String[] GetUniqueHymnCreatedBy() {
			StringCollection createdBy = new StringCollection();
			{
				foreach (Hymnal hymnal in this)
					foreach (Hymn hymn in hymnal.Hymns) {
						if (!createdBy.Contains(hymn.createdBy))
							createdBy.Add(hymn.createdBy);
					}
			}
			String[] result = new String[createdBy.Count];
			for (int i = 0; i < createdBy.Count; i++)
				result[i] = createdBy[i];
			return result;
		}
		/// <summary>
		/// Each tune yields an entry under its name and, with a non-empty alternate, a second under
		/// that alternate, both pointing at the same tune. Collection.Contains uses TuneEx's Equals
		/// to judge duplicates.
		/// </summary>
		public TuneEx[] GetUniqueTunes() {
			Collection<TuneEx> uid_mid_tunes = new Collection<TuneEx>();
			TuneEx uid_mid_tune;
			foreach (Hymnal hymnal in this) {
				foreach (Tune tune in hymnal.Tunes) {
					uid_mid_tune = new TuneEx(tune.name, tune);
					if (!uid_mid_tunes.Contains(uid_mid_tune))
						uid_mid_tunes.Add(uid_mid_tune);
					if (tune.alternate != null && tune.alternate.Length > 0) {
						uid_mid_tune = new TuneEx(tune.alternate, tune);
						if (!uid_mid_tunes.Contains(uid_mid_tune))
							uid_mid_tunes.Add(uid_mid_tune);
					}
				}
			}

			TuneEx[] tunes = new TuneEx[uid_mid_tunes.Count];
			for (int i = 0; i < uid_mid_tunes.Count; i++)
				tunes[i] = uid_mid_tunes[i];
			return tunes;
		}
		public String[] GetUniqueMeters() {
			StringCollection meters = new StringCollection();
			{
				String meter;
				foreach (Hymnal hymnal in this)
					foreach (Tune tune in hymnal.Tunes) {
						meter = tune.meter;
						if (meter != null && meter.Length > 0 && !meters.Contains(meter))
							meters.Add(meter);
					}
			}
			String[] result = new String[meters.Count];
			for (int i = 0; i < meters.Count; i++)
				result[i] = meters[i];
			return result;
		}
		public String[] GetUniqueCollectTopics() {
			StringCollection topics = new StringCollection();
			{
				String topic;
				foreach (Hymnal hymnal in this)
					foreach (Collect collect in hymnal.Collects) {
						topic = collect.topic;
						if (topic.Length > 0 && !topics.Contains(topic))
							topics.Add(topic);
					}
			}
			String[] result = new String[topics.Count];
			for (int i = 0; i < topics.Count; i++)
				result[i] = topics[i];
			return result;
		}
		public CopyrightHolder[] GetUniqueCopyrightHolders() {
			Collection<CopyrightHolder> uniqueHolders = new Collection<CopyrightHolder>();
			foreach (Hymnal hymnal in this) {
				foreach (CopyrightHolder holder in hymnal.CopyrightHolders)
					if (!uniqueHolders.Contains(holder))
						uniqueHolders.Add(holder);
			}
			CopyrightHolder[] result = new CopyrightHolder[uniqueHolders.Count];
			for (int i = 0; i < uniqueHolders.Count; i++)
				result[i] = uniqueHolders[i];
			return result;
		}
		/// <summary>
		/// The first pass sums counts to size the array exactly; the second fills it in module
		/// order. Nothing is deduplicated.
		/// </summary>
		public PsalmTone[] GetPsalmTones() {
			int count = 0;
			foreach (Hymnal hymnal in this)
				count += hymnal.PsalmTones.Count;
			PsalmTone[] psalmTones = new PsalmTone[count];
			int index = 0;
			foreach (Hymnal hymnal in this)
				foreach (PsalmTone psalmTone in hymnal.PsalmTones) {
					psalmTones[index] = psalmTone;
					index++;
				}
			return psalmTones;
		}
		/// <summary>
		/// Returns without setting args.clone when the source file is missing or the copy throws.
		/// Progress reads 10 after choosing a path and 25 after the copy, then climbs to 95 over
		/// the records and reaches 100 after saving. The clone is added before it is opened.
		/// </summary>
		protected override void DoClone(object sender, ProgressedMethodArgs e) {
			e.Maximum = 100;
			CloningArgs args = (CloningArgs)e.Argument;
			if (!File.Exists(args.original.Path))
				return;
			// generate unique file path
			String name;
			String path = this.GetUniqueClonePath(args.original.Name, out name);
			e.Value = 10;
			// copy the file to its new destination
			try {
				File.Copy(args.original.Path, path);
			}
			catch (Exception ex) {
				DebugLog.WriteLine("Hymnal.DoClone: " + ex.Message);
				return;
			}
			e.Value = 25;

			// create the new object from the data in the copied file
			Hymnal clone = new Hymnal(this.dataPath, this.username, name, this.system, this.openMode);
			args.clone = clone;
			this.Add(args.clone);
			args.clone.Open();

			// update clones inner data
			int total = clone.Hymns.Count + clone.Liturgies.Count + clone.CopyrightHolders.Count + clone.Elements.Count + clone.Tunes.Count, i = 0;
			foreach (Hymn hymn in clone.Hymns) {
				hymn.id = Guid.NewGuid();
				e.Value = 25 + (int)(((double)++i / (double)total) * 70);
			}
			// Matching suggested packages are moved to the new guid before element.id changes,
			// because the match uses the old id.
			foreach (Element element in clone.Elements) {
				Guid guid = Guid.NewGuid();
				foreach (Liturgy liturgy in clone.Liturgies)
					foreach (LiturgyElement le in liturgy.elements)
						foreach (Package package in le.SuggestedPackages)
							if (package is ElementPackage && ((ElementPackage)package).id == element.id)
								((ElementPackage)package).id = guid;
				element.id = guid;
				e.Value = 25 + (int)(((double)++i / (double)total) * 70);
			}
			foreach (Liturgy liturgy in clone.Liturgies) {
				Guid guid = Guid.NewGuid();
				liturgy.id = guid;
				e.Value = 25 + (int)(((double)++i / (double)total) * 70);
			}
			foreach (CopyrightHolder holder in clone.CopyrightHolders) {
				Guid guid = Guid.NewGuid();
				holder.id = guid;
				e.Value = 25 + (int)(((double)++i / (double)total) * 70);
			}
			// Elements and hymns using this tune are repointed first, while tune.id still holds
			// the old value to compare against.
			foreach (Tune tune in clone.Tunes) {
				Guid guid = Guid.NewGuid();
				foreach (Element element in clone.Elements)
					if (element.tuneID == tune.id)
						element.tuneID = guid;
				foreach (Hymn hymn in clone.Hymns)
					if (hymn.tuneID == tune.id)
						hymn.tuneID = guid;
				tune.id = guid;
				e.Value = 25 + (int)(((double)++i / (double)total) * 70);
			}

			// save the clone
			clone.Hymns.Save();
			clone.Elements.Save();
			clone.Liturgies.Save();
			clone.CopyrightHolders.Save();
			clone.Tunes.Save();
			e.Value = 100;
			args.clone.Close();
		}
	}
}
