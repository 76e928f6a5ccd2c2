/*
 * A Task panel with designer-sized side and fill panels; the public constructor keeps the given
 * Service in a read-only field for derived classes, while the protected parameterless constructor
 * leaves it null.
 */
using System.ComponentModel;
using System.Drawing;
using LANROTOR.Recordsets;

namespace LANROTOR.Tasks
{
    public class ExportTask : Task
    {
        private IContainer components;
        protected readonly Service openService;

        protected ExportTask()
        {
            InitializeComponent();
        }

        public ExportTask(System.Windows.Forms.Control parent, IDataSource dataSource, Service openService)
            : base(parent, dataSource)
        {
            this.openService = openService;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panelSide.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSide
            // 
            this.panelSide.Name = "panelSide";
            this.panelSide.Size = new System.Drawing.Size(250, 310);
            // 
            // panelFill
            // 
            this.panelFill.Name = "panelFill";
            this.panelFill.Size = new System.Drawing.Size(507, 310);
            // 
            // ExportTask
            // 
            this.Name = "ExportTask";
            this.Size = new System.Drawing.Size(757, 310);
            this.panelSide.ResumeLayout(false);
            this.panelFill.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
