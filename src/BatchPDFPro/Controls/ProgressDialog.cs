/*
 * Shows a progress form with a spinning indicator, a message and a cancel button, whose text all
 * comes from resources. The button's click raises UserCancelled, leaving the caller to stop its
 * work and close the form, since the form has no control box and never closes itself.
 */
using CNPOPSOFT.Controls;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Elegant.Ui;
using BatchPDFPro.Properties;
using TeltaDex;

namespace BatchPDFPro.Controls
{

	internal partial class ProgressDialog : System.Windows.Forms.Form
	{

		/// <summary>
		/// Created with Active set, so it spins as soon as the form is shown.
		/// </summary>
		private LoadingCircle LoadingCircle;

		#region Public Events

		public event CancelCallback UserCancelled;

		public delegate void CancelCallback();

		#endregion Public Events

        #region New Methods

        public ProgressDialog()
		{
			//This call is required by the designer.
			InitializeComponent();
		}

        /// <summary>
        /// When no handler is subscribed, a click does nothing.
        /// </summary>
        private void CancelClick(object sender, EventArgs e)
		{
			//Callback
			if (UserCancelled != null)
            {
				UserCancelled();
            }
        }

        #endregion New Methods

        #region Overridden Methods

        //Overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so it can stay null here; the check
			// prevents a null dereference.
			if (disposing && components != null)
            {
				components.Dispose();
            }
			base.Dispose(disposing);
		}

		#endregion Overridden Methods

		#region Private Variables

		//Required by the Component Designer
		private IContainer components;
		private System.Windows.Forms.Label LoadingMessage;
		private Elegant.Ui.Button Cancel;

		#endregion Private Variables

		#region Windows Form Designer generated code

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
			this.LoadingCircle = new CNPOPSOFT.Controls.LoadingCircle();
			this.LoadingMessage = new System.Windows.Forms.Label();
			this.Cancel = new Elegant.Ui.Button();
			SuspendLayout();
			//
			//LoadingCircle
			//
			this.LoadingCircle.Active = true;
			this.LoadingCircle.BackColor = System.Drawing.Color.Transparent;
			this.LoadingCircle.Color = System.Drawing.SystemColors.Window;
			this.LoadingCircle.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.LoadingCircle.InnerCircleRadius = 8;
			this.LoadingCircle.Location = new System.Drawing.Point(464, 30);
			this.LoadingCircle.Margin = new System.Windows.Forms.Padding(4);
			this.LoadingCircle.Name = "LoadingCircle";
			this.LoadingCircle.NumberSpoke = 24;
			this.LoadingCircle.OuterCircleRadius = 9;
			this.LoadingCircle.RotationSpeed = 80;
			this.LoadingCircle.Size = new System.Drawing.Size(51, 28);
			this.LoadingCircle.SpokeThickness = 4;
			this.LoadingCircle.StylePreset = CNPOPSOFT.Controls.LoadingCircle.StylePresets.IE7;
			this.LoadingCircle.TabIndex = 0;
			//
			//LoadingMessage
			//
			this.LoadingMessage.AutoSize = true;
			this.LoadingMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.LoadingMessage.Location = new System.Drawing.Point(16, 30);
			this.LoadingMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.LoadingMessage.Name = "LoadingMessage";
			this.LoadingMessage.Size = new System.Drawing.Size(262, 25);
			this.LoadingMessage.TabIndex = 1;
			this.LoadingMessage.Text = Resources.ProgressDialog_LoadingMessage;
			//
			//Cancel
			//
			this.Cancel.Id = "015d4b2f-643d-4dd0-b467-d9fa67892238";
			this.Cancel.Location = new System.Drawing.Point(383, 89);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(132, 28);
			this.Cancel.TabIndex = 2;
			this.Cancel.Text = Resources.ProgressDialog_CancelSearching;
			this.Cancel.Click += new System.EventHandler(this.CancelClick);
			//
			//ProgressDialog
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.DimGray;
			this.ClientSize = new System.Drawing.Size(561, 143);
			this.ControlBox = false;
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.LoadingMessage);
			this.Controls.Add(this.LoadingCircle);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("BatchPDFPro")));
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Resources.ProgressDialog_Searching;
			ResumeLayout(false);
			PerformLayout();
		}

        #endregion Windows Form Designer generated code
    }
}
