namespace RENVATRA.Dialogs
{
	partial class ResultTree
	{
		/// <summary> 
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Nettoyage des ressources utilisées.
		/// </summary>
		/// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
		protected override void Dispose(bool disposing){
			if (disposing && (components != null)){
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur de composants

		/// <summary> 
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent(){
			this.labelNoResults = new System.Windows.Forms.Label();
			this.progressSearch = new CustomProgressBar();
			this.bwSearch = new System.ComponentModel.BackgroundWorker();
			this.bwSort = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// surface
			// 
			this.surface.Size = new System.Drawing.Size(163, 0);
			// 
			// labelNoResults
			// 
			this.labelNoResults.AutoSize = true;
			this.labelNoResults.BackColor = System.Drawing.SystemColors.Window;
			this.labelNoResults.Location = new System.Drawing.Point(8, 8);
			this.labelNoResults.Name = "labelNoResults";
			this.labelNoResults.Size = new System.Drawing.Size(113, 13);
			this.labelNoResults.TabIndex = 6;
			this.labelNoResults.Text = "No results were found.";
			this.labelNoResults.Visible = false;
			// 
			// progressSearch
			// 
			this.progressSearch.ForeColor = System.Drawing.Color.Black;
			this.progressSearch.Label = "";
			this.progressSearch.Location = new System.Drawing.Point(10, 10);
			this.progressSearch.Maximum = 100;
			this.progressSearch.Minimum = 0;
			this.progressSearch.Name = "progressSearch";
			this.progressSearch.Opacity = 100;
			this.progressSearch.ShowBorder = true;
			this.progressSearch.Size = new System.Drawing.Size(118, 9);
			this.progressSearch.TabIndex = 7;
			this.progressSearch.Value = 0;
			this.progressSearch.Visible = false;
			// 
			// bwSearch
			// 
			this.bwSearch.WorkerReportsProgress = true;
			this.bwSearch.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwSearch_DoWork);
			this.bwSearch.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwSearch_RunWorkerCompleted);
			this.bwSearch.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bwSearch_ProgressChanged);
			// 
			// bwSort
			// 
			this.bwSort.WorkerReportsProgress = true;
			this.bwSort.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwSort_DoWork);
			this.bwSort.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwSort_RunWorkerCompleted);
			this.bwSort.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bwSort_ProgressChanged);
			// 
			// ResultTree
			// 
			this.Controls.Add(this.progressSearch);
			this.Controls.Add(this.labelNoResults);
			this.Name = "ResultTree";
			this.Size = new System.Drawing.Size(163, 112);
			this.Controls.SetChildIndex(this.labelNoResults, 0);
			this.Controls.SetChildIndex(this.progressSearch, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.Label labelNoResults;
		private CustomProgressBar progressSearch;
		private System.ComponentModel.BackgroundWorker bwSearch;
		private System.ComponentModel.BackgroundWorker bwSort;
	}
}
