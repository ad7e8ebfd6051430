#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ATCenterProxy.interop;
using ZendeDor.TradeManager.Binding.DataGridCustoms;
using SimplesNet;
using SimplesNet.GridUISettings;

using Messages = ATCenterProxy.interop;
using ETM_MessageCategory = ATCenterProxy.interop.ETM_MessageCategory;

#endregion

namespace ZendeDor.TradeManager
{
    namespace Binding
    {
        public class LogsPage : BasePage
        {
            /// <summary>
            /// components stays null unless designer code creates a container, so it is checked
            /// before use.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            #region Designer

            /// <summary> 
            /// Required designer variable.
            /// </summary>
            private IContainer components = null;

            private Panel SettingsPanel;
            private ComboBox StrategyFilter;
            private Label StrategyLabelPositions;
            private Label SymbolLabelPositions;
            private ComboBox ProfileFilter;
            private Label ProfileLabel;
            private ComboBox SymbolFilter;
            private DateTimePicker ToDTPicker;
            private Label ToFilterOrders;
            private DateTimePicker FromDTPicker;
            private Label FromLabelOrders;
            private ComboBox CategoryFltr;
            private Label CategoryLabelOrders;


            /// <summary>
            /// Grid's BeginInit and SuspendLayout come before any property is set, and EndInit and
            /// ResumeLayout come last, so layout runs once on the final values. Docking follows
            /// reverse z-order: SettingsPanel at child index 1 is docked to the top first, then
            /// Grid at index 0 fills what is left.
            /// </summary>
            private void InitializeComponent()
            {
                SettingsPanel = new Panel();
                ProfileLabel = new Label();
                ProfileFilter = new ComboBox();
                StrategyLabelPositions = new Label();
                StrategyFilter = new ComboBox();
                SymbolLabelPositions = new Label();
                SymbolFilter = new ComboBox();
                CategoryLabelOrders = new Label();
                CategoryFltr = new ComboBox();
                FromLabelOrders = new Label();
                FromDTPicker = new DateTimePicker();
                ToFilterOrders = new Label();
                ToDTPicker = new DateTimePicker();
                DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
                Grid = new CustomControls.DataGridViewControl();
                ((ISupportInitialize)(Grid)).BeginInit();
                SuspendLayout();
                // 
                // SettingsPanel
                // 
                SettingsPanel.Location = new Point(0, 0);
                SettingsPanel.Dock = DockStyle.Top;
                SettingsPanel.Name = "SettingsPanel";
                SettingsPanel.Size = new Size(1000, 29);
                SettingsPanel.TabIndex = 1;
                // 
                // ProfileLabel
                // 
                ProfileLabel.AutoSize = true;
                ProfileLabel.Location = new Point(5, 6);
                ProfileLabel.Name = "ProfileLabel";
                ProfileLabel.Size = new Size(39, 13);
                ProfileLabel.Text = global::ZendeDor.TradeManager.Resource.PositionPage_InitializeComponent_Profile_;
                // 
                // ProfileFilter
                // 
                ProfileFilter.DropDownStyle = ComboBoxStyle.DropDownList;
                ProfileFilter.FormattingEnabled = true;
                ProfileFilter.Location = new Point(47, 2);
                ProfileFilter.Name = "ProfileFilter";
                ProfileFilter.Size = new Size(121, 21);
                ProfileFilter.TabIndex = 2;
                // 
                // StrategyLabelPositions
                // 
                StrategyLabelPositions.AutoSize = true;
                StrategyLabelPositions.Location = new Point(180, 6);
                StrategyLabelPositions.Name = "StrategyLabelPositions";
                StrategyLabelPositions.Size = new Size(49, 13);
                StrategyLabelPositions.Text = global::ZendeDor.TradeManager.Resource.LogsPage_InitializeComponent_Strategy_;
                // 
                // StrategyFilter
                // 
                StrategyFilter.DropDownStyle = ComboBoxStyle.DropDownList;
                StrategyFilter.FormattingEnabled = true;
                StrategyFilter.Location = new Point(232, 2);
                StrategyFilter.Name = "StrategyFilter";
                StrategyFilter.Size = new Size(121, 21);
                StrategyFilter.TabIndex = 3;
                // 
                // SymbolLabelPositions
                // 
                SymbolLabelPositions.AutoSize = true;
                SymbolLabelPositions.Location = new Point(365, 6);
                SymbolLabelPositions.Name = "SymbolLabelPositions";
                SymbolLabelPositions.Size = new Size(44, 13);
                SymbolLabelPositions.Text = global::ZendeDor.TradeManager.Resource.PositionPage_InitializeComponent_Symbol_;
                // 
                // SymbolFilter
                // 
                SymbolFilter.DropDownStyle = ComboBoxStyle.DropDownList;
                SymbolFilter.FormattingEnabled = true;
                SymbolFilter.Location = new Point(412, 2);
                SymbolFilter.Name = "SymbolFilter";
                SymbolFilter.Size = new Size(121, 21);
                SymbolFilter.TabIndex = 4;
                // 
                // CategoryLabelOrders
                // 
                CategoryLabelOrders.AutoSize = true;
                CategoryLabelOrders.Location = new Point(546, 6);
                CategoryLabelOrders.Name = "CategoryLabelOrders";
                CategoryLabelOrders.Size = new Size(52, 13);
                CategoryLabelOrders.Text = global::ZendeDor.TradeManager.Resource.LogsPage_InitializeComponent_Category_;
                // 
                // CategoryFltr
                // 
                CategoryFltr.DropDownStyle = ComboBoxStyle.DropDownList;
                CategoryFltr.FormattingEnabled = true;
                CategoryFltr.Location = new Point(601, 2);
                CategoryFltr.Name = "CategoryFltr";
                CategoryFltr.Size = new Size(121, 21);
                CategoryFltr.TabIndex = 5;
                // 
                // FromLabelOrders
                // 
                FromLabelOrders.AutoSize = true;
                FromLabelOrders.Location = new Point(734, 6);
                FromLabelOrders.Name = "FromLabelOrders";
                FromLabelOrders.Size = new Size(33, 13);
                FromLabelOrders.Text = global::ZendeDor.TradeManager.Resource.OrdersPage_InitializeComponent_From_;
                // 
                // FromDTPicker
                // 
                FromDTPicker.Format = DateTimePickerFormat.Short;
                FromDTPicker.Location = new Point(770, 3);
                FromDTPicker.Name = "FromDTPicker";
                FromDTPicker.Size = new Size(94, 20);
                FromDTPicker.TabIndex = 6;
                // 
                // ToFilterOrders
                // 
                ToFilterOrders.AutoSize = true;
                ToFilterOrders.Location = new Point(876, 6);
                ToFilterOrders.Name = "ToFilterOrders";
                ToFilterOrders.Size = new Size(23, 13);
                ToFilterOrders.Text = global::ZendeDor.TradeManager.Resource.OrdersPage_InitializeComponent_To_;
                // 
                // ToDTPicker
                // 
                ToDTPicker.Format = DateTimePickerFormat.Short;
                ToDTPicker.Location = new Point(902, 3);
                ToDTPicker.Name = "ToDTPicker";
                ToDTPicker.Size = new Size(93, 20);
                ToDTPicker.TabIndex = 7;
                // 
                // Grid
                // 
                Grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGridViewCellStyle1.BackColor = SystemColors.Control;
                dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
                dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
                dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
                dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
                dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
                Grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
                Grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                Grid.Dock = DockStyle.Fill;
                Grid.Location = new Point(0, 29);
                Grid.Menu = null;
                Grid.MultiSelect = false;
                Grid.Name = "Grid";
                Grid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
                Grid.Size = new Size(1007, 302);
                Grid.TabIndex = 8;
                // 
                // LogsPage
                // 
                Controls.Add(this.SettingsPanel);
                Controls.SetChildIndex(this.SettingsPanel, 1);
                SettingsPanel.Controls.Add(this.CategoryFltr);
                SettingsPanel.Controls.Add(this.CategoryLabelOrders);
                SettingsPanel.Controls.Add(this.ToDTPicker);
                SettingsPanel.Controls.Add(this.ToFilterOrders);
                SettingsPanel.Controls.Add(this.FromDTPicker);
                SettingsPanel.Controls.Add(this.FromLabelOrders);
                SettingsPanel.Controls.Add(this.StrategyFilter);
                SettingsPanel.Controls.Add(this.StrategyLabelPositions);
                SettingsPanel.Controls.Add(this.ProfileLabel);
                SettingsPanel.Controls.Add(this.SymbolLabelPositions);
                SettingsPanel.Controls.Add(this.ProfileFilter);
                SettingsPanel.Controls.Add(this.SymbolFilter);
                Controls.Add(this.Grid);
                Controls.SetChildIndex(this.Grid, 0);
                Name = "LogsPage";
                Size = new Size(1013, 333);
                ((ISupportInitialize)(Grid)).EndInit();
                ResumeLayout(false);
                PerformLayout();
            }
            #endregion
            /// <summary>
            /// Null until Initialize runs. StartLoadFilterValues or FinishLoadFilterValues called
            /// before that throws NullReferenceException.
            /// </summary>
            private Logs m_coll;
            protected override GridSettingsRegistry GridSettings { get { return SettingsInstance.OPTLogs_Grid; } }

            public LogsPage()
            {
                this.InitializeComponent();
            }

            protected override void StartLoadFilterValues()
            {
                this.m_coll.FiltersManager.StartLoadFilterValues();
            }

            protected override void FinishLoadFilterValues()
            {
                this.m_coll.FiltersManager.FinishLoadFilterValues();
            }

            /// <summary>
            /// Shows the enum category filter as display strings for a combo box. The list is
            /// filled once from s_values, "All" included, and every read or write goes through the
            /// wrapped filter.
            /// </summary>
            private class MessageCategoryFilterThunk : BindingList<string>, IListFilter<string>
            {
                readonly IListFilter<ETM_MessageCategory> m_impl;
                public MessageCategoryFilterThunk(IListFilter<ETM_MessageCategory> categoryImpl)
                {
                    m_impl = categoryImpl;
                    foreach (string str in s_values.Values)
                        Add(str);
                }
                public event EventHandler CurrentChanged
                {
                    add { m_impl.CurrentChanged += value; }
                    remove { m_impl.CurrentChanged -= value; }
                }

                /// <summary>
                /// A string that is not one of the s_values texts throws KeyNotFoundException. So
                /// does a current category that has no entry there.
                /// </summary>
                public string CurrentValue { get { return to_string(m_impl.CurrentValue); } set { m_impl.CurrentValue = from_string(value); } }

                ETM_MessageCategory from_string(string value)
                {
                    return s_reverse_values[value];
                }

                string to_string(ETM_MessageCategory val)
                {
                    return s_values[val];
                }

                public bool CurrentIsAll
                {
                    get { return m_impl.CurrentIsAll; }
                }

                public string[] Values
                {
                    get { return this.Items.ToArray(); }
                }

                public event EventHandler StartChanging;

                public event EventHandler FinishChanging;

                public event EventHandler ReloadStarted;

                public event EventHandler ReloadFinished;

                /// <summary>
                /// The two lookups need these display texts to be distinct. If two resources give
                /// the same text, building s_reverse_values throws when the type is first used.
                /// </summary>
                static readonly Dictionary<ETM_MessageCategory, string> s_values =
                    new Dictionary<ETM_MessageCategory, string>
                    {
                        {ETM_MessageCategory.MSG_ALL,                 Resource.StringResources_AllValue_All},
                        {ETM_MessageCategory.MSG_INFORMATION,         Resource.MessageCategoryFilterThunk_MessageCategoryFilterThunk_Information},
                        {ETM_MessageCategory.MSG_WARNING,             Resource.MessageCategoryFilterThunk_MessageCategoryFilterThunk_Warning},
                        {ETM_MessageCategory.MSG_ERROR,               Resource.MessageCategoryFilterThunk_MessageCategoryFilterThunk_Error},
                    };

                /// <summary>
                /// Static initializers run in textual order, so this must stay below s_values.
                /// Above it, s_values would still be null here.
                /// </summary>
                private static readonly Dictionary<string, ETM_MessageCategory> s_reverse_values = s_values.ToDictionary(pair => pair.Value, pair => pair.Key);

                public bool ResetEmptyFilter2Default
                {
                    set { }
                }
            }

            public override void Initialize(TradeManager _tm)
            {
                m_coll = (Logs)_tm.Logs;
                // Comparing y to x sorts the newest message first.
                base.Initialize(m_coll, (Log x, Log y) => y.Time.CompareTo(x.Time));

                BindDateTime2Filter(FromDTPicker, ToDTPicker, m_coll.IntervalFltr);
                // The combo works with strings; the thunk converts them to and from the category
                // enum of the collection's filter.
                BindCombo2Filter(CategoryFltr, new MessageCategoryFilterThunk(m_coll.CategoryFltr));
                BindCombo2Filter(ProfileFilter, m_coll.ProfileFltr);
                BindCombo2Filter(StrategyFilter, m_coll.SourceFltr);
                BindCombo2Filter(SymbolFilter, m_coll.SymbolFltr);

                // Background and text colours come from the grid settings entry for the row's
                // category. Any other category gets Color.Empty.
                MakeColoredAllColumn(item =>
                {
                    var message = (Log)item;

                    switch (message.Category)
                    {
                        case ETM_MessageCategory.MSG_INFORMATION:
                            return DrawingColorHelper.IntToColor(GridSettings["Information"].Background);
                        case ETM_MessageCategory.MSG_WARNING:
                            return DrawingColorHelper.IntToColor(GridSettings["Warning"].Background);
                        case ETM_MessageCategory.MSG_ERROR:
                            return DrawingColorHelper.IntToColor(GridSettings["Error"].Background);
                        default:
                            return Color.Empty;
                    }
                },                
                item =>
                {
                    var message = (Log)item;

                    switch (message.Category)
                    {
                        case ETM_MessageCategory.MSG_INFORMATION:
                            return DrawingColorHelper.IntToColor(GridSettings["Information"].Foreground);
                        case ETM_MessageCategory.MSG_WARNING:
                            return DrawingColorHelper.IntToColor(GridSettings["Warning"].Foreground);
                        case ETM_MessageCategory.MSG_ERROR:
                            return DrawingColorHelper.IntToColor(GridSettings["Error"].Foreground);
                        default:
                            return Color.Empty;
                    }
                });

                // The names are Log property names, so renaming Time or CategoryStr must be done
                // here too.
                FreezeColumns("Time", "CategoryStr");

                // A column's CellTemplate only shapes cells made after it is set. Cloning it
                // leaves every other column as it was and left-aligns only Text.
                var text_cell = (DataGridViewCell)Grid.Columns["Text"].CellTemplate.Clone();
                text_cell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                Grid.Columns["Text"].CellTemplate = text_cell;
            }

            /// <summary>
            /// Keeps the grid inside the page with a floor of 1 pixel, so a tiny or minimized page
            /// never gives a zero or negative size. For example, 1013 x 333 gives 1007 x 298.
            /// </summary>
            protected override void OnSizeChanged(EventArgs e)
            {
                int width = Size.Width - 6;
                if (width < 1) width = 1;
                int height = Size.Height - 35;
                if (height < 1) height = 1;
                Grid.Size = new Size(width, height);
                base.OnSizeChanged(e);
            }
        }
    }
}
