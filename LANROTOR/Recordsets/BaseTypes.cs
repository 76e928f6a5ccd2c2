using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using RENVATRA;

namespace LANROTOR.Recordsets
{
    #region ENUMS

    /// <summary>
    /// Slide Style Names
    /// </summary>
    public enum SlideStyleName { Heading1 = 0, Heading2, Body, Caption = Heading1, Copyright = Heading2 };

    /// <summary>
    /// Slide show captions
    /// </summary>
    public enum SlidesShowCaption { None, First, All, Separate, NonTranslated = None, FirstSlide = First, OnAllSlides = All, TranslatedChants = Separate };

    /// <summary>
    /// Does background image fill the screen, tile, are centered or
    /// show a custom position on the screen.
    /// </summary>
    public enum SlidesBgPosition { Stretched, Centered, Tiled, Absolute, Custom = Absolute };
    #endregion

    #region INTERFACES

    /// <summary>
    /// Base interface for all record and recordset types
    /// Much unified functionality is available by implementation
    /// </summary>
    public interface IRecord
    {
        event EventHandler NameChanged;
        event EventHandler CategoryChanged;
        void SetCategory(string category);
        
        string GetCategory();
        /// <summary>
        /// The copy comes back typed as IRecord, so callers cast it to the concrete record type
        /// themselves.
        /// </summary>
        IRecord Clone();

        void Delete();
        void Save();
        /// <summary>
        /// The lowercase names order, name and node are part of the contract, and C# matching is
        /// case-sensitive, so implementers must use exactly these names.
        /// </summary>
        int order
        {
            get;
            set;
        }
        string name
        {
            get;
            set;
        }
        RENVATRA.INode node
        {
            get;
            set;
        }

        void ToStream(BinaryWriter bw);
    }

    /// <summary>
    /// Provides a unified interface for all recordsets
    /// </summary>
    public interface IRecordset : System.Collections.IEnumerable
    {
        string Name
        {
            get;
        }

        /// <summary>
        /// Gives the record type without needing an instance, so it still answers when Count is
        /// zero.
        /// </summary>
        Type GetRecordType();
        bool Open();
        void Close();
        bool IsOpen
        {
            get;
        }
        bool HasChanges
        {
            get;
        }
        int Count
        {
            get;
        }
        /// <summary>
        /// Records can't be replaced by index here; Append and Add are the interface's ways to
        /// insert.
        /// </summary>
        IRecord this[int index]
        {
            get;
        }

        /// <summary>
        /// Append returns the record it supplies. Add takes a record the caller already holds and
        /// reports through its bool whether it went in.
        /// </summary>
        IRecord Append();
        /// <summary>
        /// Does this recordset have static categories defined, or is categorization user defined
        /// </summary>
        bool HasStaticCategories
        {
            get;
        }

        bool Add(IRecord record);

        bool SuspendReorder
        {
            set;
            get;
        }
        void Save();
        void Revert();
    }

    /// <summary>
    /// Gathers the collections and folder paths that callers reach through one object.
    /// </summary>
    public interface IDataSource
    {
        LectionaryCollection Lectionaries
        {
            get;
        }
        HymnalCollection Hymnals
        {
            get;
        }
        Roles Roles
        {
            get;
        }
        Bible Bible
        {
            get;
        }
        Locations Locations
        {
            get;
        }
        Services Services
        {
            get;
        }
        Stylesheets Stylesheets
        {
            get;
        }
        SlideTemplates SlideTemplates
        {
            get;
        }
        Comments Comments
        {
            get;
        }
        ReportQueue ReportQueue
        {
            get;
        }
        string InstallPath
        {
            get;
        }
        string DataPath
        {
            get;
        }
    }

    /// <summary>
    /// IRecordset that represents an MS Jet or MS Sql database table, that
    /// can update itself periodaclly from a master (online) database.
    /// </summary>
    public interface IUpdatableTable : IRecordset, System.Collections.IEnumerable
    {
        event RENVATRA.Recordsets.Record2ProgressEventHandler OpenProgress;

        /// <summary>
        /// The local table is reached through OleDb. GetTableChanges talks to the online master
        /// over a separate SqlClient connection passed in by the caller.
        /// </summary>
        System.Data.OleDb.OleDbConnection Connection
        {
            get;
        }

        /// <summary>
        /// The last time this collection downloaded updates from the master database.  It cannot 
        /// be allowed to go too long before re-downloading updates since forthcoming updates may
        /// require ids to be changed (in this record collection) in order to preserve referential
        /// integrity, and this change can not be made if it has not yet occured at the master. In
        /// this scenario, the last updated date would be earlier than the date when the master database
        /// was changed.  The application will forcibly ask user to download updates if the period of time since 
        /// they were downloaded exceeds <see cref="LANROTOR.AssemblyUtility.MaxUpdateTime"/>
        /// </summary>
        DateTime LastUpdated
        {
            get;
            // Set this only once a download has been applied. Moving it forward early would hide
            // the forced update that the rule above depends on.
            set;
        }
        Module Module
        {
            get;
        }

        /// <summary>
        /// Save changes in the current record collection in the online sql database, preserving
        /// all referential integrity, and any field data that is readonly.
        /// </summary>
        DataChanges GetTableChanges(System.Data.SqlClient.SqlConnection connection,
            String sqlTableName, bool quick, ProgressedMethodArgs e);

        /// <summary>
        /// Save changes to the underlying database
        /// </summary>
        void Save();

    }

    public interface ISlideStyle
    {
        string FontFamily
        {
            get;
            set;
        }
        float FontSize
        {
            get;
            set;
        }
        System.Drawing.FontStyle FontStyle
        {
            get;
            set;
        }
        System.Drawing.Color Color
        {
            get;
            set;
        }
        System.Drawing.ContentAlignment Align
        {
            get;
            set;
        }
        LetterCase LetterCase
        {
            get;
            set;
        }
        float TagWidth
        {
            get;
        }
        /// <summary>
        /// System.Drawing.Font is IDisposable, so the returned font needs disposing by whoever
        /// keeps it.
        /// </summary>
        System.Drawing.Font GetFont();
    }

    #endregion

    #region DELEGATES

    /// <summary>
    /// Allows an owner property to be changed, operation is cancellable
    /// </summary>
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);

    /// <summary>
    /// Allows a node attribute of a RENVATRA node to be changed, operation is cancellable
    /// </summary>
    public delegate void NodePropertyChangedEventHandler(object sender, NodePropertyChangedEventArgs e);

    /// <summary>
    /// Notifies listeners that the owner has been changed
    /// </summary>
    public delegate void OwnerChangedEventHandler(object sender, OwnerChangedEventArgs e);

    /// <summary>
    /// Notifies listeners that an action on a service has been cancelled
    /// </summary>
    public delegate void PackageCancelEventHandler(object sender, PackageCancelEventArgs e);

    /// <summary>
    /// Notifies listeners that an action on a service element has been cancelled
    /// </summary>
    public delegate void ElementPackageCancelEventHandler(Service sender, ElementPackageCancelEventArgs e);

    /// <summary>
    /// Notifies listeners that an action on a service element has been changed
    /// </summary>
    public delegate void ServiceElementEventHandler(object sender, ServiceElementEventArgs e);

    #endregion
}
