using System.Drawing;
using System.Windows.Forms;
using CustomControls;
using ZendeDor.TradeManager.Binding.DataGridCustoms;
using ZendeDor.TradeManager.Context_Menu;
using SimplesNet;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager.Binding
{
	partial class OrdersPage
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SettingsPanel = new System.Windows.Forms.Panel();
			this.ProfileLabel = new System.Windows.Forms.Label();
			this.ProfileFilter = new System.Windows.Forms.ComboBox();
			this.SymbolLabelPositions = new System.Windows.Forms.Label();
			this.SymbolFilter = new System.Windows.Forms.ComboBox();
			this.AccountLabelPositions = new System.Windows.Forms.Label();
			this.AccountFilter = new System.Windows.Forms.ComboBox();

			this.StateLabelOrders = new System.Windows.Forms.Label();
			this.State = new System.Windows.Forms.ComboBox();
			this.FromLabelOrders = new System.Windows.Forms.Label();
			this.FromDTPicker = new System.Windows.Forms.DateTimePicker();
			this.ToFilterOrders = new System.Windows.Forms.Label();
			this.ToDTPicker = new System.Windows.Forms.DateTimePicker();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.Grid = new CustomControls.DataGridViewControl();

			((System.ComponentModel.ISupportInitialize)(this.Grid)).BeginInit();
			this.SuspendLayout();
			// 
			// SettingsPanel
			// 
			this.SettingsPanel.Location = new System.Drawing.Point(0, 0);
			this.SettingsPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.SettingsPanel.Name = "SettingsPanel";
			this.SettingsPanel.Size = new System.Drawing.Size(1000, 29);
			this.SettingsPanel.TabIndex = 1;
			// 
			// ProfileLabel
			// 
			this.ProfileLabel.AutoSize = true;
			this.ProfileLabel.Location = new System.Drawing.Point(5, 6);
			this.ProfileLabel.Name = "ProfileLabel";
			this.ProfileLabel.Size = new System.Drawing.Size(39, 13);
            this.ProfileLabel.Text = Resource.PositionPage_InitializeComponent_Profile_;
			// 
			// ProfileFilter
			// 
			this.ProfileFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ProfileFilter.FormattingEnabled = true;
			this.ProfileFilter.Location = new System.Drawing.Point(47, 2);
			this.ProfileFilter.Name = "ProfileFilter";
			this.ProfileFilter.Size = new System.Drawing.Size(121, 21);
			this.ProfileFilter.TabIndex = 2;
			// 
			// SymbolLabelPositions
			// 
			this.SymbolLabelPositions.AutoSize = true;
			this.SymbolLabelPositions.Location = new System.Drawing.Point(180, 6);
			this.SymbolLabelPositions.Name = "SymbolLabelPositions";
			this.SymbolLabelPositions.Size = new System.Drawing.Size(44, 13);
            this.SymbolLabelPositions.Text = Resource.PositionPage_InitializeComponent_Symbol_;
			// 
			// SymbolFilter
			// 
			this.SymbolFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SymbolFilter.FormattingEnabled = true;
			this.SymbolFilter.Location = new System.Drawing.Point(227, 2);
			this.SymbolFilter.Name = "SymbolFilter";
			this.SymbolFilter.Size = new System.Drawing.Size(121, 21);
			this.SymbolFilter.TabIndex = 3;
			// 
			// AccountLabelPositions
			// 
			this.AccountLabelPositions.AutoSize = true;
			this.AccountLabelPositions.Location = new System.Drawing.Point(361, 6);
			this.AccountLabelPositions.Name = "AccountLabelPositions";
			this.AccountLabelPositions.Size = new System.Drawing.Size(50, 13);
            this.AccountLabelPositions.Text = Resource.PositionPage_InitializeComponent_Account_;
			// 
			// AccountFilter
			// 
			this.AccountFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AccountFilter.FormattingEnabled = true;
			this.AccountFilter.Location = new System.Drawing.Point(414, 2);
			this.AccountFilter.Name = "AccountFilter";
			this.AccountFilter.Size = new System.Drawing.Size(121, 21);
			this.AccountFilter.TabIndex = 4;
			       
            // 
            // StateLabelOrders
            // 
            this.StateLabelOrders.AutoSize = true;
            this.StateLabelOrders.Location = new System.Drawing.Point(547, 6);
            this.StateLabelOrders.Name = "StateLabelOrders";
            this.StateLabelOrders.Size = new System.Drawing.Size(35, 13);
            this.StateLabelOrders.Text = Resource.OrdersPage_InitializeComponent_State_;
            // 
            // State
            // 
            this.State.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.State.FormattingEnabled = true;
            this.State.Location = new System.Drawing.Point(585, 2);
            this.State.Name = "State";
            this.State.Size = new System.Drawing.Size(121, 21);
            this.State.TabIndex = 5;
            // 
            // FromLabelOrders
            // 
            this.FromLabelOrders.AutoSize = true;
            this.FromLabelOrders.Location = new System.Drawing.Point(718, 6);
            this.FromLabelOrders.Name = "FromLabelOrders";
            this.FromLabelOrders.Size = new System.Drawing.Size(33, 13);
            this.FromLabelOrders.Text = Resource.OrdersPage_InitializeComponent_From_;
            // 
            // FromDTPicker
            // 
            this.FromDTPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.FromDTPicker.Location = new System.Drawing.Point(754, 3);
            this.FromDTPicker.Name = "FromDTPicker";
            this.FromDTPicker.Size = new System.Drawing.Size(94, 21);
            this.FromDTPicker.TabIndex = 6;
            // 
            // ToFilterOrders
            // 
            this.ToFilterOrders.AutoSize = true;
            this.ToFilterOrders.Location = new System.Drawing.Point(860, 6);
            this.ToFilterOrders.Name = "ToFilterOrders";
            this.ToFilterOrders.Size = new System.Drawing.Size(23, 13);
            this.ToFilterOrders.Text = Resource.OrdersPage_InitializeComponent_To_;
            // 
            // ToDTPicker
            // 
            this.ToDTPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ToDTPicker.Location = new System.Drawing.Point(886, 3);
            this.ToDTPicker.Name = "ToDTPicker";
            this.ToDTPicker.Size = new System.Drawing.Size(93, 21);
            this.ToDTPicker.TabIndex = 7;

            //
            // Grid
            //
            this.Grid.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid.Location = new System.Drawing.Point(0, 29);
            this.Grid.Menu = null;
            this.Grid.MultiSelect = true;
            this.Grid.Name = "Grid";
            this.Grid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
            this.Grid.Size = new System.Drawing.Size(1007, 302);
            this.Grid.TabIndex = 8;
            //
            // OrdersPage
            // 
            this.Controls.Add(this.SettingsPanel);
            this.Controls.SetChildIndex(this.SettingsPanel, 1);
            this.SettingsPanel.Controls.Add(this.ProfileLabel);
            this.SettingsPanel.Controls.Add(this.ProfileFilter);
            this.SettingsPanel.Controls.Add(this.SymbolLabelPositions);
            this.SettingsPanel.Controls.Add(this.SymbolFilter);
            this.SettingsPanel.Controls.Add(this.AccountLabelPositions);
            this.SettingsPanel.Controls.Add(this.AccountFilter);
        	this.SettingsPanel.Controls.Add(this.StateLabelOrders);
            this.SettingsPanel.Controls.Add(this.State);
            this.SettingsPanel.Controls.Add(this.FromLabelOrders);
            this.SettingsPanel.Controls.Add(this.FromDTPicker);
            this.SettingsPanel.Controls.Add(this.ToFilterOrders);
            this.SettingsPanel.Controls.Add(this.ToDTPicker);
            this.Controls.Add(this.Grid);
            this.Controls.SetChildIndex(this.Grid, 0);
            this.Name = "OrdersPage";
            this.Size = new System.Drawing.Size(1013, 333);
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

        #endregion

        protected override SimplesNet.GridUISettings.GridSettingsRegistry GridSettings { get { return SettingsInstance.OPTOrders_Grid; } }

		private Panel SettingsPanel;
		private ComboBox AccountFilter;
		private Label AccountLabelPositions;
		private Label SymbolLabelPositions;
		private ComboBox ProfileFilter;
		private Label ProfileLabel;
		private ComboBox SymbolFilter;
        private DateTimePicker ToDTPicker;
        private Label ToFilterOrders;
        private DateTimePicker FromDTPicker;
        private Label FromLabelOrders;
        private ComboBox State;
        private Label StateLabelOrders;
    }
}
