/*
 * Shows the trading accounts of a TradeManager in a grid tab and colours the grid's cells from the
 * account grid settings. Initialize binds the account list sorted by name, then gives each
 * coloured column a background callback and a foreground callback. Each callback reads its colour
 * from the OPTAccount_Grid registry by key at the moment it runs, so every key used here must
 * exist in GlobalSettings. The balance, equity and open P/L cells choose their key from the sign
 * of the account's value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Concurrent;

using SimplesNet;
using ZendeDor.TradeManager.Binding.DataGridCustoms;


// Вкладка отображения информации по торговым счетам подключеннного к терминалу API
namespace ZendeDor.TradeManager.Binding
{
    public sealed class AccountTab : BasePage
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer container only when called through Dispose() and only if it is
        /// non-null, then always calls the base implementation.
        /// </summary>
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
        /// Builds the single grid that fills the tab. Because Dock is Fill, the location and size
        /// set here are replaced by the tab's client area less its three-pixel padding.
        /// BeginInit/EndInit and SuspendLayout/ResumeLayout wrap the setup so the grid is
        /// configured as one batch.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.Grid = new CustomControls.DataGridViewControl();
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).BeginInit();
            this.SuspendLayout();
            // 
            // GRID
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid.Location = new System.Drawing.Point(3, 3);
            this.Grid.Menu = null;
            this.Grid.MultiSelect = false;
            this.Grid.Name = "AccountsGrid";
            this.Grid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
            this.Grid.Size = new System.Drawing.Size(796, 230);
            this.Grid.TabIndex = 0;
            // 
            // Accounts
            // 
            this.Controls.Add(this.Grid);
            this.Name = "AccountTab";
            this.Size = new System.Drawing.Size(538, 254);
            this.Text = Resource.AccountTab_InitializeComponent_Accounts;
            this.Padding = new System.Windows.Forms.Padding(3);
            this.UseVisualStyleBackColor = true;
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Every colour key read in Initialize is looked up in this registry. The Name column uses
        /// the Account key, not a Name key.
        /// </summary>
        protected override SimplesNet.GridUISettings.GridSettingsRegistry GridSettings
        {
            get { return SettingsInstance.OPTAccount_Grid; }
        }

        public AccountTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Accounts have no filter values to load, so both filter hooks stay empty.
        /// </summary>
        protected override void StartLoadFilterValues()
        {
        }

        protected override void FinishLoadFilterValues()
        {
        }

        public override void Initialize(TradeManager _tm)
        {
            // Rows sort by account name using the current culture. The comparer returns a
            // negative, zero or positive result, as String.Compare does.
            this.Initialize(_tm.Accounts, (account, account1) => String.Compare(account.Name, account1.Name, StringComparison.CurrentCulture));
            
            #region Profile
            MakeColoredColumn("Profile",
                (object obj) => { return DrawingColorHelper.IntToColor(GridSettings["Profile"].Background, AlphaType.noAlpha, ARGBScheme.BGR); },
                (object obj) => { return DrawingColorHelper.IntToColor(GridSettings["Profile"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR); });
            MakeColoredColumn("Name",
                (object obj) => { return DrawingColorHelper.IntToColor(GridSettings["Account"].Background, AlphaType.noAlpha, ARGBScheme.BGR); },
                (object obj) => { return DrawingColorHelper.IntToColor(GridSettings["Account"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR); });
            #endregion

            #region Balance and Equity
            // Balance has only two outcomes. A null, zero or negative balance uses FlatBalance, so
            // -50 is drawn like an empty balance, and only a value above zero uses
            // PositiveBalance. The row object is cast to Account, so any other row type throws.
            MakeColoredColumn("BalanceStr",
                (object obj) => { return ((Account)obj).Balance == null || ((Account)obj).Balance.Value <= 0 ? DrawingColorHelper.IntToColor(GridSettings["FlatBalance"].Background, AlphaType.noAlpha, ARGBScheme.BGR) : DrawingColorHelper.IntToColor(GridSettings["PositiveBalance"].Background, AlphaType.noAlpha, ARGBScheme.BGR); },
                (object obj) => { return ((Account)obj).Balance == null || ((Account)obj).Balance.Value <= 0 ? DrawingColorHelper.IntToColor(GridSettings["FlatBalance"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR) : DrawingColorHelper.IntToColor(GridSettings["PositiveBalance"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR); });
            // Equity splits three ways: null or 0 gives FlatEquity, 12.5 gives PositiveEquity and
            // -3 gives NegativeEquity. The null test runs first, so Value is never read when
            // equity is missing.
            MakeColoredColumn("EquityStr",
                (object obj) => { return ((Account)obj).Equity == null || ((Account)obj).Equity.Value == 0 ? DrawingColorHelper.IntToColor(GridSettings["FlatEquity"].Background, AlphaType.noAlpha, ARGBScheme.BGR) : ((Account)obj).Equity.Value > 0 ? DrawingColorHelper.IntToColor(GridSettings["PositiveEquity"].Background, AlphaType.noAlpha, ARGBScheme.BGR) : DrawingColorHelper.IntToColor(GridSettings["NegativeEquity"].Background, AlphaType.noAlpha, ARGBScheme.BGR); },
                (object obj) => { return ((Account)obj).Equity == null || ((Account)obj).Equity.Value == 0 ? DrawingColorHelper.IntToColor(GridSettings["FlatEquity"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR) : ((Account)obj).Equity.Value > 0 ? DrawingColorHelper.IntToColor(GridSettings["PositiveEquity"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR) : DrawingColorHelper.IntToColor(GridSettings["NegativeEquity"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR); });
            // Open P/L follows the same three-way sign rule as equity, with its own Flat, Positive
            // and Negative keys.
            MakeColoredColumn("OpenPLStr",
                (object obj) => { return ((Account)obj).OpenPL == null || ((Account)obj).OpenPL.Value == 0 ? DrawingColorHelper.IntToColor(GridSettings["FlatOpenPL"].Background, AlphaType.noAlpha, ARGBScheme.BGR) : ((Account)obj).OpenPL.Value > 0 ? DrawingColorHelper.IntToColor(GridSettings["PositiveOpenPL"].Background, AlphaType.noAlpha, ARGBScheme.BGR) : DrawingColorHelper.IntToColor(GridSettings["NegativeOpenPL"].Background, AlphaType.noAlpha, ARGBScheme.BGR); },
                (object obj) => { return ((Account)obj).OpenPL == null || ((Account)obj).OpenPL.Value == 0 ? DrawingColorHelper.IntToColor(GridSettings["FlatOpenPL"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR) : ((Account)obj).OpenPL.Value > 0 ? DrawingColorHelper.IntToColor(GridSettings["PositiveOpenPL"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR) : DrawingColorHelper.IntToColor(GridSettings["NegativeOpenPL"].Foreground, AlphaType.noAlpha, ARGBScheme.BGR); });
            #endregion
        }
    }
}
