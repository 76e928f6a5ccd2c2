/*
 * Holds every lectionary module found under the data path, and each one is built with the hymnal
 * collection and open mode passed to the constructor. New creates a module file and wraps it.
 * DoClone copies an existing module on disk, gives the copy fresh identifiers and reports progress
 * as it goes. FindHoliday looks a holiday up by id across the loaded lectionaries.
 */
using System;

namespace LANROTOR
{
	public sealed class LectionaryCollection : ModuleCollection<Lectionary>
	{
		private HymnalCollection hymnals;

		protected internal LectionaryCollection(string dataPath, string username, string extension, HymnalCollection hymnals, ModuleOpenMode openMode) : base(dataPath, username, "Lectionaries", extension, openMode)
		{
			this.hymnals = hymnals;

			// Each name returned by FindModuleNames becomes one Lectionary added here, so the
			// collection is filled before the constructor returns.
			string[] foundFiles = this.FindModuleNames();
			for(int i=0; i<foundFiles.Length; i++)
			{
				Lectionary lectionary = new Lectionary(dataPath, username, foundFiles[i], hymnals, openMode);
				this.Add(lectionary);
			}
		}

		public HymnalCollection Hymnals
		{
			get{return this.hymnals;}
		}

		public override Lectionary New(string name, Guid id)
		{
			// If CreateModule reports failure, the method returns null and adds nothing.
			if(!this.CreateModule("lectionary.mdb", name))
				return null;

			Lectionary lectionary = new Lectionary(this.dataPath, this.username, name, this.hymnals, ModuleOpenMode.Editor);
			lectionary.Name = name;
			lectionary.ID = id;
			this.Add(lectionary);
			return lectionary;
		}

		protected override void DoClone(object sender, RENVATRA.ProgressedMethodArgs e)
		{
			e.Maximum = 100; //set the length of the bar.

			ModuleCollection<Lectionary>.CloningArgs args = (ModuleCollection<Lectionary>.CloningArgs)e.Argument;
			// If the source file is missing or the copy below fails, the method returns with
			// args.clone left unset.
			if(!System.IO.File.Exists(args.original.Path))
				return;
			string name;
			string dstPath = this.GetUniqueClonePath(args.original.Name, out name);
			e.Value= 10;
			
			try{System.IO.File.Copy(args.original.Path, dstPath);}
			catch(Exception ex)
			{
				RENVATRA.DebugLog.WriteLine("Lectionary.DoClone: " + ex.Message);
				return;
			}
			e.Value= 25;
			
			Lectionary clone;
			args.clone = clone = new Lectionary(this.dataPath, this.username, name, this.hymnals, ModuleOpenMode.Builder); //open the cloned lectionary;
			this.Add(args.clone);
			args.clone.Open();
			// The clone gets a new module id, and the loop below gives each holiday a new id, so
			// none of its ids match the original's.
			args.clone.ID = Guid.NewGuid();

			//iterate over the holidays
			int i=0, n = clone.Holidays.Count;
			foreach(LANROTOR.Recordsets.Holiday h in clone.Holidays)
			{
				h.id = Guid.NewGuid(); //give it a new id;
				// Progress runs from 25 to 95 over the holidays; with n = 4 the values are 42, 60,
				// 77 and 95. An empty holiday list skips the loop, so n = 0 is never divided by.
				e.Value= 25 + (int)(((++i)/(double)n)*70);
			}
			clone.Holidays.Save(); //save the work we have done;

			e.Value = 100;
			args.clone.Close();
		}

		public LANROTOR.Recordsets.Holiday FindHoliday(Guid holidayID, ref string lectionaryName)
		{
			Lectionary leccy = null;
			// The passed name works as a hint: if that lectionary exists, its result is returned
			// as is, even Holiday.Empty, and no other lectionary is searched.
			leccy = this.FindName(lectionaryName);
			if(leccy != null)
				return leccy.Holidays.Find(holidayID);

			for(int i=0; i<this.Count; i++)
			{
				leccy = this[i];
				LANROTOR.Recordsets.Holiday h = leccy.Holidays.Find( holidayID);
				if(h != LANROTOR.Recordsets.Holiday.Empty)
				{
					// The name is written back through ref so the caller learns which lectionary
					// held the holiday.
					lectionaryName = leccy.Name;
					return h;
				}
			}

			// A lookup for Guid.Empty still ends in Holiday.Empty, but without a log entry.
			if(holidayID != Guid.Empty)
				RENVATRA.DebugLog.WriteLine(
					String.Format(
						"Lectionary.FindHoliday: Could not find holiday with id ({0}) in lectionary ({1}).", holidayID, lectionaryName)
					);
			return LANROTOR.Recordsets.Holiday.Empty;
		}
	}
}
