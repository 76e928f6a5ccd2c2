// Stands in for the maker's update service (the UpdateServices web service). Every answer is computed
// from the request and the updates folder given at start (layout in the README, "Updates folder"):
// - GetURLOfUpdate: the patch of the highest version above the program's in the update path's folder,
//   its name read as the program reads it (Utilities.GetVersionFromFilename): <name>.<major>.<minor>.<build>.msp or .exe;
// - QueryChanges3: for each table asked for, its change files made after the table's last update,
//   counted by statement; module folders not asked for are new modules;
// - BeginGetTableChanges4 / BeginGetTableAll: those change files (or all of them) as one download,
//   which EndGetTableChanges removes again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using LANROTOR.UpdateServices;

namespace Stubs.Services
{
	public class UpdateService
	{
		private readonly string updates, downloads, url;

		public UpdateService(string updates, string downloads, string url)
		{
			this.updates = updates;
			this.downloads = downloads;
			this.url = url;
		}

		public LANROTORPatch GetURLOfUpdate(string fileVersion, UpdatePath path)
		{
			LANROTORPatch patch = new LANROTORPatch();
			patch.url = "";
			patch.details = "";
			Version running, version, best = null;
			string folder = Path.Combine(this.updates, path.ToString());
			if (!Version.TryParse(fileVersion, out running) || !Directory.Exists(folder))
				return patch;
			foreach (string file in Directory.GetFiles(folder))
				if (Version.TryParse(Regex.Match(Path.GetFileName(file), @"^[^.]*\.(\d+\.\d+\.\d+)\.(msp|exe)$").Groups[1].Value, out version)
					&& version > running && (best == null || version > best))
				{
					best = version;
					patch.url = this.url + "updates/" + path + "/" + Uri.EscapeDataString(Path.GetFileName(file));
					patch.isUpgrade = version.Major > running.Major;
					patch.sizeInBytes = new FileInfo(file).Length;
					string notes = Path.ChangeExtension(file, ".txt");
					patch.details = File.Exists(notes) ? File.ReadAllText(notes) : "";
				}
			return patch;
		}

		public QueryChangesResult QueryChanges3(ModuleChangesRequest[] modules, UpdatePath path)
		{
			List<string> asked = new List<string>();
			List<TableChanges> tables = new List<TableChanges>();
			foreach (ModuleChangesRequest module in modules)
			{
				string prefix = "RENVATRA_LANROTOR_" + module.type + (module.guid.Length > 0 ? "_" + new Guid(module.guid).ToString("N") : "");
				asked.Add(prefix);
				foreach (TableChangesRequest table in module.tables)
				{
					TableChanges changes = new TableChanges();
					foreach (string file in this.Changes(prefix, table.tableName, table.lastModified).Values)
					{
						string sql = File.ReadAllText(file);
						changes.inserts += Statements(sql, "INSERT");
						changes.updates += Statements(sql, "UPDATE");
						changes.deletes += Statements(sql, "DELETE");
						changes.sizeOfUpdate += (int)new FileInfo(file).Length;
					}
					tables.Add(changes);
				}
			}
			List<ModuleDescription> newModules = new List<ModuleDescription>();
			string all = Path.Combine(this.updates, "Tables");
			if (Directory.Exists(all))
				foreach (string folder in Directory.GetDirectories(all))
					if (!asked.Contains(Path.GetFileName(folder)))
					{
						ModuleDescription module = new ModuleDescription();
						module.name = Path.GetFileName(folder);
						newModules.Add(module);
					}
			QueryChangesResult result = new QueryChangesResult();
			result.errors = new string[0];
			result.newModules = newModules.ToArray();
			result.tableChanges = tables.ToArray();
			return result;
		}

		public GetChangesResult2 BeginGetTableChanges4(string remotePrefix, string tableName, long lastUpdated, UpdatePath path)
		{
			SortedList<DateTime, string> changes = this.Changes(remotePrefix, tableName, lastUpdated);
			GetChangesResult2 result = new GetChangesResult2();
			long size;
			result.path = this.Download(changes.Values, out size);
			result.size = size;
			result.lastUpdated = changes.Count > 0 ? changes.Keys[changes.Count - 1].ToBinary() : lastUpdated;
			return result;
		}

		public void EndGetTableChanges(string path)
		{
			if (!string.IsNullOrEmpty(path))
				File.Delete(Path.Combine(this.downloads, Path.GetFileName(new Uri(path).AbsolutePath)));
		}

		public string BeginGetTableAll(string remotePrefix, string tableName)
		{
			long size;
			return this.Download(this.Changes(remotePrefix, tableName, DateTime.MinValue.ToBinary()).Values, out size);
		}

		// The change files of a module's table made after the given time (DateTime.ToBinary), oldest first:
		// Tables/<remote prefix>/<table>/<yyyyMMddHHmmss, UTC>.sql.
		private SortedList<DateTime, string> Changes(string prefix, string table, long after)
		{
			DateTime since = DateTime.FromBinary(after), made;
			if (since.Kind == DateTimeKind.Local)
				since = since.ToUniversalTime();
			SortedList<DateTime, string> changes = new SortedList<DateTime, string>();
			string folder = Path.Combine(this.updates, "Tables", prefix, table);
			if (Directory.Exists(folder))
				foreach (string file in Directory.GetFiles(folder, "*.sql"))
					if (DateTime.TryParseExact(Path.GetFileNameWithoutExtension(file), "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
						DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out made) && made.Ticks > since.Ticks)
						changes.Add(made, file);
			return changes;
		}

		private static int Statements(string sql, string verb)
		{
			return Regex.Matches(sql, @"(^|;)\s*" + verb + @"\b", RegexOptions.IgnoreCase).Count;
		}

		// Writes the files one after the other into a new download and answers its address ("" for none).
		private string Download(IList<string> files, out long size)
		{
			size = 0;
			if (files.Count == 0)
				return "";
			string name = Guid.NewGuid().ToString("N") + ".sql";
			using (FileStream download = File.Create(Path.Combine(this.downloads, name)))
			{
				foreach (string file in files)
				{
					byte[] content = File.ReadAllBytes(file);
					download.Write(content, 0, content.Length);
				}
				size = download.Length;
			}
			return this.url + "downloads/" + name;
		}
	}
}
