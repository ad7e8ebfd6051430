/*
 * Keeps an in-memory map of entities that mirrors a change-notification source, keyed by whatever
 * get_id returns. Each notification goes through _source_OnItemChanged, which wraps the work
 * between StartChanging and FinishChanging and picks a path by change kind: clear, add-or-change,
 * remove, or filtering start and finish. Raw items become T through the IEntityConvertor. Load
 * sends the converter's full list down the same add path, so items already held are reported as
 * changed rather than added.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    internal partial class DataSource<T> : IDataSource<T> where T : IDentifiable
    {
        public event EventHandler   StartChanging;
        public event EventHandler   FinishChanging;
        public event EventHandler   ReloadStarted;
        public event EventHandler   ReloadFinished;
        public event EventHandler   DeletedAll;
        public event TItemsChanged<T>	Added;
        public event TItemsChanged<T>	Changed;
        public event TItemsChanged<T>	Deleted;

        /// <summary>
        /// Returns a new array on each read, so callers get a snapshot that later notifications do
        /// not alter.
        /// </summary>
        public T[] Items { get { return m_items.Values.ToArray(); } }

        /// <summary>
        /// Maps each get_id key to the last converted entity stored under it.
        /// </summary>
        readonly private Dictionary<string, T> m_items;
        readonly private ITC_ItemsChanged_Event m_source;
        readonly private IEntityConvertor<T> m_creator;

        protected volatile bool disposed;

        /// <summary>
        /// The finally makes FinishChanging fire even if a StartChanging handler throws. Exceptions
        /// raised while handling a change, including those from Added, Changed, Deleted or reload
        /// handlers, are traced and not rethrown. Change kinds not listed in the switch still
        /// produce the start and finish pair.
        /// </summary>
        private void _source_OnItemChanged(ETM_ChangeTypeOfEvent kind_of_changes, object[] _items )
        {
            try
            {
                _fire_start_change();

                try
                {
                    switch (kind_of_changes)
                    {
                    case ETM_ChangeTypeOfEvent.ctClear:
                        {
                            // The map is emptied before DeletedAll fires, so its handlers already
                            // see an empty Items.
                            m_items.Clear();

                            if (!ReferenceEquals(null, DeletedAll))
                                DeletedAll(this, EventArgs.Empty);
                        }
                        break;
                    // Both kinds share one upsert path, and whether an item counts as added or
                    // changed depends only on whether its key is already in the map.
                    case ETM_ChangeTypeOfEvent.ctCollection:
                    case ETM_ChangeTypeOfEvent.ctObjSets:
                        {
                            _add_change_impl(_items);
                        }
                        break;
                    case ETM_ChangeTypeOfEvent.ctDestroyObj:
                        _remove_impl(_items);
                        break;
                    case ETM_ChangeTypeOfEvent.ctFinishFiltering:
                        {
                            if (!ReferenceEquals(null, ReloadFinished))
                                ReloadFinished(this, EventArgs.Empty);
                        }
                        break;
                    case ETM_ChangeTypeOfEvent.ctStartFiltering:
                        {
                            if (!ReferenceEquals(null, ReloadStarted))
                                ReloadStarted(this, EventArgs.Empty);
                        }
                        break;
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.ToString());
                }
            }
            finally
            {
                _fire_finish_change();
            }
        }

        private void _fire_finish_change()
        {
            if (!ReferenceEquals(null, FinishChanging))
                FinishChanging(this, EventArgs.Empty);
        }

        private void _fire_start_change()
        {
            if (!ReferenceEquals(null, StartChanging))
                StartChanging(this, EventArgs.Empty);
        }

        /// <summary>
        /// A null handler means nobody is subscribed, so the event is skipped.
        /// </summary>
        private void _fire_event(TItemsChanged<T> _event, T[] _items)
        {
            if (!ReferenceEquals(null, _event))
                _event(_items);
        }

        /// <summary>
        /// Every raw item is converted first, so a failed conversion leaves the map as it was, and
        /// its key uses the same get_id as insertion. IDs that are not present are ignored, yet
        /// they are still reported in Deleted.
        /// </summary>
        private void _remove_impl(object[] _items)
        {
            var items = new T[_items.Length];

            for (int i = 0; i < _items.Length; i++)
                items[i] = _create_obj(_items[i]);
            foreach (T o in items)
                m_items.Remove(get_id(o));

            _fire_event(Deleted, items);
        }

        /// <summary>
        /// Subclasses override this to change how entities are keyed, and removal, upsert and
        /// CompareToByID all go through it.
        /// </summary>
        protected virtual string get_id(T _obj) { return _obj.ID; }

        /// <summary>
        /// Compares the get_id keys with invariant-culture rules, not ordinal ones, and returns a
        /// negative, zero or positive value.
        /// </summary>
        public int CompareToByID(T _left, T _right)
        {
            return string.Compare(get_id(_left), get_id(_right), StringComparison.InvariantCulture);
        }

        private void _add_change_impl(object[] _items)
        {
            var new_items = new List<T>(_items.Length);
            var changed_items = new List<T>(_items.Length);

            // All items are converted before the map changes. If one batch holds the same ID twice,
            // the later item wins in the map and both copies are reported. The second copy lands
            // in the changed list.
            foreach (var item in _items.Select(item => _create_obj(item)).ToArray())
            {
                // Example: if the map holds "A" and the batch is [A, B], then Changed gets [A],
                // Added gets [B], and both keys end up pointing at the new objects.
                if (m_items.ContainsKey(get_id(item)))
                    changed_items.Add(item);
                else
                    new_items.Add(item);

                m_items[get_id(item)] = item;
            }


            // Added fires before Changed, and neither fires when its list is empty.
            if (0 < new_items.Count)
                _fire_event(Added, new_items.ToArray());

            if (0 < changed_items.Count)
                _fire_event(Changed, changed_items.ToArray());
        }

        private T _create_obj(object _item) { return m_creator.ToEntity(_item); }


        /// <summary>
        /// Adds or refreshes every item the converter currently lists, without clearing anything
        /// first.
        /// </summary>
        public void Load()
        {
            _add_change_impl(m_creator.All);
        }
    }
}
