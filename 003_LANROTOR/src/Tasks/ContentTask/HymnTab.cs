// Owner: ui-content
using LANROTOR.Recordsets;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LANROTOR.Tasks.ContentTask
{
    /// <summary>A control that allows the user to choose the hymn of a hymn element: find it, choose its stanzas, see and hear it.</summary>
    /// <remarks>Public events: Revert.</remarks>
    public sealed class HymnTab : UserControl
    {
        #region Fields
        private TheApp theApp;
        private ServiceOutline serviceOutline;
        private Preferences preferences;
        private Service service;
        private ServiceElement selectedElement;
        private LinkLabel linkHymnRevert;
        #endregion

        #region Constructor
        /// <summary>Construct the HymnTab.</summary>
        public HymnTab(TheApp theApp, ServiceOutline serviceOutline)
        {
            InitializeComponent();
            this.theApp = theApp;
            this.serviceOutline = serviceOutline;
            this.preferences = theApp.preferences;
        }

        private void InitializeComponent()
        {
            this.linkHymnRevert = new LinkLabel();
            this.Controls.Add(this.linkHymnRevert);
        }
        #endregion

        #region Public properties and methods
        /// <summary>The user wants to go back to the element's suggested hymn.</summary>
        public event LinkLabelLinkClickedEventHandler Revert
        {
            add { linkHymnRevert.LinkClicked += value; }
            remove { linkHymnRevert.LinkClicked -= value; }
        }

        /// <summary>The service whose elements are shown.</summary>
        public void SetService(Service service)
        {
            this.service = service;
        }

        /// <summary>Set the element (null for none) and show the hymn tab.</summary>
        public void ShowUserSuppliedTab(ServiceElement element)
        {
            throw new NotImplementedException("skeleton");
        }

        /// <summary>What of the selected hymn is shown (title, text, melody, setting).</summary>
        public TextMusic TextMusic
        {
            set { throw new NotImplementedException("skeleton"); }
        }

        /// <summary>The service's day has changed: the hymns suggested for it are found again.</summary>
        public void HolidayChanged()
        {
            throw new NotImplementedException("skeleton");
        }
        #endregion
    }
}
