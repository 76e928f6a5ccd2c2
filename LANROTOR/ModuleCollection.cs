using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

namespace LANROTOR
{
    /// <summary>
    /// An extension of CollectionBase to contain various types of ServiceBuilder modules. All are XML files, but different extensions are maintained
    /// in different storage folders for different module types.
    /// </summary>
    public abstract class ModuleCollection<T> : CollectionBase, IModuleCollection where T : Module
    {
        /// <summary>
        /// Path to the directory containing all user data.
        /// </summary>
        protected string dataPath;
        /// <summary>
        /// This user's username.
        /// </summary>
        protected string username;
        /// <summary>
        /// The name of the storage folder of this collection.
        /// </summary>
        protected string folder;
        /// <summary>
        /// The file extension of the modules in the collection.
        /// </summary>
        protected string extension;
        protected ModuleOpenMode openMode;

        internal string DataPath { get { return dataPath; } }
        internal string Username { get { return username; } }

        /// <summary>
        /// Get or set the module at the specified index.
        /// </summary>
        public T this[int index]
        {
            get { return (T)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Find the module whose name has the specified value. This method performs a linear search on the collection.
        /// </summary>
        public T FindName(string name)
        {
            // Case-sensitive, ordinal match; the first match wins, and null means none.
            foreach (T module in this)
                if (string.Equals(module.Name, name))
                    return module;

            return null;
        }

        /// <summary>
        /// Create a clone of the specified module and return it, or throw an exception.
        /// </summary>
        public virtual T Clone(T original)
        {
            var args = new CloningArgs();
            args.original = original;

            // Any result other than OK raises an exception rather than returning null, so callers
            // must catch it.
            using (var dialog = new RENVATRA.ProgressDialog(false))
            {
                dialog.Text = "Service Builder T Editor";
                dialog.Label = "Cloning module...";
                dialog.DoWork += new RENVATRA.ProgressedMethod(this.DoClone);

                // throw an exception if they cancelled creation
                if (dialog.ShowDialog(args) != System.Windows.Forms.DialogResult.OK)
                    throw new Exception("User cancelled clone");
            }

            return args.clone;
        }
        /// <summary>
        /// Runs as the progress dialog's work.
        /// </summary>
        protected abstract void DoClone(object sender, RENVATRA.ProgressedMethodArgs e);
        protected class CloningArgs
        {
            public T original;
            public T clone;
        }

        /// <summary>
        /// Get the directory path for this collection's module storage.
        /// </summary>
        protected string ModulePath { get { return dataPath + folder + "\\"; } }

        #region Constructors
        protected ModuleCollection(string dataPath, string username, string folder, string extension, ModuleOpenMode openMode)
        {
            this.dataPath = dataPath;
            this.username = username;
            this.folder = folder;
            this.extension = extension;
            this.openMode = openMode;
        }

        #endregion
        #region Modifiers (Delete, Add, Insert)
        protected int Add(T module) { return List.Add(module); }
        protected void Insert(int index, T module) { List.Insert(index, module); }
        private void Remove(T module) { List.Remove(module); }

        /// <summary>
        /// Copy a module of type T from the specified resource to the collection's storage.
        /// </summary>
        /// <returns>True if successful.</returns>
        protected bool CreateModule(string resource, string name)
        {
            // Only the name is capped at 255 characters; the folder and extension are added after
            // it, so the full path is longer.
            if (name.Length > 255)
                name = name.Substring(0, 255);

            // ModulePath concatenates dataPath and folder directly, so dataPath must end in a
            // separator; "C:\Data\" with "Scripts" gives "C:\Data\Scripts\".
            string path = ModulePath + name + extension;
            return Module.CreateModule(resource, path);
        }

        /// <summary>
        /// Delete the given module from the collection and its storage.
        /// </summary>
        public virtual bool Delete(T module)
        {
            // A module with no file is left in the collection and untouched.
            if (!File.Exists(module.Path))
                return false;

            // Closing first releases this program's own handle, which would otherwise make every
            // delete attempt fail.
            if (module.IsOpen)
                module.Close();

            // busy loop until we succeed
            while (true)
            {
                try
                {
                    // The file goes first, so a failed delete leaves the collection and module
                    // unchanged.
                    File.Delete(module.Path);
                    List.Remove(module);
                    module.MarkDeleted();
                }
                catch (IOException x)
                {
                    RENVATRA.DebugLog.WriteLine("Module.Delete: " + x.Message);

                    // OK retries without limit; Cancel leaves the module closed but still listed.
                    // Only IOException is caught, so access errors propagate.
                    if (MessageBox.Show("The module is open or in use by another application.\nClose any other applications using the module and press OK to continue.", "The Module Is In Use", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                        return false;
                    continue;
                }
                break;
            }
            return true;
        }

        /// <summary>
        /// Delete the given module from the collection and its storage.
        /// </summary>
        protected bool DeleteModule(T module)
        {
            if (!File.Exists(module.Path))
                return false;

            if (module.IsOpen)
                module.Close();

            // retry until the file is gone or the user gives up
            for (;;)
            {
                try
                {
                    // Same order as Delete: the list entry and mark change only after the file is
                    // gone.
                    File.Delete(module.Path);
                    List.Remove(module);
                    module.MarkDeleted();
                    return true;
                }
                catch (IOException x)
                {
                    RENVATRA.DebugLog.WriteLine("Module.Delete: " + x.Message);

                    DialogResult answer = MessageBox.Show("The T is open or in use by another application.\nClose any other applications using the T module and press OK to continue.", "The T Is In Use", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    if (answer == DialogResult.Cancel)
                        return false;
                }
            }
        }
        #endregion

        protected string[] FindModuleNames()
        {
            // Throws if the folder does not exist. Returned names lack the extension and come in
            // no guaranteed order.
            string[] paths = Directory.GetFiles(ModulePath, "*" + extension);
            string[] names = new string[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                names[i] = Path.GetFileNameWithoutExtension(paths[i]);
            }

            return names;
        }

        /// <summary>
        /// Checks only the disk, not the collection. For "Report": "Copy of Report", then "Copy(1)
        /// of Report", "Copy(2) of Report", until no such file exists.
        /// </summary>
        protected string GetUniqueClonePath(string original, out string name)
        {
            string path;
            int i = 0;
            do
            {
                name = "Copy";
                    if (i > 0)
                        name += "(" + i.ToString() + ")";
                    name += " of " + original;
                    path = ModulePath + name + extension;
                i++;
            }
            while (File.Exists(path));

            return path;
        }

        #region IModuleCollection
        /// <summary>
        /// These casts throw InvalidCastException when given a module of another type.
        /// </summary>
        Module IModuleCollection.Clone(Module original) { return Clone((T)original); }
        bool IModuleCollection.Delete(Module module) { return Delete((T)module); }
        Module IModuleCollection.New(string name, Guid id) { return New(name, id); }
        Module IModuleCollection.this[int index] 
        { 
            get { return (Module)this[index]; } 
            set { this[index] = (T)value; } 
        }
        #endregion
        public abstract T New(string name, Guid id);
    }
}
