/*
 * Exercises the grid context menu (Copy, Export to Excel..., Select All), the column layout kept
 * in LayoutPersistData, and the grid settings in GlobalSettings, whose colours and fonts reach the
 * shown grids once applied. The settings tests change the shared GlobalSettings.Instance and reset
 * it in finally, so later tests start from defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using SimplesNet.GridUISettings;
using Xunit;
using ZendeDor;
using ZendeDor.TradeManager;
using ZendeDor.TradeManager.Binding;

namespace Tests
{
    /// <summary>
    /// The grids' tools, saved layouts and the grid settings.
    /// </summary>
    public class GridToolsTests
    {
        /// <summary>
        /// Expected copied rows: every field quoted and followed by a tab, including the last, with
        /// money shown to two decimals. These are rows 0 and 2 of the account grid.
        /// </summary>
        private static readonly string[] s_accounts =
        {
            "\"Sim\"\t\"A-acc\"\t\"50.00\"\t\"60.00\"\t\"10.00\"\t",
            "\"Demo\"\t\"C-acc\"\t\"0.00\"\t\"0.00\"\t\"0.00\"\t"
        };

        [Fact]
        public void Copy_puts_the_selected_rows_on_the_clipboard_quoted_and_tab_separated()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<AccountTab>();
                // With no row selected, Copy must leave the clipboard as it was.
                Clipboard.SetText("before");
                grid.ClearSelection();
                grid.OpenMenu().Click("Copy");
                Assert.Equal("before", Clipboard.GetText());

                grid.Select(0, 2);
                grid.OpenMenu().Click("Copy");
                var text = Clipboard.GetText();
                Assert.EndsWith("\n", text);
                // The text ends with "\n". Lines are compared after sorting, so the order in which
                // rows are copied is not checked.
                Assert.Equal(s_accounts.OrderBy(l => l), text.TrimEnd('\n').Split('\n').OrderBy(l => l));
            }
        }

        [Fact]
        public void Export_writes_a_header_and_every_row_to_a_csv_file()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<AccountTab>();
                // Going back one second allows for the file time's resolution. The newest .csv in
                // the temp folder written since then is taken as the export.
                var before = DateTime.Now.AddSeconds(-1);
                grid.Select(0);
                grid.OpenMenu().Click("Export to Excel...");

                var file = new DirectoryInfo(Path.GetTempPath()).GetFiles("*.csv").Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).Last();
                var lines = File.ReadAllLines(file.FullName);
                // The export holds a tab-separated header and all three accounts, although only
                // row 0 is selected.
                Assert.Equal(new[] { "Profile\tAccount\tBalance\tEquity\tOpen P/L\t", s_accounts[0], "\"Sim\"\t\"B-acc\"\t\"100.00\"\t\"-5.00\"\t\"-105.00\"\t", s_accounts[1] }, lines);
            }
        }

        [Fact]
        public void Select_all_selects_every_row()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<OrdersPage>();
                grid.ClearSelection();
                grid.OpenMenu().Click("Select All");
                // Four rows: today's orders under the default filters.
                Assert.Equal(4, grid.SelectedRows.Count);
            }
        }

        private static string[] Order(DataGridViewColumnCollection columns)
        {
            // Column names in screen order, which comes from DisplayIndex rather than from the
            // collection order.
            return columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name).ToArray();
        }

        [Fact]
        public void A_layout_keeps_the_columns_order_and_visibility_and_the_active_tab()
        {
            string layout;
            string[] order;
            using (var w = new Window())
            {
                var grid = w.Grid<OrdersPage>();
                // Setting DisplayIndex shifts the other columns, so Account ends up first and
                // Profile second.
                grid.Columns["Profile"].DisplayIndex = 1;
                grid.Columns["Account"].DisplayIndex = 0;
                grid.Columns["Workspace"].Visible = false;
                order = Order(grid.Columns);
                layout = w.Control.LayoutPersistData;
            }

            using (var w = new Window(c => c.LayoutPersistData = layout))
            {
                // Grid<OrdersPage> brought the orders tab (index 2) to the front before saving, so
                // the layout restores that tab.
                Assert.Equal(2, w.Tabs.SelectedIndex);
                var columns = w.Page<OrdersPage>().Controls.OfType<CustomControls.DataGridViewControl>().Single().Columns;
                Assert.Equal(order, Order(columns));
                // The restored order must come from DisplayIndex, because it differs from the
                // collection order.
                Assert.NotEqual(columns.Cast<DataGridViewColumn>().Select(c => c.Name), order);
                Assert.False(columns["Workspace"].Visible);
            }
        }

        [Fact]
        public void A_layout_saved_with_fewer_pages_loads_its_part()
        {
            string layout;
            using (var w = new Window())
            {
                w.Grid<AccountTab>().Columns["Profile"].Visible = false;
                var saved = (TradeManagerControl.PersistDataStg)SerializeUtils.Load(w.Control.LayoutPersistData);
                var pages = (List<string>)typeof(TradeManagerControl.PersistDataStg).GetField("m_pages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(saved);
                // Keeps only entry 0 of m_pages, the account page's layout. Pages whose entries
                // are gone keep their defaults, and the logs grid still shows all three logs.
                pages.RemoveRange(1, 3);
                layout = SerializeUtils.Save(saved);
            }

            using (var w = new Window(c => c.LayoutPersistData = layout))
            {
                Assert.False(w.Grid<AccountTab>().Columns["Profile"].Visible);
                Assert.Equal(3, w.Grid<LogsPage>().Rows.Count);
            }
        }

        private static GlobalSettings Settings { get { return Data.Settings; } }

        [Fact]
        public void An_edited_colour_shows_once_applied_and_revert_drops_an_edit_not_applied()
        {
            var logs = Settings.OPTLogs_Grid;
            try
            {
                using (var w = new Window())
                {
                    var grid = w.Grid<LogsPage>();
                    var colour = grid.Back(0, "Text");

                    // An edit shows only after Apply. Revert(true) drops it, so the Apply that
                    // follows leaves the original colour.
                    logs["Error"].Background = 0x123456;
                    Assert.Equal(colour, grid.Back(0, "Text"));
                    Settings.Revert(true);
                    Settings.Apply();
                    Assert.Equal(colour, grid.Back(0, "Text"));

                    logs["Error"].Background = 0x123456;
                    Settings.Apply();
                    // Row 0 is the Error log, newest first. The value 0x123456 becomes the opaque
                    // colour with red 0x12, green 0x34 and blue 0x56.
                    Assert.Equal(Color.FromArgb(0x12, 0x34, 0x56), grid.Back(0, "Text"));

                    // Resetting to defaults updates the grid without a call to Apply.
                    logs.InitToDefault(true, true);
                    Assert.Equal(colour, grid.Back(0, "Text"));
                }
                Assert.False(logs.isPropertyChanged);
                // After the window is disposed, Apply must still run without throwing.
                Assert.Null(Record.Exception(() => Settings.Apply()));
            }
            finally
            {
                logs.InitToDefault(true, true);
            }
        }

        [Fact]
        public void A_saved_colour_wins_over_the_default_on_the_next_start()
        {
            var orders = Settings.OPTOrders_Grid;
            try
            {
                orders["BuyAction"].Background = 0x00FF00;
                // ApplyAndSave writes under this run's RegistryPath.
                Settings.ApplyAndSave();

                // A second settings object on the same path and name reads the saved BuyAction
                // colour instead of its default 0x1E90FF, while SellAction reads 0xFF0000.
                var next = new GridSettingsRegistry(GlobalSettings.RegistryPath, "OPT_Orders", "Arial", 8, false, "Arial", 8, false);
                next.AddColumnSettings("BuyAction", 0x1E90FF, 0);
                next.AddColumnSettings("SellAction", 0xFF0000, 0);
                Assert.Equal(new[] { 0x00FF00, 0xFF0000 }, new[] { next["BuyAction"].Background, next["SellAction"].Background });
                Assert.Equal(orders.FontNameData, next.FontNameData);
            }
            finally
            {
                orders.InitToDefault(true, true);
                // Removes the run's registry key; false means no error is raised if the key is
                // missing.
                Registry.CurrentUser.DeleteSubKeyTree(GlobalSettings.RegistryPath, false);
            }
        }

        [Fact]
        public void A_bigger_data_font_makes_taller_rows()
        {
            var positions = Settings.OPTPosition_Grid;
            try
            {
                using (var w = new Window())
                {
                    var grid = w.Grid<PositionPage>();
                    var height = grid.Rows[0].Height;
                    // Rows must be at least 20 pixels at 96 DPI, scaled to the screen's DPI.
                    Assert.True(height >= SimplesNet.DisplaySetting.ScaleValue(20));

                    positions.FontSizeData = 24;
                    Settings.Apply();
                    // A 24-point data font must give taller rows and become the grid's default
                    // cell font.
                    Assert.True(grid.Rows[0].Height > height);
                    Assert.Equal(24, grid.DefaultCellStyle.Font.SizeInPoints);
                }
            }
            finally
            {
                positions.InitToDefault(true, true);
            }
        }
    }
}
