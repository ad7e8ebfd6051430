using CustomControls;

namespace ZendeDor.TradeManager.Binding
{
	partial class PositionPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel SettingsPanel;
		private System.Windows.Forms.ComboBox AccountFilter;
		private System.Windows.Forms.Label AccountLabelPositions;
		private System.Windows.Forms.Label SymbolLabelPositions;
		private System.Windows.Forms.ComboBox ProfileFilter;
		private System.Windows.Forms.Label ProfileLabel;
		private System.Windows.Forms.ComboBox SymbolFilter;

		private void InitializeComponent ()
		{
			this.SettingsPanel = new System.Windows.Forms.Panel ();
			this.ProfileLabel = new System.Windows.Forms.Label ();
			this.ProfileFilter = new System.Windows.Forms.ComboBox ();
			this.SymbolLabelPositions = new System.Windows.Forms.Label ();
			this.SymbolFilter = new System.Windows.Forms.ComboBox ();
			this.AccountLabelPositions = new System.Windows.Forms.Label ();
			this.AccountFilter = new System.Windows.Forms.ComboBox ();
			this.Grid = new DataGridViewControl ();
			((System.ComponentModel.ISupportInitialize) (this.Grid)).BeginInit ();
			this.SuspendLayout ();
			// 
			// SettingsPanel
			// 
			this.SettingsPanel.Location = new System.Drawing.Point (0, 0);
			this.SettingsPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.SettingsPanel.Name = "SettingsPanel";
			this.SettingsPanel.Size = new System.Drawing.Size (550, 29);
			this.SettingsPanel.TabIndex = 1;
			// 
			// ProfileLabel
			// 
			this.ProfileLabel.AutoSize = true;
			this.ProfileLabel.Location = new System.Drawing.Point (5, 6);
			this.ProfileLabel.Name = "ProfileLabel";
			this.ProfileLabel.Size = new System.Drawing.Size (39, 13);
			this.ProfileLabel.TabIndex = 6;
			this.ProfileLabel.Text = Resource.PositionPage_InitializeComponent_Profile_;
			// 
			// ProfileFilter
			// 
			this.ProfileFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ProfileFilter.FormattingEnabled = true;
			this.ProfileFilter.Location = new System.Drawing.Point (47, 2);
			this.ProfileFilter.Name = "ProfileFilter";
			this.ProfileFilter.Size = new System.Drawing.Size (121, 21);
			this.ProfileFilter.TabIndex = 2;
			// 
			// SymbolLabelPositions
			// 
			this.SymbolLabelPositions.AutoSize = true;
			this.SymbolLabelPositions.Location = new System.Drawing.Point (180, 6);
			this.SymbolLabelPositions.Name = "SymbolLabelPositions";
			this.SymbolLabelPositions.Size = new System.Drawing.Size (44, 13);
			this.SymbolLabelPositions.TabIndex = 6;
			this.SymbolLabelPositions.Text = Resource.PositionPage_InitializeComponent_Symbol_;
			// 
			// SymbolFilter
			// 
			this.SymbolFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SymbolFilter.FormattingEnabled = true;
			this.SymbolFilter.Location = new System.Drawing.Point (227, 2);
			this.SymbolFilter.Name = "SymbolFilter";
			this.SymbolFilter.Size = new System.Drawing.Size (121, 21);
			this.SymbolFilter.TabIndex = 3;
			// 
			// AccountLabelPositions
			// 
			this.AccountLabelPositions.AutoSize = true;
			this.AccountLabelPositions.Location = new System.Drawing.Point (361, 6);
			this.AccountLabelPositions.Name = "AccountLabelPositions";
			this.AccountLabelPositions.Size = new System.Drawing.Size (50, 13);
			this.AccountLabelPositions.TabIndex = 7;
			this.AccountLabelPositions.Text = Resource.PositionPage_InitializeComponent_Account_;
			// 
			// AccountFilter
			// 
			this.AccountFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AccountFilter.FormattingEnabled = true;
			this.AccountFilter.Location = new System.Drawing.Point (414, 2);
			this.AccountFilter.Name = "AccountFilter";
			this.AccountFilter.Size = new System.Drawing.Size (121, 21);
			this.AccountFilter.TabIndex = 4;
			// 
			// Grid
			// 
			this.Grid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle ();
			dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
			dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.Grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
			this.Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.Grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Grid.Location = new System.Drawing.Point (0, 29);
			this.Grid.Menu = null;
			this.Grid.MultiSelect = false;
			this.Grid.Name = "Grid";
			this.Grid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
			this.Grid.Size = new System.Drawing.Size (946, 302);
			this.Grid.TabIndex = 5;
			// 
			// PositionPage
			// 
			this.Controls.Add (this.SettingsPanel);
			this.Controls.SetChildIndex (this.SettingsPanel, 1);
			this.SettingsPanel.Controls.Add (this.ProfileLabel);
			this.SettingsPanel.Controls.Add (this.ProfileFilter);
			this.SettingsPanel.Controls.Add (this.SymbolLabelPositions);
			this.SettingsPanel.Controls.Add (this.SymbolFilter);
			this.SettingsPanel.Controls.Add (this.AccountLabelPositions);
			this.SettingsPanel.Controls.Add (this.AccountFilter);

			this.Controls.Add (this.Grid);
			this.Controls.SetChildIndex (this.Grid, 0);

			this.Name = "PositionPage";
			this.Size = new System.Drawing.Size (952, 333);
			((System.ComponentModel.ISupportInitialize) (this.Grid)).EndInit ();
			this.ResumeLayout (false);
			this.PerformLayout ();
		}
	}
}
