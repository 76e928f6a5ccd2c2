namespace LANROTOR
{
    using System.ComponentModel;
    
    public sealed partial class HolidayResultTree
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // surface
            // 
            ((System.Windows.Forms.Control)(this.surface)).Size = new System.Drawing.Size(0, 0);
            // 
            // Drawing
            // 
            this.Drawing = RENVATRA.Dialogs.CustomDrawing.OwnerDrawData;
            // 
            // EnableDrag
            // 
            this.EnableDrag = false;
            // 
            // LabelEdit
            // 
            this.LabelEdit = false;
            // 
            // HolidayResultTree
            // 
            this.Name = "HolidayResultTree";
            // 
            // ShowButtons
            // 
            this.ShowButtons = false;
            // 
            // ShowHandles
            // 
            this.ShowHandles = RENVATRA.Dialogs.YesNoAuto.No;
            // 
            // ShowNoNodesText
            // 
            this.ShowNoNodesText = true;
            // 
            // Size
            // 
            this.Size = new System.Drawing.Size(167, 116);
            // 
            // Toggle
            // 
            this.Toggle = RENVATRA.Dialogs.NodeToggleAgent.None;
            // 
            // Search Event Handler
            // 
            this.Search += new RENVATRA.Dialogs.ResultTreeSearchEventHandler(this.HolidayResultTree_Search);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
