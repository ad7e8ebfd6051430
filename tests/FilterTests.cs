/*
 * Drives the Positions, Orders and Logs filter combos and date pickers through a shown Window and
 * checks which rows each grid keeps. It also tests FiltersManager, ListFilterATCPWrapString and
 * DateTimeFilterATCPWrap directly, using Applier, Filter and FakeSource. Expected rows follow the
 * records in Data.Default. The workspace tests save WspPersistData from one window and load it
 * into a new one before it is shown, including a copy cut down through reflection on the private
 * m_pages list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ATCenterProxy.interop;
using Xunit;
using ZendeDor;
using ZendeDor.TradeManager;
using ZendeDor.TradeManager.Binding;

namespace Tests
{
    /// <summary>
    /// The filters of the Positions, Orders and Logs tabs, and the workspace that keeps them.
    /// </summary>
    public class FilterTests
    {
        /// <summary>
        /// Casts each item to string; a combo holding another item type would throw
        /// InvalidCastException.
        /// </summary>
        private static string[] Items(ComboBox combo)
        {
            return combo.Items.Cast<string>().ToArray();
        }

        [Fact]
        public void Position_combos_narrow_the_rows_together()
        {
            using (var w = new Window())
            {
                var page = w.Page<PositionPage>();
                var grid = w.Grid<PositionPage>();
                // Profile and account names come back sorted, with "All" first.
                Assert.Equal(new[] { "All", "Demo", "Sim" }, Items(w.Find<ComboBox>(page, "ProfileFilter")));
                Assert.Equal(new[] { "All", "A-acc", "B-acc", "C-acc" }, Items(w.Find<ComboBox>(page, "AccountFilter")));

                // The combos combine: Sim keeps S1 and S2, adding symbol ES keeps only S1, and
                // going back to All profiles keeps both ES positions, S1 (Sim) and S3 (Demo).
                w.Pick(page, "ProfileFilter", "Sim");
                Assert.Equal(new[] { "S1", "S2" }, grid.Rows<Position>().Select(p => p.ID));
                w.Pick(page, "SymbolFilter", "ES");
                Assert.Equal(new[] { "S1" }, grid.Rows<Position>().Select(p => p.ID));
                w.Pick(page, "ProfileFilter", "All");
                Assert.Equal(new[] { "S1", "S3" }, grid.Rows<Position>().Select(p => p.ID));

                var symbols = w.Find<ComboBox>(page, "SymbolFilter");
                // Clearing the selection must not throw, and afterwards the combo and the position
                // symbol filter must agree.
                Assert.Null(Record.Exception(() => symbols.SelectedIndex = -1));
                Assert.Equal(symbols.SelectedItem, w.Manager.TradingData.Positions.SymbolFltr.CurrentValue);
            }
        }

        [Fact]
        public void Order_states_and_days_narrow_the_rows()
        {
            using (var w = new Window())
            {
                var page = w.Page<OrdersPage>();
                var grid = w.Grid<OrdersPage>();
                Func<string[]> ids = () => grid.Rows<Order>().Select(o => o.ID).ToArray();
                Assert.Equal(new[] { "All", "Pending & Filled", "Pending", "Filled", "Cancelled/Rejected" }, Items(w.Find<ComboBox>(page, "State")));

                // Order 5 is two days old and stays out under the default dates. Pending keeps
                // submitted orders 3 and 2, Pending & Filled adds filled order 1, and
                // Cancelled/Rejected keeps 4. With All states, profile Sim drops the Demo order 4.
                w.Pick(page, "State", "Pending");
                Assert.Equal(new[] { "3", "2" }, ids());
                w.Pick(page, "State", "Pending & Filled");
                Assert.Equal(new[] { "3", "2", "1" }, ids());
                w.Pick(page, "State", "Cancelled/Rejected");
                Assert.Equal(new[] { "4" }, ids());
                w.Pick(page, "State", "All");
                w.Pick(page, "ProfileFilter", "Sim");
                Assert.Equal(new[] { "3", "2", "1" }, ids());

                var from = w.Find<DateTimePicker>(page, "FromDTPicker");
                var to = w.Find<DateTimePicker>(page, "ToDTPicker");
                // Moving To before From must pull From back to the same day, and no order falls on
                // yesterday. Widening From to two days ago brings in order 5. Moving From to today
                // pushes To forward to today.
                to.Value = DateTime.Today.AddDays(-1);
                Assert.Equal(DateTime.Today.AddDays(-1), from.Value.Date);
                Assert.Empty(ids());
                from.Value = DateTime.Today.AddDays(-2);
                Assert.Equal(new[] { "5" }, ids());
                from.Value = DateTime.Today;
                Assert.Equal(DateTime.Today, to.Value.Date);
                Assert.Equal(new[] { "3", "2", "1" }, ids());
            }
        }

        [Fact]
        public void Log_combos_narrow_the_rows()
        {
            using (var w = new Window())
            {
                var page = w.Page<LogsPage>();
                var grid = w.Grid<LogsPage>();
                Func<string[]> texts = () => grid.Rows<Log>().Select(l => l.Text).ToArray();
                Assert.Equal(new[] { "All", "Information", "Warning", "Error" }, Items(w.Find<ComboBox>(page, "CategoryFltr")));
                Assert.Equal(new[] { "All", "S1", "S2" }, Items(w.Find<ComboBox>(page, "StrategyFilter")));

                // Error keeps only log L3. Strategy S1 keeps L3 and L1, newest first; profile Sim
                // then drops the Demo log, and symbol NQ drops L1, the only one left.
                w.Pick(page, "CategoryFltr", "Error");
                Assert.Equal(new[] { "error" }, texts());
                w.Pick(page, "CategoryFltr", "All");
                w.Pick(page, "StrategyFilter", "S1");
                Assert.Equal(new[] { "error", "info" }, texts());
                w.Pick(page, "ProfileFilter", "Sim");
                Assert.Equal(new[] { "info" }, texts());
                w.Pick(page, "SymbolFilter", "NQ");
                Assert.Empty(texts());
            }
        }

        [Fact]
        public void Suspended_filter_changes_apply_once_and_an_unchanged_value_applies_nothing()
        {
            using (var tm = Data.Manager())
            {
                var orders = tm.TradingData.Orders;
                // Drains the events raised while the manager starts, so the reload counter sees
                // only this test's changes.
                tm.ProcessEvents();
                int reloads = 0;
                orders.ReloadStarted += (s, e) => ++reloads;

                orders.SuspendFilterApply();
                orders.SymbolFltr.CurrentValue = "ES";
                orders.AccountFltr.CurrentValue = "A-acc";
                // Two changes made while suspended cause no reload, even after events are
                // processed. Resuming gives one reload covering both, which keeps orders 1 and 2
                // (A-acc, ES, today).
                tm.ProcessEvents();
                Assert.Equal(0, reloads);
                orders.ResumeFilterApply();
                tm.ProcessEvents();
                Assert.Equal(1, reloads);
                Assert.Equal(new[] { "1", "2" }, orders.Items.Select(o => o.ID).OrderBy(id => id));

                // ES is already the current value, so setting it again starts no reload.
                orders.SymbolFltr.CurrentValue = "ES";
                tm.ProcessEvents();
                Assert.Equal(1, reloads);
            }
        }

        [Fact]
        public void A_workspace_keeps_the_filters_and_the_active_tab()
        {
            string workspace;
            int changes = 0;
            using (var w = new Window())
            {
                w.Control.WSPContentChanged += (s, e) => ++changes;
                w.Pick(w.Page<PositionPage>(), "ProfileFilter", "Sim");
                Assert.True(changes > 0);
                w.Pick(w.Page<OrdersPage>(), "State", "Pending");
                w.Tabs.SelectedIndex = 2;
                workspace = w.Control.WspPersistData;
            }

            changes = 0;
            // The callback runs before the window is shown, so the workspace loads first. Loading
            // must not raise WSPContentChanged, and it must restore the tab, the Sim profile and
            // the Pending state.
            using (var w = new Window(c => { c.WSPContentChanged += (s, e) => ++changes; c.WspPersistData = workspace; }))
            {
                Assert.Equal(0, changes);
                Assert.Equal(2, w.Tabs.SelectedIndex);
                Assert.Equal("Sim", w.Find<ComboBox>(w.Page<PositionPage>(), "ProfileFilter").SelectedItem);
                Assert.Equal(new[] { "S1", "S2" }, w.Grid<PositionPage>().Rows<Position>().Select(p => p.ID));
                Assert.Equal(new[] { "3", "2" }, w.Grid<OrdersPage>().Rows<Order>().Select(o => o.ID));
            }
        }

        [Fact]
        public void A_workspace_with_fewer_pages_or_filters_loads_its_part()
        {
            string workspace;
            using (var w = new Window())
            {
                var saved = (TradeManagerControl.PersistDataStg)SerializeUtils.Load(w.Control.WspPersistData);
                // m_pages holds one serialized string per page. Entry 1 is replaced by a
                // serialized array holding "Demo", and entries 2 and 3 are removed.
                var pages = (List<string>)typeof(TradeManagerControl.PersistDataStg).GetField("m_pages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(saved);
                pages[1] = SerializeUtils.Save(new[] { "Demo" });
                pages.RemoveRange(2, 2);
                workspace = SerializeUtils.Save(saved);
            }

            using (var w = new Window(c => c.WspPersistData = workspace))
            {
                // The positions page must read "Demo" from entry 1 and show only S3. The orders
                // page, whose entry was removed, keeps its defaults and shows today's four orders.
                Assert.Equal(new[] { "S3" }, w.Grid<PositionPage>().Rows<Position>().Select(p => p.ID));
                Assert.Equal(4, w.Grid<OrdersPage>().Rows.Count);
            }
        }

        [Fact]
        public void The_state_and_category_combos_map_to_their_filters_both_ways()
        {
            using (var w = new Window())
            {
                var data = w.Manager.TradingData;
                var state = w.Find<ComboBox>(w.Page<OrdersPage>(), "State");
                var category = w.Find<ComboBox>(w.Page<LogsPage>(), "CategoryFltr");

                // Picking a combo text sets the matching enum value on the filter, and setting the
                // enum value selects the matching text.
                w.Pick(w.Page<OrdersPage>(), "State", "Pending & Filled");
                w.Pick(w.Page<LogsPage>(), "CategoryFltr", "Warning");
                Assert.Equal(ETM_FilterOrdersStates.ETM_FOS_PendingAndFilled, data.Orders.StatesFilter.CurrentValue);
                Assert.Equal(ETM_MessageCategory.MSG_WARNING, data.Logs.CategoryFltr.CurrentValue);

                data.Orders.StatesFilter.CurrentValue = ETM_FilterOrdersStates.ETM_FOS_Filled;
                data.Logs.CategoryFltr.CurrentValue = ETM_MessageCategory.MSG_ERROR;
                Assert.Equal(new object[] { "Filled", "Error" }, new[] { state.SelectedItem, category.SelectedItem });
            }
        }

        private sealed class Applier : IFilterApplier
        {
            /// <summary>
            /// Records the sync flag of each Apply call, in order.
            /// </summary>
            public readonly List<bool> Applied = new List<bool>();
            public void Apply(bool sync) { Applied.Add(sync); }
        }

        private sealed class Filter : IBaseFilterNotify
        {
            public event EventHandler CurrentChanged;
            public void Change() { if (CurrentChanged != null) CurrentChanged(this, EventArgs.Empty); }
        }

        [Fact]
        public void The_filters_manager_applies_at_once_or_once_at_the_outermost_resume()
        {
            var applier = new Applier();
            var filter = new Filter();
            var manager = new FiltersManager(applier);
            manager.Add(filter);

            // Outside loading, a change applies at once with sync false. Between
            // StartLoadFilterValues and FinishLoadFilterValues, changes wait, and the finish
            // applies once with sync true.
            filter.Change();
            manager.StartLoadFilterValues();
            filter.Change();
            manager.FinishLoadFilterValues();
            Assert.Equal(new[] { false, true }, applier.Applied);

            // Suspensions nest: after two suspends and two changes, the first resume applies
            // nothing and the second applies once.
            manager.SuspendApplyFilter();
            manager.SuspendApplyFilter();
            filter.Change();
            filter.Change();
            manager.ResumeApplyFilter();
            Assert.Equal(2, applier.Applied.Count);
            manager.ResumeApplyFilter();
            Assert.Equal(3, applier.Applied.Count);

            // After Dispose the manager no longer reacts, so later changes apply nothing.
            manager.Dispose();
            filter.Change();
            Assert.Equal(3, applier.Applied.Count);
        }

        [Fact]
        public void A_list_filter_follows_the_platform_values_and_sets_its_current_one()
        {
            var platform = new FakeSource();
            var filter = new ListFilterATCPWrapString(platform);
            int changes = 0;
            filter.CurrentChanged += (s, e) => ++changes;

            // Values stay sorted after "All": appending b, c, a and then deleting c leaves a, b,
            // and the change to b adds no duplicate.
            platform.Send(ETM_ChangeTypeOfEvent.trmDataAppended, "b", "c", "a");
            platform.Send(ETM_ChangeTypeOfEvent.trmDataDeleted, "c");
            platform.Send(ETM_ChangeTypeOfEvent.trmDataChanged, "b");
            Assert.Equal(new[] { "All", "a", "b" }, filter.Values);

            // Setting the same value twice raises CurrentChanged once and writes "b" to the
            // platform's Current.
            filter.CurrentValue = "b";
            filter.CurrentValue = "b";
            Assert.Equal(new object[] { "b", 1, false }, new object[] { platform.Current, changes, filter.CurrentIsAll });
            // "All" and then null each raise a change, bringing the count from 1 to 3. Both leave
            // the platform at its default (null), and the filter reads back "All".
            filter.CurrentValue = "All";
            filter.CurrentValue = null;
            Assert.Equal(new object[] { null, 3, true, "All" }, new object[] { platform.Current, changes, filter.CurrentIsAll, filter.CurrentValue });

            // The before-clear notification empties the values, "All" included.
            platform.Send(ETM_ChangeTypeOfEvent.trmDataBeforeClear);
            Assert.Empty(filter.Values);
        }

        [Fact]
        public void Each_reload_notification_reaches_its_own_handlers()
        {
            var platform = new FakeSource();
            var filter = new ListFilterATCPWrapString(platform);
            var seen = new List<string>();
            filter.ReloadStarted += (s, e) => seen.Add("started");
            filter.ReloadFinished += (s, e) => seen.Add("finished");

            // trmReloadStarted and trmReloadFinished each reach only their own event.
            platform.Send(ETM_ChangeTypeOfEvent.trmReloadStarted);
            Assert.Equal(new[] { "started" }, seen);
            platform.Send(ETM_ChangeTypeOfEvent.trmReloadFinished);
            Assert.Equal(new[] { "started", "finished" }, seen);
        }

        [Fact]
        public void A_date_filter_keeps_whole_days_and_set_raises_once()
        {
            var platform = new FakeSource();
            var filter = new DateTimeFilterATCPWrap(platform);
            int changes = 0;
            filter.CurrentChanged += (s, e) => ++changes;

            // From drops the time of day, so a second time on the same day is no change and raises
            // nothing.
            filter.From = new DateTime(2026, 3, 4, 10, 30, 0);
            filter.From = new DateTime(2026, 3, 4, 23, 0, 0);
            Assert.Equal(new object[] { new DateTime(2026, 3, 4), 1 }, new object[] { filter.From, changes });

            // Set with both bounds raises one change, and repeating it with the same days at
            // midnight raises none. The platform's to field receives the To day as a truncated OLE
            // Automation date.
            filter.Set(new DateTime(2026, 3, 1, 9, 0, 0), new DateTime(2026, 3, 9, 18, 0, 0));
            filter.Set(new DateTime(2026, 3, 1), new DateTime(2026, 3, 9));
            Assert.Equal(new object[] { 2, (int)new DateTime(2026, 3, 9).ToOADate(), new DateTime(2026, 3, 1) }, new object[] { changes, platform.to, filter.From });
        }
    }
}
