/*
 * Checks how DataSource<Item> turns FakeSource notifications into stored items and into its Added,
 * Changed, Deleted, DeletedAll and reload events. It also covers the sorted binding list, the
 * binary search helper and the orders grid. Each test sends strings such as "1=a" through
 * FakeSource.Send, and Convertor turns them into items. The event handlers append one readable
 * line per event to m_seen, so event order and batching are checked as a single list of strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ATCenterProxy.interop;
using Xunit;
using ZendeDor.TradeManager;
using ZendeDor.TradeManager.Binding;

namespace Tests
{
    /// <summary>
    /// How a data source turns the platform's notifications into its items and events.
    /// </summary>
    public class DataSourceTests
    {
        /// <summary>
        /// ToString gives "ID=Value", the same form the tests send, so stored items and event
        /// payloads compare as plain strings.
        /// </summary>
        private sealed class Item : IDentifiable
        {
            public string ID { get; set; }
            public string Value { get; set; }
            public override string ToString() { return ID + "=" + Value; }
        }

        /// <summary>
        /// The platform's item "id=value".
        /// </summary>
        private sealed class Convertor : IEntityConvertor<Item>
        {
            public Item ToEntity(object _item)
            {
                // Every item sent here holds an '='. A string without one makes parts[1] throw
                // IndexOutOfRangeException, and any text after a second '=' is dropped.
                var parts = ((string)_item).Split('=');
                return new Item { ID = parts[0], Value = parts[1] };
            }

            public object[] All { get { return new object[0]; } }
            public void Dispose() { }
        }

        private readonly FakeSource m_platform = new FakeSource();
        private readonly DataSource<Item> m_source;
        private readonly List<string> m_seen = new List<string>();

        public DataSourceTests()
        {
            m_source = new DataSource<Item>(m_platform, new Convertor());
            m_source.Added += items => m_seen.Add("added " + string.Join(" ", items.Select(i => i.ToString())));
            m_source.Changed += items => m_seen.Add("changed " + string.Join(" ", items.Select(i => i.ToString())));
            m_source.Deleted += items => m_seen.Add("deleted " + string.Join(" ", items.Select(i => i.ToString())));
            // Items.Length is read while DeletedAll is raised, so the expected "0 left" shows the
            // items are already gone by then.
            m_source.DeletedAll += (s, e) => m_seen.Add("deleted all, " + m_source.Items.Length + " left");
            m_source.ReloadStarted += (s, e) => m_seen.Add("reload started");
            m_source.ReloadFinished += (s, e) => m_seen.Add("reload finished");
        }

        /// <summary>
        /// Sorted by text, so the check does not depend on the order the data source keeps.
        /// </summary>
        private string[] Items { get { return m_source.Items.Select(i => i.ToString()).OrderBy(i => i).ToArray(); } }

        [Fact]
        public void An_upsert_is_added_or_changed_by_its_ID()
        {
            // Within one ctObjSets batch, new IDs are reported as Added before known ones as
            // Changed: "2=c", "3=d" gives "added 3=d" then "changed 2=c". Two entries for ID 4 in
            // one batch are taken in order, so "4=e" is added and then "4=f" changes it.
            m_platform.Send(ETM_ChangeTypeOfEvent.ctCollection, "1=a", "2=b");
            m_platform.Send(ETM_ChangeTypeOfEvent.ctObjSets, "2=c", "3=d");
            m_platform.Send(ETM_ChangeTypeOfEvent.ctObjSets, "4=e", "4=f");

            Assert.Equal(new[] { "added 1=a 2=b", "added 3=d", "changed 2=c", "added 4=e", "changed 4=f" }, m_seen);
            Assert.Equal(new[] { "1=a", "2=c", "3=d", "4=f" }, Items);
        }

        [Fact]
        public void Destroy_clear_and_reload_notifications()
        {
            m_platform.Send(ETM_ChangeTypeOfEvent.ctCollection, "1=a", "2=b");
            m_seen.Clear();

            // ID 9 was never held and ID 1 held "a", yet Deleted reports both entries as sent;
            // only 1 leaves Items. A ctClear inside the filtering pair gives reload started,
            // deleted all, then reload finished.
            m_platform.Send(ETM_ChangeTypeOfEvent.ctDestroyObj, "1=x", "9=y");
            Assert.Equal(new[] { "2=b" }, Items);
            m_platform.Send(ETM_ChangeTypeOfEvent.ctStartFiltering);
            m_platform.Send(ETM_ChangeTypeOfEvent.ctClear);
            m_platform.Send(ETM_ChangeTypeOfEvent.ctFinishFiltering);

            Assert.Equal(new[] { "deleted 1=x 9=y", "reload started", "deleted all, 0 left", "reload finished" }, m_seen);
        }

        [Fact]
        public void A_grid_list_takes_a_change_for_an_item_that_it_does_not_hold()
        {
            m_platform.Send(ETM_ChangeTypeOfEvent.ctCollection, "1=a");
            // The list is created after "1=a" is stored and orders by ordinal ID. After the batch
            // it must show 1 with its new value, followed by the new 2.
            using (var list = new DataSourceBindingATCPWrap<Item>(m_source, (x, y) => string.CompareOrdinal(x.ID, y.ID)))
            {
                m_platform.Send(ETM_ChangeTypeOfEvent.ctObjSets, "1=b", "2=c");
                Assert.Equal(new[] { "1=b", "2=c" }, list.Select(i => i.ToString()));
            }
        }

        [Fact]
        public void Start_and_finish_changing_stay_paired_when_a_listener_throws()
        {
            var brackets = new List<string>();
            m_source.StartChanging += (s, e) => brackets.Add("start");
            m_source.FinishChanging += (s, e) => brackets.Add("finish");
            // This handler is added after the bracket handlers. Send must swallow its throw and
            // still raise FinishChanging, so each batch yields one start/finish pair.
            m_source.Added += items => { throw new InvalidOperationException(); };

            Assert.Null(Record.Exception(() => m_platform.Send(ETM_ChangeTypeOfEvent.ctCollection, "1=a")));
            m_platform.Send(ETM_ChangeTypeOfEvent.ctDestroyObj, "1=a");

            Assert.Equal(new[] { "start", "finish", "start", "finish" }, brackets);
            Assert.Empty(Items);
        }

        [Fact]
        public void Binary_search_gives_the_insert_position_after_equal_values()
        {
            var list = new[] { 1, 3, 3, 5 };
            Comparison<int> order = (x, y) => x.CompareTo(y);

            // Gives the position after any equal values: 0→0, 2→1, 3→3 (past both 3s), 9→4 (the
            // list length), and 0 for an empty list.
            Assert.Equal(new[] { 0, 1, 3, 4, 0 }, new[]
            {
                Algorithms.BinarySearch(list, 0, order), Algorithms.BinarySearch(list, 2, order),
                Algorithms.BinarySearch(list, 3, order), Algorithms.BinarySearch(list, 9, order),
                Algorithms.BinarySearch(new int[0], 7, order)
            });
        }

        [Fact]
        public void An_order_that_becomes_dead_moves_behind_the_live_ones()
        {
            using (var w = new Window())
            {
                var grid = w.Grid<OrdersPage>();
                // Order 3 starts out pending. Once the first trading profile cancels it, the
                // remaining pending order 2 leads the grid and 3 sits among the dead orders, read
                // as "Cancelled".
                w.Manager.TradingProfiles[0].CancelOrder(3);

                Assert.Equal(new[] { "2", "4", "3", "1" }, grid.Rows<Order>().Select(o => o.ID));
                Assert.Equal("Cancelled", grid.Rows<Order>()[2].StateStr);
            }
        }
    }
}
