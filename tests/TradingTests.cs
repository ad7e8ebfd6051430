/*
 * Drives the grids' context menus and the manager's trading profiles against the data that Data
 * supplies. For a given selection, the tests check which menu items appear and which are enabled,
 * and what state the orders and positions reach after a click. Profile tests run on a bare manager
 * and call ProcessEvents to deliver quotes, connection changes and added or removed profiles,
 * asserting that nothing arrives before that call. The last test covers the static study managers
 * kept per key and how releasing a key affects the next request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ATCenterProxy.interop;
using Xunit;
using ZendeDor.TradeManager;
using ZendeDor.TradeManager.Binding;

namespace Tests
{
    /// <summary>
    /// The context-menu commands, the broker profiles with manual trading, and studies.
    /// </summary>
    public class TradingTests
    {
        /// <summary>
        /// These are the grid's own items. Enabled drops them so that assertions compare only the
        /// trading commands.
        /// </summary>
        private static readonly string[] s_grid_tools = { "Export to Excel...", "Copy", "Select All" };

        private static string[] Texts(ToolStripItem[] items)
        {
            // Separators are written as "-" so that a whole menu layout can be compared as one
            // string array.
            return items.Select(i => i is ToolStripSeparator ? "-" : i.Text).ToArray();
        }

        private static string[] Enabled(ToolStripItem[] items)
        {
            // Keeps the names of enabled trading commands only; separators and the three grid
            // tools are removed whatever their state.
            return items.Where(i => i.Enabled && !(i is ToolStripSeparator)).Select(i => i.Text).Except(s_grid_tools).ToArray();
        }

        [Fact]
        public void The_orders_menu_cancels_the_orders_that_it_names()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<OrdersPage>();
                Func<string[]> states = () => grid.Rows<Order>().Select(o => o.ID + " " + o.StateStr).ToArray();
                // Row 0 is order 3, the first live order in the sorted grid.
                grid.Select(0);
                var menu = grid.OpenMenu();
                Assert.Equal(new[] { "Cancel", "Cancel All Orders", "Cancel All Orders For This Symbol", "Flatten Everything", "-" }.Concat(s_grid_tools), Texts(menu));
                Assert.Equal(new[] { "Cancel", "Cancel All Orders", "Cancel All Orders For This Symbol", "Flatten Everything" }, Enabled(menu));

                menu.Click("Cancel");
                // Order 3 becomes Cancelled and moves into the dead group, which stays sorted 4,
                // 3, 1. That leaves order 2 alone at the top.
                Assert.Equal(new[] { "2 Submitted", "4 Cancelled", "3 Cancelled", "1 Filled" }, states());

                // Row 2 is now the already cancelled order 3, so Cancel and the symbol cancel are
                // not enabled. Cancel All Orders stays enabled because order 2 is still live.
                grid.Select(2);
                menu = grid.OpenMenu();
                Assert.Equal(new[] { "Cancel All Orders", "Flatten Everything" }, Enabled(menu));
                menu.Click("Cancel All Orders");
                Assert.True(grid.Rows<Order>().All(o => o.IsDead));
                // With no live order left, only Flatten Everything stays enabled.
                Assert.Equal(new[] { "Flatten Everything" }, Enabled(grid.OpenMenu()));
            }
        }

        [Fact]
        public void The_symbol_cancel_and_flatten_act_on_live_orders_and_positions()
        {
            using (var w = new Window())
            {
                var orders = w.Grid<OrdersPage>();
                var positions = w.Grid<PositionPage>();
                // Row 1 is order 2. Cancelling its symbol's orders leaves order 3 live, so the two
                // orders are on different symbols.
                orders.Select(1);
                orders.OpenMenu().Click("Cancel All Orders For This Symbol");
                Assert.Equal(new[] { "3 Submitted" }, orders.Rows<Order>().Where(o => !o.IsDead).Select(o => o.ID + " " + o.StateStr));

                orders.Select(0);
                // Flattening cancels every live order and closes the open positions.
                orders.OpenMenu().Click("Flatten Everything");
                Assert.True(orders.Rows<Order>().All(o => o.IsDead));
                // S3 is the flat row, and it stays in the grid after flattening.
                Assert.Equal(new[] { "S3" }, positions.Rows<Position>().Select(p => p.ID));
            }
        }

        [Fact]
        public void The_positions_menu_names_the_one_position_or_closes_several()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<PositionPage>();
                // With nothing selected, the menu offers only Flatten Everything before the grid
                // tools.
                grid.ClearSelection();
                var menu = grid.OpenMenu();
                Assert.Equal(new[] { "Flatten Everything", "-" }.Concat(s_grid_tools), Texts(menu));
                Assert.Equal(new[] { "Flatten Everything" }, Enabled(menu));

                grid.Select(0);
                menu = grid.OpenMenu();
                // With one position selected, the close item names that position's symbol and
                // account.
                Assert.Equal(new[] { "Close ES at A-acc", "Flatten Everything", "-" }.Concat(s_grid_tools), Texts(menu));

                grid.Select(2);
                // Row 2 is the flat position, so no close command is enabled for it.
                Assert.Equal(new[] { "Flatten Everything" }, Enabled(grid.OpenMenu()));

                // Selecting two rows replaces the named item with the generic close item.
                grid.Select(0, 2);
                menu = grid.OpenMenu();
                Assert.Equal(new[] { "Close Selected Positions", "Flatten Everything", "-" }.Concat(s_grid_tools), Texts(menu));
                menu.Click("Close Selected Positions");
                // Row 0, S1, closes; the flat S3 is left, so S2 and S3 remain.
                Assert.Equal(new[] { "S2", "S3" }, grid.Rows<Position>().Select(p => p.ID));
            }
        }

        [Fact]
        public void Profiles_list_their_names_plugins_states_accounts_and_fields()
        {
            using (var tm = Data.Manager())
            {
                // Sorting by name makes the profile order fixed for the assertions below.
                var profiles = tm.TradingProfiles.OrderBy(p => p.Name).ToArray();
                // The accounts are listed B-acc before A-acc, so they are not sorted by name.
                Assert.Equal(new[] { "Demo DemoPlug ETM_CC_Disconnected C-acc", "Sim SimPlug ETM_CC_Connected B-acc,A-acc" },
                             profiles.Select(p => string.Join(" ", p.Name, p.PluginName, p.ConnectionState, string.Join(",", p.Accounts))));
                Assert.Equal(MTPA_ModifiableOrderFields.MTPA_MOF_Contracts | MTPA_ModifiableOrderFields.MTPA_MOF_LimitPrice, profiles[1].ModifiableFields);
            }
        }

        [Fact]
        public void A_profile_keeps_the_current_account_and_symbol_and_brings_its_quote()
        {
            using (var tm = Data.Manager())
            {
                var profile = tm.TradingProfiles.Single(p => p.Name == "Sim");
                var quotes = new List<string>();
                profile.RT += (bid, ask) => quotes.Add(bid + "/" + ask);

                profile.CurrentAccount = "A-acc";
                profile.CurrentSymbol = new MCSymbolInfo { symbol = "ES", data_feed = "Feed" };
                // No quote reaches the handler until ProcessEvents runs.
                Assert.Empty(quotes);
                tm.ProcessEvents();

                // One bid/ask pair arrives for the chosen account and symbol, and both settings
                // read back unchanged.
                Assert.Equal(new[] { "10.25/10.5" }, quotes);
                Assert.Equal(new[] { "A-acc", "ES", "Feed" }, new[] { profile.CurrentAccount, profile.CurrentSymbol.symbol, profile.CurrentSymbol.data_feed });
            }
        }

        [Fact]
        public void A_profile_brings_connection_changes_and_keeps_handler_errors_from_the_platform()
        {
            using (var tm = Data.Manager())
            {
                var profile = tm.TradingProfiles.Single(p => p.Name == "Demo");
                var states = new List<ETM_ConnectionChanged>();
                profile.Connection += state => states.Add(state);
                // A throwing handler follows the recording one. The recording handler still gets
                // the state, and ProcessEvents itself does not throw.
                profile.Connection += state => { throw new InvalidOperationException(); };
                profile.RT += (bid, ask) => { throw new InvalidOperationException(); };
                // Reaches the platform-side Demo profile through RawImpl so that its connection
                // state can be changed directly.
                var platform = ((object[])tm.RawImpl.Profiles.Profiles).Cast<CProfile>().Single(p => p.Name == "Demo");

                platform.ChangeConnectionState(ETM_ConnectionChanged.ETM_CC_Connected);
                profile.CurrentSymbol = new MCSymbolInfo { symbol = "ES" };
                Assert.Null(Record.Exception(() => tm.ProcessEvents()));

                // The connection change is delivered exactly once, and the profile's own state
                // follows it.
                Assert.Equal(ETM_ConnectionChanged.ETM_CC_Connected, states.Single());
                Assert.Equal(ETM_ConnectionChanged.ETM_CC_Connected, profile.ConnectionState);
            }
        }

        [Fact]
        public void Manual_orders_show_in_the_trading_data_and_on_the_orders_tab()
        {
            using (var w = new Window())
            {
                var profile = w.Manager.TradingProfiles.Single(p => p.Name == "Sim");
                profile.CurrentAccount = "B-acc";
                profile.CurrentSymbol = new MCSymbolInfo { symbol = "NQ" };
                var limit = new OrderParams { Action = ETM_OrderAction.ETM_OA_Buy, Category = ETM_OrderCategory.ETM_OC_Limit, Contracts = 3, LimitPrice = 18 };
                var stop = new OrderParams { Action = ETM_OrderAction.ETM_OA_Sell, Category = ETM_OrderCategory.ETM_OC_Stop, Contracts = 3, StopPrice = 25 };

                // IDs 6, 7 and 8 come back in placement order: the single order first, then the
                // two OCO legs.
                var id = profile.PlaceOrder(limit);
                var oco = profile.PlaceOCOOrders(MTPA_OCOGroupType.MTPA_OCO_Cancel, limit, stop);
                // Only the Contracts flag is set, so order 6 takes 7 contracts but keeps its 18.00
                // limit and ignores the 1 passed.
                profile.ModifyOrder(id, new OrderParams { Contracts = 7, LimitPrice = 1 }, MTPA_ModifiableOrderFields.MTPA_MOF_Contracts);
                // Cancels the stop leg of the OCO pair, leaving the limit leg, order 7, Submitted.
                profile.CancelOrder(oco[1]);

                Assert.Equal(new[] { 6, 7, 8 }, new[] { id }.Concat(oco));
                // IDs are strings. Sorting them as text works here because 6, 7 and 8 each have a
                // single digit.
                var orders = w.Manager.TradingData.Orders.Items.Where(o => o.ID != null && int.Parse(o.ID) >= 6).OrderBy(o => o.ID)
                              .Select(o => string.Join(" ", o.ID, o.Account, o.SymbolStr, o.ActionStr, o.Contracts, o.LimitPriceStr, o.StateStr, o.OCOGroupID));
                // The stop order has no limit price, hence the double space. Order 6 has no OCO
                // group, so its string ends in a space.
                Assert.Equal(new[] { "6 B-acc NQ Buy 7 18.00 Submitted ", "7 B-acc NQ Buy 3 18.00 Submitted OCO7", "8 B-acc NQ Sell 3  Cancelled OCO7" }, orders);
                // The grid rows must include all three new orders, whatever else the grid shows.
                Assert.Subset(new HashSet<string>(w.Grid<OrdersPage>().Rows<Order>().Select(o => o.ID)), new HashSet<string> { "6", "7", "8" });
            }
        }

        [Fact]
        public void Profiles_follow_the_platform_and_a_gone_one_is_disposed()
        {
            using (var tm = Data.Manager())
            {
                var gone = tm.TradingProfiles.Single(p => p.Name == "Demo");
                var platform = tm.RawImpl.Profiles;
                var demo = ((object[])platform.Profiles).Cast<CProfile>().Single(p => p.Name == "Demo");
                Func<string[]> names = () => tm.TradingProfiles.Select(p => p.Name).OrderBy(n => n).ToArray();

                // The manager's profile list reflects the removal only after ProcessEvents.
                platform.Remove(demo);
                tm.ProcessEvents();
                Assert.Equal(new[] { "Sim" }, names());
                // The wrapper for the removed profile is disposed and throws on any use.
                Assert.Throws<ObjectDisposedException>(() => gone.Name);
                Assert.Throws<ObjectDisposedException>(() => gone.PlaceOrder(new OrderParams()));

                // Adding the same profile twice still yields a single Demo entry after processing.
                platform.Add(demo);
                platform.Add(demo);
                tm.ProcessEvents();
                Assert.Equal(new[] { "Demo", "Sim" }, names());
            }
        }

        [Fact]
        public void Studies_share_one_manager_per_key_on_its_own_thread()
        {
            Data.Use();
            // Asking with the same key gives back the same instance; a different key gets its own.
            var first = TradeManager.TMForStudiesInstance(1001);
            Assert.Same(first, TradeManager.TMForStudiesInstance(1001));
            Assert.NotSame(first, TradeManager.TMForStudiesInstance(1002));
            // The first unsubscribe returns true even though the key was requested twice; the
            // second finds nothing and returns false.
            Assert.True(TradeManager.StudyUnsubscribeTM(1001));
            Assert.False(TradeManager.StudyUnsubscribeTM(1001));
            // A request after release builds a new manager for the key.
            var second = TradeManager.TMForStudiesInstance(1001);
            Assert.NotSame(first, second);
            // Each read of GetUniqueID gives a larger value than the read before it.
            Assert.True(TradeManager.GetUniqueID < TradeManager.GetUniqueID);

            var orders = second.TradingData.Orders;
            // The recreated manager loads the same data as the others: 4 orders and 2 profiles.
            second.ProcessEvents();
            Assert.Equal(4, orders.Items.Length);
            Assert.Equal(2, second.TradingProfiles.Length);

            // Both keys are released before the managers are disposed, and disposing after release
            // must not throw.
            TradeManager.StudyUnsubscribeTM(1001);
            TradeManager.StudyUnsubscribeTM(1002);
            foreach (var tm in new[] { first, second })
                Assert.Null(Record.Exception(() => tm.Dispose()));
        }
    }
}
