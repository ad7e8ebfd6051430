namespace ZendeDor.TradeManager
{
    using ATCenterProxy.interop;

    using System;

    using ZendeDor.TradeManager.Binding;
    using System.Diagnostics;

    /// <summary>
    /// Обертка над COM интерфейсом "Фильтра списков" трейдинг коннектора. Обеспечивает 
    /// выбор одного из значений из предложенных вариантов.
    /// </summary>
    /// <typeparam name="T">Тип объекта выбора</typeparam>
    internal partial class ListFilterATCPWrap<T>
    {
        /// <summary>
        /// Событие изменения текущего фильтра
        /// </summary>
        public event EventHandler CurrentChanged
        {
            // Lock-free subscribe: retries until no other thread swapped the handler list between
            // the read and the exchange.
            add
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_current_changed;
                    handler = snap + value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_current_changed, handler, snap));
            }

            // Lock-free unsubscribe, using the same retry loop as add.
            remove
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_current_changed;
                    handler = snap - value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_current_changed, handler, snap));
            }
        }
        /// <summary>
        /// Обработчики события изменения текущего значения
        /// </summary>
        private EventHandler m_current_changed;
        /// <summary>
        /// Признак, указывающий, что состояние объекта разрушено
        /// </summary>
        private volatile bool disposed = false;

        /// <summary>
        /// Получить индекс значения
        /// </summary>
        /// <param name="_entity">Значение, индекс которого заранее неизвестен</param>
        /// <returns>Индекс значения</returns>
        private int index_of_entity(T _entity)
        {
            // Uses the item type's own equality, so a converted value must compare equal to the
            // stored one; -1 when it is not found.
            return Items.IndexOf(_entity);
        }
        /// <summary>
        /// Удалить данные сущности без оповещения о изменении
        /// </summary>
        /// <param name="_obj">Удаляемый объект</param>
        private void _remove_impl(T _obj)
        {
            // RemoveItem is given the index as found, with no check for -1 when the value is
            // absent.
            RemoveItem(index_of_entity(_obj));
        }
        /// <summary>
        /// Потребность в изменении позиции значения
        /// </summary>
        /// <param name="_old">Старая версия объекта</param>
        /// <param name="_new">Новая версия объекта</param>
        /// <returns>True - необходимо изменить позицию объекта,
        /// false - достаточно заменить значение объекта от новой версии</returns>
        private bool need_change_position(T _old, T _new)
        {
            // Without an ordering the position never changes, so an update is always replaced in
            // place.
            if (null == m_sort_order)
                return false;

            // Any difference under the ordering counts as a move, even one that would leave the
            // item where it is.
            return 0 != m_sort_order(_old, _new);
        }
        /// <summary>
        /// Получить позицию для вставки объекта в список.
        /// Функция уже учитывает упорядочивающий делегат.
        /// </summary>
        /// <param name="_entity">Объект вставляемый в список</param>
        /// <returns>Индекс позиции</returns>
        private int place_for_insert(T _entity)
        {
            // Without an ordering new items go to the end.
            if (null == m_sort_order)
                return Count;

            // The binary search uses the same comparison as need_change_position, so the list
            // stays sorted only while every insert goes through here.
            return Algorithms.BinarySearch(Items, _entity, m_sort_order);
        }
        /// <summary>
        /// Модифицировать состояние объекта
        /// </summary>
        /// <param name="_obj">Новая версия объекта</param>
        private void _change_impl(T _obj)
        {
            // The new version is looked up by equality, so it has to be found as equal to the old
            // one.
            int idx = index_of_entity(_obj);
            // If the sort key changed, remove and reinsert so the list stays ordered; otherwise
            // replace in place.
            if (need_change_position(Items[idx], _obj))
            {
                RemoveItem(idx);
                InsertItem(place_for_insert(_obj), _obj);
            }
            else
                SetItem(idx, _obj);
        }
        /// <summary>
        /// Добавить объект без уведомления о началах событиях
        /// </summary>
        /// <param name="_obj">Добавляемый объект</param>
        private void _add_impl(T _obj)
        {
            InsertItem(place_for_insert(_obj), _obj);
        }
        /// <summary>
        /// Конвертер COM объекта в объект выбора
        /// </summary>
        /// <param name="_item">Объект, подлежащий конвертации</param>
        /// <returns></returns>
        private T _create_obj(object _item)
        {
            return m_converter.ToEntity(_item);
        }
        /// <summary>
        /// Загрузить данные
        /// </summary>
        public void Load()
        {
            // Iterates the Values snapshot of this same list and inserts each item again.
            foreach (var v in Values)
                _add_impl(v);
        }

        /// <summary>
        /// Событие началы обработки данных без промежуточных уведомлений
        /// </summary>
        public event EventHandler StartChanging
        {
            add
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_start_changing;
                    handler = snap + value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_start_changing, handler, snap));
            }

            remove
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_start_changing;
                    handler = snap - value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_start_changing, handler, snap));
            }
        }
        /// <summary>
        /// Обработчики события началы обработки данных
        /// </summary>
        private EventHandler m_start_changing;
        /// <summary>
        /// Событие завершения обработки данных без пром. уведомлений
        /// </summary>
        public event EventHandler FinishChanging
        {
            add
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_finish_changing;
                    handler = snap + value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_finish_changing, handler, snap));
            }

            remove
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_finish_changing;
                    handler = snap - value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_finish_changing, handler, snap));
            }
        }
        /// <summary>
        /// Обработчики завершения обработки данных
        /// </summary>
        private EventHandler m_finish_changing;

        /// <summary>
        /// Событие начала перезагрузки данных
        /// </summary>
        public event EventHandler ReloadStarted
        {
            add
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_reload_started;
                    handler = snap + value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_reload_started, handler, snap));
            }

            remove
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_reload_started;
                    handler = snap - value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_reload_started, handler, snap));
            }
        }
        /// <summary>
        /// обработчики начала перезагрузки данных
        /// </summary>
        private EventHandler m_reload_started;
        /// <summary>
        /// Событие завершения перезагрузки данных
        /// </summary>
        public event EventHandler ReloadFinished
        {
            add
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_reload_finished;
                    handler = snap + value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_reload_finished, handler, snap));
            }

            remove
            {
                EventHandler handler;
                EventHandler snap;
                do
                {
                    snap = m_reload_finished;
                    handler = snap - value;
                }
                while (snap != System.Threading.Interlocked.CompareExchange(ref m_reload_finished, handler, snap));
            }
        }
        /// <summary>
        /// обработчики завершения перезагрузки данных
        /// </summary>
        private EventHandler m_reload_finished;

        /// <summary>
        /// Обработчик реакции на события хранилища данных
        /// </summary>
        /// <param name="kind_of_changes">Характер изменений,</param>
        /// <param name="_items">Претерпевшие изменения данные</param>
        private void _source_OnItemChanged(
            ETM_ChangeTypeOfEvent kind_of_changes, object[] _items
        )
        {
            // StartChanging always fires before the change, and the finally block always raises
            // FinishChanging, even if processing fails.
            try
            {
                EventHandler start_changing = m_start_changing;
                if (!object.ReferenceEquals(null, start_changing))
                    start_changing(this, EventArgs.Empty);

                // Errors from a single notice are traced and not rethrown, so the COM source does
                // not see them.
                try
                {
                    switch (kind_of_changes)
                    {
                        // просьба об очистке данных
                        case ETM_ChangeTypeOfEvent.trmDataBeforeClear:
                            // On the clear notice the list is emptied before the source clears.
                            ClearItems();
                            break;
                        // сообщение о добавленных данных
                        case ETM_ChangeTypeOfEvent.trmDataAppended:
                            foreach (object val in _items)
                                _add_impl(_create_obj(val));
                            break;
                        // сообщение об изменении состояния данных
                        case ETM_ChangeTypeOfEvent.trmDataChanged:
                            foreach (object val in _items)
                                _change_impl(_create_obj(val));
                            break;
                        // сообщение об ударенных данных
                        case ETM_ChangeTypeOfEvent.trmDataDeleted:
                            foreach (object val in _items)
                                _remove_impl(_create_obj(val));
                            break;
                        // сообщения о событиях
                        case ETM_ChangeTypeOfEvent.trmReloadStarted:
                            // The reload-start notice raises the ReloadStarted subscribers.
                            EventHandler reload_started = m_reload_started;
                            if (!object.ReferenceEquals(null, reload_started))
                                reload_started(this, EventArgs.Empty);
                            break;
                        case ETM_ChangeTypeOfEvent.trmReloadFinished:
                            // The reload-finish notice raises the ReloadFinished subscribers.
                            EventHandler reload_finished = m_reload_finished;
                            if (!object.ReferenceEquals(null, reload_finished))
                                reload_finished(this, EventArgs.Empty);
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
                EventHandler finish_changing = m_finish_changing;
                if (!object.ReferenceEquals(null, finish_changing))
                    finish_changing(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Установить режим сбрасывать фильтр для пустых значений на значения по умолчанию
        /// </summary>
        public bool ResetEmptyFilter2Default
        {
            set
            {
                // Without a source the setting is ignored.
                if (!object.ReferenceEquals(m_cur_src, null))
                    m_cur_src.ResetEmptyFilter2Default(value);
            }
        }
    }
}
