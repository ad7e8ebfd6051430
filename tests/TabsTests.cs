/*
 * Checks the window's four grid tabs against the data that Data supplies: the tab names, the row
 * order, the column headers, and the colours that each grid's settings give to cells. Each window
 * test builds a fresh Window in a using block, so the control and its manager are disposed after
 * every test. Expected colours come from the same GlobalSettings the grids read, so the assertions
 * hold whatever colour values the settings carry. Two tests work without the tabs: one drives a
 * manager directly to show that trading data changes only when ProcessEvents runs, and one checks
 * what disposing the window leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ATCenterProxy.interop;
using Xunit;
using ZendeDor.TradeManager;
using ZendeDor.TradeManager.Binding;

namespace Tests
{
    /// <summary>
    /// The four tabs filled from the platform's data.
    /// </summary>
    public class TabsTests
    {
        /// <summary>
        /// Expected colours are looked up here rather than written into the tests, so the tests
        /// follow whatever option values the settings hold.
        /// </summary>
        private static GlobalSettings Settings { get { return Data.Settings; } }

        [Fact]
        public void Window_shows_the_four_tabs()
        {
            // The assertion checks the order of the tab captions as well as their presence.
            using (var w = new Window())
                Assert.Equal(new[] { "Accounts", "Positions", "Orders", "Logs" }, w.Tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
        }

        [Fact]
        public void Accounts_are_sorted_by_name_and_coloured_by_sign()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<AccountTab>();
                // Rows are read in display order, so this checks the alphabetical sort rather than
                // the order the data arrives in.
                Assert.Equal(new[] { "A-acc", "B-acc", "C-acc" }, grid.Rows<Account>().Select(a => a.Name));
                Assert.Equal(new[] { "Profile", "Account", "Balance", "Equity", "Open P/L" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                var opt = Settings.OPTAccount_Grid;
                // By the sort above, rows 0, 1 and 2 are A-acc, B-acc and C-acc. So the data must
                // give A-acc positive equity, B-acc negative equity and open P/L with a positive
                // balance, and C-acc a flat equity and balance.
                Assert.Equal(opt.Background("PositiveEquity"), grid.Back(0, "EquityStr"));
                Assert.Equal(opt.Background("NegativeEquity"), grid.Back(1, "EquityStr"));
                Assert.Equal(opt.Background("FlatEquity"), grid.Back(2, "EquityStr"));
                Assert.Equal(opt.Background("NegativeOpenPL"), grid.Back(1, "OpenPLStr"));
                Assert.Equal(opt.Background("PositiveBalance"), grid.Back(1, "BalanceStr"));
                Assert.Equal(opt.Background("FlatBalance"), grid.Back(2, "BalanceStr"));
            }
        }

        [Fact]
        public void Positions_show_their_direction_and_quantity_colours()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<PositionPage>();
                // Rows 0, 1 and 2 are long, short and flat. Each row's PositionStr and Value cells
                // are checked index by index against the matching direction and quantity colour.
                Assert.Equal(new[] { "Long", "Short", "Flat" }, grid.Rows<Position>().Select(p => p.PositionStr));
                var opt = Settings.OPTPosition_Grid;
                Assert.Equal(new[] { opt.Background("LongPosition"), opt.Background("ShortPosition"), opt.Background("FlatPosition") },
                             new[] { 0, 1, 2 }.Select(i => grid.Back(i, "PositionStr")));
                Assert.Equal(new[] { opt.Background("PositiveQuantity"), opt.Background("NegativeQuantity"), opt.Background("FlatQuantity") },
                             new[] { 0, 1, 2 }.Select(i => grid.Back(i, "Value")));
            }
        }

        [Fact]
        public void Orders_list_live_before_dead_and_newest_first_with_their_colours()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<OrdersPage>();
                // Live orders 3 and 2 come ahead of dead orders 4 and 1, and each group is listed
                // from the highest ID down. Row 2 is order 4, which is why it carries the
                // cancelled colour below.
                Assert.Equal(new[] { "3", "2", "4", "1" }, grid.Rows<Order>().Select(o => o.ID));
                var opt = Settings.OPTOrders_Grid;
                Assert.Equal(opt.Background("SellAction"), grid.Back(0, "ActionStr"));
                Assert.Equal(opt.Background("BuyAction"), grid.Back(2, "ActionStr"));
                Assert.Equal(opt.Background("SubmittedState"), grid.Back(0, "StateStr"));
                Assert.Equal(opt.Background("CancelledState"), grid.Back(2, "StateStr"));
                Assert.Equal(opt.Background("StopCategory"), grid.Back(0, "CategoryStr"));
                Assert.Equal(opt.Background("GTCTIF"), grid.Back(1, "TIFStr"));
                // TIFStr holds readable text rather than the enum name, while the cell colour for
                // row 1 comes from the GTCTIF entry.
                Assert.Equal("Good Till Cancel", grid.Rows<Order>()[1].TIFStr);
            }
        }

        [Fact]
        public void Logs_list_newest_first_in_their_category_colours()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<LogsPage>();
                // Logs are listed newest first, so the error entry is the one recorded last.
                Assert.Equal(new[] { "error", "warn", "info" }, grid.Rows<Log>().Select(l => l.Text));
                var opt = Settings.OPTLogs_Grid;
                Assert.Equal(opt.Background("Error"), grid.Back(0, "Text"));
                // The foreground is stored as an int, so it goes through IntToColor before the
                // comparison. The Time cell of the error row takes the category's text colour too,
                // not just the Text cell.
                Assert.Equal(SimplesNet.DrawingColorHelper.IntToColor(opt["Error"].Foreground), grid.Fore(0, "Time"));
                Assert.Equal(opt.Background("Warning"), grid.Back(1, "CategoryStr"));
                // Time and category are frozen, so they stay in view when the wide Text column
                // scrolls sideways.
                Assert.True(grid.Columns["Time"].Frozen && grid.Columns["CategoryStr"].Frozen);
                Assert.Equal(DataGridViewContentAlignment.MiddleLeft, grid.Rows[0].Cells["Text"].InheritedStyle.Alignment);
            }
        }

        [Fact]
        public void Trading_data_follows_the_platform_only_when_events_are_processed()
        {
            // No window is involved here, so nothing moves platform data into the lists except the
            // explicit ProcessEvents calls.
            using (var tm = Data.Manager())
            {
                var data = tm.TradingData;
                // Builds the counts of accounts, positions, orders and logs afresh on each call,
                // so every assertion sees the current lengths.
                Func<int[]> counts = () => new[] { data.Accounts.Items.Length, data.Positions.Items.Length, data.Orders.Items.Length, data.Logs.Items.Length };
                var seen = new List<string>();
                data.Orders.Added += items => seen.Add("added " + string.Join(",", items.Select(o => o.ID)));
                data.Orders.Changed += items => seen.Add("changed " + string.Join(",", items.Select(o => o.ID + " " + o.StateStr)));
                data.Orders.DeletedAll += (s, e) => seen.Add("deleted all");
                data.Positions.Deleted += items => seen.Add("deleted " + string.Join(",", items.Select(p => p.ID)));
                // All four lists are empty before the first ProcessEvents, even though the
                // platform already holds data.
                Assert.Equal(new[] { 0, 0, 0, 0 }, counts());

                tm.ProcessEvents();
                // Gives 3 accounts, 3 positions, 4 orders and 3 logs.
                Assert.Equal(new[] { 3, 3, 4, 3 }, counts());

                // These three changes act on the platform right away, but the handlers see none of
                // them yet, as the next assertion shows.
                tm.TradingProfiles[0].CancelOrder(2);
                // Narrowing the order filter to NQ rebuilds the order list. The handlers see this
                // as a delete-all followed by an add of order 3, the only NQ order.
                data.Orders.SymbolFltr.CurrentValue = "NQ";
                tm.RawImpl.TradeManagement.CommandsFactory.CreateCommand(ETM_Commands.TM_Comm_Close_Positions, data.Positions.Items.Single(p => p.ID == "S2").Object).Execute();
                Assert.Equal(new[] { "added 1,2,3,4" }, seen);
                tm.ProcessEvents();
                // Events are delivered in the order the changes were made: the cancel of order 2,
                // then the filter rebuild, then the removal of closed position S2.
                Assert.Equal(new[] { "added 1,2,3,4", "changed 2 Cancelled", "deleted all", "added 3", "deleted S2" }, seen);
                Assert.Equal(new[] { "S1", "S3" }, data.Positions.Items.Select(p => p.ID).OrderBy(id => id));
            }
        }

        [Fact]
        public void Closing_the_window_disposes_the_control_and_its_manager()
        {
            // There is no using block, because the test disposes the window itself and then
            // inspects the window, the settings and the manager.
            var w = new Window();
            var tm = w.Manager;
            // Calls Initialize on the account tab with the window's own manager before disposal,
            // and Dispose must still throw nothing.
            w.Page<AccountTab>().Initialize(tm);
            Assert.Null(Record.Exception(() => w.Dispose()));
            Assert.True(w.Control.IsDisposed);
            // After disposal, the account grid options report no pending property change.
            Assert.False(Settings.OPTAccount_Grid.isPropertyChanged);
            // A null RawImpl is how the test sees that the manager was released along with the
            // window.
            Assert.Null(tm.RawImpl);
        }

        [Fact]
        public void An_alert_page_holds_its_grid_and_disposes_quietly()
        {
            // The page's only child control must be the grid, and disposing the page must not
            // throw.
            var page = new AlertPage("Alerts");
            Assert.IsType<CustomControls.DataGridViewControl>(page.Controls.Cast<Control>().Single());
            Assert.Null(Record.Exception(() => page.Dispose()));
        }
    }
}
