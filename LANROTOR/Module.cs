using System;
using System.Collections;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using RENVATRA;
using RENVATRA.Recordsets;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// Base for one document module stored in its own database file. Subclasses supply the tables,
	/// the resource used to create the file and the table prefix on the server; this class handles
	/// connecting, repair, renaming, compacting, saving and uploading.
	/// </summary>
	public abstract class Module : IEnumerable
	{
		#region Constructors (1)

		protected internal Module(string dataPath, string username, string folder, string filename, ModuleOpenMode openMode)
		{
			this.dataPath = dataPath;
			this.username = username;
			this.folder = folder;
			this.filename = filename;
			this.openMode = openMode;
			this.properties = new ModuleProperties(this);

			// make sure the directories exist
			if (!Directory.Exists(dataPath))
				throw new ArgumentException("The directory does not exist", "dataPath");
			// ModulePath depends on dataPath and folder, so both must be assigned before this
			// check.
			if (!Directory.Exists(ModulePath))
				throw new ArgumentException("The directory does not exist", "folder");
		}

		#endregion Constructors

		#region Fields (17)

		public const string Version = "1.7";

		/// <summary>
		/// the data folder for a user
		/// </summary>
		protected string dataPath;
		private string username;

		/// <summary>
		/// the module's folder, ie. "Original2/"
		/// </summary>
		private readonly string folder;

		/// <summary>
		/// the filename without an extension, without "LANROTOR_", ie. "Lessonplan"
		/// </summary>
		protected string filename;

		private ModuleOpenMode openMode;
		protected bool isDeleted;
		private ModuleProperties properties;
		private IProgress progress;
		private int value;
		private int rangePerRecordset;

		private EventHandler deleted;
		private EventHandler nameChanged;
		protected static string extension = ".mdb";
		private OleDbConnection connection;
		private bool compactTried;
		IUpdatableTable[] recordsetCollection;

		#endregion Fields

		#region Abstract (2)

		public abstract string RemoteTablePrefix
		{
			get;
		}
		protected abstract IUpdatableTable[] GetRecordsetCollection();
		protected abstract string ResourceName
		{
			get;
		}

		#endregion Abstract

		#region Public Methods (16)

		public bool Open()
		{
			// use the old open
			return Open(null, 100);
		}
		public bool Open(IProgress progress, int rangePerRecordset)
		{
			// make sure we are connected first so the user can restore the db or whatever
			if (!OpenConnection())
				return false;

			this.progress = progress;
			this.rangePerRecordset = rangePerRecordset;

			foreach (IUpdatableTable recordset in GetRecordsetCollection())
			{
				if (progress != null)
					value = progress.Value;

				if (!recordset.IsOpen)
				{
					// The start value is taken before each recordset, and the bar is set to start
					// + rangePerRecordset after it, so every recordset moves the bar by exactly
					// its range.
					if (progress != null)
						progress.Label = "Loading " + recordset.Module + "." + recordset.Name + "...";

					// The handler is detached right after Open, so opening again does not stack
					// subscriptions. Recordsets that are already open are skipped but still
					// advance the bar.
					recordset.OpenProgress += new Record2ProgressEventHandler(this.recordset_OpenProgress);
					bool opened = recordset.Open();
					recordset.OpenProgress -= new Record2ProgressEventHandler(this.recordset_OpenProgress);

					// Recordsets opened before the failure stay open. Clearing progress stops
					// later callbacks from moving the bar.
					if (!opened)
					{
						this.progress = null;
						return false;
					}
				}

				if (progress != null)
					progress.Value = value + rangePerRecordset;
			}

			this.progress = null;

			return true;
		}
		public void Close()
		{
			// close all the recordsets
			foreach (IUpdatableTable recordset in GetRecordsetCollection())
			{
				if (recordset != null)
					recordset.Close();
			}

			// close our properties
			if (this.Properties != null)
				this.Properties.Close();

			if (this.connection != null)
			{
				this.connection.Close();
				this.connection.Dispose();
				this.connection = null;
			}
		}
		private void recordset_OpenProgress(object sender, Record2ProgressEventArgs e)
		{
			if (progress != null)
			{
				// Maps the recordset's own progress onto its slice of the bar. Multiplying before
				// dividing keeps small fractions from truncating to zero. With value 200,
				// rangePerRecordset 100 and 30 of 60 done, the bar shows 200 + 50 = 250. A Maximum
				// of zero would throw here.
				int x = (e.Value * rangePerRecordset) / e.Maximum;
				this.progress.Value = value + x;
			}
		}
		public event EventHandler Deleted
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { this.deleted += value; }

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { this.deleted -= value; }
		}
		public event EventHandler NameChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { this.nameChanged += value; }

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { this.nameChanged -= value; }
		}
		protected void OnDeleted(EventArgs e)
		{
			if (this.deleted != null)
				this.deleted(this, e);
		}
		protected void OnNameChanged(EventArgs e)
		{
			if (this.nameChanged != null)
				this.nameChanged(this, e);
		}
		public virtual string Name
		{
			get
			{
				// An empty stored name falls back to the file name. Setting null is ignored.
				byte[] val = this.Properties["name"];
				string name = Encoding.UTF8.GetString(val);

				if (name.Length != 0)
					return name;

				return this.filename;
			}
			set
			{
				if (value != null)
					this.Properties["name"] = Encoding.UTF8.GetBytes(value);
			}
		}
		public Guid ID
		{
			get
			{
				byte[] val = this.Properties["id"];

				// A Guid needs exactly 16 bytes, so any other length, including an unset property,
				// reads as Guid.Empty.
				if (val.Length != 16)
					return Guid.Empty;

				return new Guid(val);
			}
			set { this.Properties["id"] = value.ToByteArray(); }
		}
		public string Username
		{
			get { return username; }
		}
		public static bool CanUpload
		{
			get
			{
				// Uploading needs the ADOX COM component; it is available only when its ProgID is
				// registered.
				if (null == Type.GetTypeFromProgID("ADOX.Catalog"))
					return false;

				return true;
			}
		}
		public bool IsOpen
		{
			get
			{
				foreach (IUpdatableTable recordset in GetRecordsetCollection())
				{
					if (!recordset.IsOpen)
						return false;
				}

				return true;
			}
		}
		public bool HasChanges
		{
			get
			{
				foreach (IUpdatableTable recordset in GetRecordsetCollection())
				{
					if (recordset.HasChanges)
						return true;
				}

				return false;
			}
		}
		public bool IsDeleted
		{
			get { return isDeleted; }
		}
		public ModuleOpenMode OpenMode
		{
			get { return this.openMode; }
		}
		public virtual bool IsReadOnly
		{
			get { return this.openMode == ModuleOpenMode.Builder; }
		}
		public ModuleProperties Properties
		{
			get
			{
				// Reading Properties opens it on demand, so callers never see it closed.
				if (!this.properties.IsOpen)
					this.properties.Open();

				return this.properties;
			}
		}
		public OleDbConnection Connection
		{
			get
			{
				// open the connection
				OpenConnection();

				// return the connection
				return this.connection;
			}
		}
		public bool OpenConnection()
		{
			// A connection that fails verification is disposed below and false is returned. Only
			// the next call builds a fresh connection and goes through the retry loop.
			if (this.connection != null)
			{
				// if we are already opened, just return
				if (RENVATRA.Data.VerifyConnection(this.connection))
					return true;
			}
			else
			{
				// setup a new connection object
				this.connection = new OleDbConnection();
				this.connection.ConnectionString = Globals.GetConnectionString(Path, SystemPath);

				// we haven't tried to fix the database yet
				this.compactTried = false;

				// try to open the connection
				while (true)
				{
					try
					{
						// try to open the connection
						this.connection.Open();
						return true;
					}
					catch (Exception ex)
					{
						// display a debug message
						DebugLog.WriteLine(GetType().Name + ".OpenConnection: " + ex.Message);

						// handle our exception and try reopening if they want
						if (!HandleOpenException(ex))
							break;
					}
				}
			}

			// there is a connection problem, if we still have one set, dispose of it
			if (this.connection != null)
			{
				// get rid of the dodgy connecion
				this.connection.Dispose();
				this.connection = null;
			}

			return false;
		}
		protected virtual bool HandleOpenException(Exception ex)
		{
			if (ex is OleDbException)
			{
				OleDbException openex = (OleDbException)ex;

				// Every error in the collection must agree to retry. The first refusal stops the
				// loop. An OleDbException with no errors counts as a retry.
				for (int i = 0; i < openex.Errors.Count; i++)
				{
					if (!HandleOpenException(openex.Errors[i].NativeError, openex.Errors[i].Message))
						return false;
				}

				return true;
			}

			// Anything other than an OleDbException is never retried.
			return false;
		}
		protected virtual bool HandleOpenException(int nativeError, string message)
		{
			// get our database path (easy access)
			string path = this.connection.DataSource;
		
			// check our native error
			switch (nativeError)
			{
				case -534578963:
					// the database could not be found
					MessageBox.Show("Lutheran Service Builder was unable to find the file:\r\n" + path,
									"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					break;
				case -67044352:
					// no privileges to the database
					MessageBox.Show("Lutheran Service Builder has detected that you do not have\r\npriveleges to connect to the database:\r\n\"" + Path + "\"\r\nPlease ask an Administrator to give you priveleges to its directory.",
									"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					// Ends the process at once with exit code -1; nothing after this runs.
					Environment.Exit(-1);
					break;
				case -536544438:
				case -536544260:
				case -66913278:
				case -66716667:
					return RecoverDatabase(path);
				case -534709256:
					// main lock message, a slave could not join the database
					DebugLog.WriteLine("Module.HandleOpenException: NativeError: " + nativeError);
					if (MessageBox.Show("An error was encountered when trying to connect to\r\n'" + Path + "'\r\n" + message,
						"Lutheran Service Builder", MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop) == DialogResult.Retry)
						return true;
					break;
				case -534381846:
				case -534250774:
					// similar to this database is open exclusively by another user error
					DebugLog.WriteLine("Module.HandleOpenException: NativeError: " + nativeError);
					if (MessageBox.Show("An error was encountered when trying to connect to\r\n'" + Path + "'\r\n" + message,
						"Lutheran Service Builder", MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop) == DialogResult.Retry)
						return true;
					break;
				// Unknown codes go through the same compact-then-ask recovery as the known
				// corruption codes.
				default:
					DebugLog.WriteLine("Module.HandleOpenException: unrecognized NativeError: " + nativeError);
					DebugLog.WriteLine("Message: " + message);
					return RecoverDatabase(path);
			}

			return false;
		}
		protected virtual bool RecoverDatabase(string path)
		{
			// try to get the backup version if we havne't already
			if (!this.compactTried)
			{
				if (this is UserModule)
					Globals.BackupUser(null);

				Globals.CompactDatabase(path);

				this.compactTried = true;

				return true;
			}

			// tell the user that the database is corrupted and ask if they want to restore it or try again
			using (RepairDataDialog form = new RepairDataDialog(SystemIcons.Asterisk))
			{
				string fileName = System.IO.Path.GetFileName(path);
				StringBuilder message = new StringBuilder();

				message.Append("Lutheran Service Builder was unable to open the database:\r\n");
				message.Append(path);
				message.Append("\r\nThe database may be corrupted.\r\n\r\n");

				// different messages for user module vs library module
				if (this is UserModule)
				{
					message.Append("Would you like to restore a backed-up version of this database?");
					form.ButtonOptionLabel = "Restore";
				}
				else
				{
					message.Append("Would you like to reinstall this database using your installation CD?");
					form.ButtonOptionLabel = "Reinstall";
				}

				// set the message
				form.Message = message.ToString();

				switch (form.ShowDialog())
				{
					case DialogResult.Retry:
						// user module with option of restoring database, with second choice of compacting it again
						this.compactTried = false;
						return true;
					case DialogResult.OK:
						// try to restore a backed up version or reinstall using CDROM
						if (this is UserModule)
						{
							// user module JETCOMP to restore
							ProcessStartInfo info = new ProcessStartInfo();
							info.FileName = Globals.InstallPath + "JETCOMP.exe";
							Process jetCompact = Process.Start(info);
							// Blocks until the external tool exits, then retries the open whatever
							// the result.
							jetCompact.WaitForExit();

							// try this one more time
							return true;
						}
						else return Globals.ReinstallDatabase(path);
					case DialogResult.Cancel:
					case DialogResult.Abort:
					default:
						break;
				}
			}

			return false;
		}
		public bool Rename(string name)
		{
			this.Name = name;
			this.SaveProperties();
			return true;
		}
		public bool RenameFile(string name, bool failIfOpen)
		{
			// The file cannot be moved while open, so the module is closed first and reopened
			// afterwards without progress.
			bool wasOpen = this.IsOpen;
			if (wasOpen)
			{
				if (failIfOpen)
					return false;

				this.Close();
			}

			string oldPath = this.Path;
			string newPath = this.ModulePath + name + Module.extension;

			// Never overwrites an existing module file.
			if (File.Exists(newPath))
				return false;

			try
			{
				File.Move(oldPath, newPath);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Module.Rename: " + ex.Message);
				// Returns with the module still closed, even if it was open before.
				return false;
			}

			// Updated only after a successful move, so Path keeps pointing at the real file.
			this.filename = name;
			if (wasOpen)
				this.Open();

			this.OnNameChanged(EventArgs.Empty);

			return true;
		}
		public bool Compact(bool failIfOpen)
		{
			bool wasOpen = this.IsOpen;
			if (wasOpen)
			{
				if (failIfOpen)
					return false;

				this.Close();
			}

			// The return value is the compact result; a failed reopen does not change it.
			bool value = Globals.CompactDatabase(Path);

			if (wasOpen)
				this.Open();

			return value;
		}
		public void SaveProperties()
		{
			this.Properties.Save();
		}
		public void Save()
		{
			// default to passing in no args
			Save(null);
		}
		public void Save(ProgressedMethodArgs e)
		{
			// get our collection
			IUpdatableTable[] updateTables = this.GetRecordsetCollection();

			// setup our progress bar
			if (e != null)
			{
				// Maximum counts null slots too. The value is stepped for every slot, so the bar
				// always ends at Maximum.
				e.Maximum = updateTables.Length;
				e.Value = 0;
			}

			// save each recordset
			for (int i = 0; i < updateTables.Length; i++)
			{
				// we have fake recordsets for views
				if (updateTables[i] != null)
				{
					// update our progress
					if (e != null)
						e.Label = "Saving " + updateTables[i].Name + "...";

					// save the changes
					updateTables[i].Save();
				}

				// update our progress
				if (e != null)
					e.Value++;
			}
		}

		public void Revert()
		{
			// default to passing in no args
			Revert(null);
		}
		public void Revert(ProgressedMethodArgs e)
		{
			// get our collection
			IUpdatableTable[] updateTables = this.GetRecordsetCollection();

			// setup our progress bar
			if (e != null)
			{
				e.Maximum = updateTables.Length;
				e.Value = 0;
			}

			// revert each recordset to its last save
			for (int i = 0; i < updateTables.Length; i++)
			{
				// just in case
				if (updateTables[i] != null)
				{
					// revert without a progress
					updateTables[i].Revert();
				}

				// update our progress
				if (e != null)
					e.Value++;
			}
		}
		public bool Upload(UploadMode mode)
		{
			SqlConnection connection = null;

			try
			{
				// try to get the connection
				if (!Globals.GetSqlConnection(out connection))
					return false;

				// upload a progress dialog specific to this module
				UploadModuleArgs arg = new UploadModuleArgs();
				arg.connection = connection;
				arg.uploadMode = mode;

				// dialog setup
				using (ProgressDialog dialog = new ProgressDialog(true, false, true))
				{
					dialog.Text = "Lutheran Service Builder - Uploading Module";
					dialog.DoWork += new ProgressedMethod(DoUpload);
					dialog.ShowDialog(arg);
				}

				// True only means the dialog ran; a cancelled upload also returns true.
				return true;
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Module.Upload: " + ex.Message);
				DebugLog.WriteLine(ex.StackTrace);
				MessageBox.Show("Unable to Upload Module\r\nFor more information see \"error.log\".",
					"Lutheran Service Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			finally
			{
				// should auto close
				if (connection != null)
				{
					connection.Close();
					connection.Dispose();
				}
			}
		}
		private struct UploadModuleArgs
		{
			public System.Data.SqlClient.SqlConnection connection;
			public UploadMode uploadMode;
		}
		private void DoUpload(object sender, ProgressedMethodArgs e)
		{
			// get our arguments from x
			UploadModuleArgs arg = (UploadModuleArgs)e.Argument;

			// just pass to the other version, it just calls message boxes
			this.Upload(arg.connection, arg.uploadMode, e);

			// log the successful completion
			e.LogWriteLine("Done!");
		}
		protected virtual void Upload(SqlConnection connection, UploadMode mode, ProgressedMethodArgs e)
		{
			// Uses GetUpdatableTables, so a subclass can upload a different set of tables than it
			// opens and saves.
			IUpdatableTable[] tables = GetUpdatableTables();

			// setup the progressbar
			e.Maximum = tables.Length;
			e.Value = 0; 
			
			// uplad each table
			for (int i = 0; i < tables.Length; i++)
			{
				Updates.Upload(connection, tables[i], mode, e);

				// update the progress
				e.Value += 1;
				// Cancellation is checked only between tables, so the current table always
				// finishes.
				if (e.UserCancelled)
					return;
			}

			// we are done
			e.Value += 1;
		}
		internal void MarkDeleted()
		{
			this.isDeleted = true;
			this.OnDeleted(EventArgs.Empty);
		}
		public override string ToString()
		{
			// this is here for .ListItem in HomeControl.cs listview/search results
			return this.Name;
		}

		public IEnumerator GetEnumerator()
		{
			// lazy load our recordsets that get generated on the fly
			if (recordsetCollection == null)
				this.recordsetCollection = this.GetRecordsetCollection();

			return this.recordsetCollection.GetEnumerator();
		}
		public int Count
		{
			get
			{
				// lazy load our recordsets that get generated on the fly
				if (recordsetCollection == null)
					this.recordsetCollection = this.GetRecordsetCollection();

				return this.recordsetCollection.Length;
			}
		}
		public IUpdatableTable this[int index]
		{
			get
			{
				// lazy load our recordsets that get generated on the fly
				if (recordsetCollection == null)
					this.recordsetCollection = this.GetRecordsetCollection();

				return this.recordsetCollection[index];
			}
		}
		#endregion Public Methods

		#region Internal Methods (1)
		protected internal static bool CreateModule(string resource, string path)
		{
			Stream source = null;
			FileStream destination = null;

			try
			{
				// get the stream
				Assembly assembly = Assembly.GetAssembly(typeof(Module));
				// A missing resource yields a null stream. The Read below then throws and is
				// logged, so the result is false.
				source = assembly.GetManifestResourceStream("LANROTOR.Resources." + resource);

				// copy to the destination
				destination = new FileStream(path, FileMode.Create, FileAccess.Write);

				// copy
				int bufferSize = 4000;
				byte[] buffer = new byte[bufferSize];
				int length;
				while ((length = source.Read(buffer, 0, bufferSize)) > 0)
					destination.Write(buffer, 0, length);

				// we are good
				return true;
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Module.CreateModule: unable to create schema: " + ex.Message);
				DebugLog.WriteLine(ex.StackTrace);
				return false;
			}
			finally
			{
				// close our streams
				if (source != null)
				{
					source.Close();
					source.Dispose();
				}
				if (destination != null)
				{
					destination.Flush();
					destination.Close();
					destination.Dispose();
				}
			}
		}
		#endregion Internal Methods

		#region Protected Methods (2)

		protected string ModulePath
		{
			// Plain concatenation, so dataPath and folder must each end with a separator. For
			// example, dataPath + "Original2/" + "Lessonplan" + ".mdb" gives the module file.
			get { return this.dataPath + folder; }
		}

		protected internal virtual string Path
		{
			get { return ModulePath + filename + Module.extension; }
		}
		protected internal virtual string SystemPath
		{
			// The workgroup file sits in the root of the user's data folder, shared by all
			// modules.
			get { return dataPath + "System.mdw"; }
		}

		#endregion Protected Methods
		public virtual IUpdatableTable[] GetUpdatableTables()
		{
			return this.GetRecordsetCollection();
		}
	}
}
