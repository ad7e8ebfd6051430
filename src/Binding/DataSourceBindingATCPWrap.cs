namespace ZendeDor.TradeManager.Binding
{
    using ATCenterProxy.interop;

    using System;
    using System.ComponentModel;

    /// <summary>
    /// Коллекция сущностей, поступающих из "Хранилища данных" трейдинг коннектора.
    /// </summary>
    /// <typeparam name="T">Тип сущностей, содержащихся в коллекции</typeparam>
    internal sealed class DataSourceBindingATCPWrap<T> 
        : BindingList<T>
        , IDisposable
        where T : IDentifiable
    {
        /// <summary>
        /// Источник данных
        /// </summary>
        private readonly IDataSource<T> m_source;
        /// <summary>
        /// Сравнение для упорядочивания
        /// </summary>
        private readonly Comparison<T> m_sort_order;
        /// <summary>
        /// Признак, опеределяющий, что объект разрушен.
        /// </summary>
        private volatile bool disposed = false;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        /// <param name="_source">COM обертка над разными типами "Хранилищ данных"</param>
        /// <param name="_sort_order">Упорядочивание списка</param>
        public DataSourceBindingATCPWrap(IDataSource<T> _source, Comparison<T> _sort_order)
        {
            m_source = _source;
            m_sort_order = _sort_order;

            // Subscribes right away; Dispose is needed to unsubscribe and let the source release
            // this list.
            m_source.Added += _add_impl;
            m_source.Changed += _change_impl;
            m_source.Deleted += _remove_impl;
            m_source.DeletedAll += _deleted_all;
        }

        /// <summary>
        /// Загрузить данные
        /// </summary>
        public void Load()
        {
            // Adds every current item in sorted order without clearing first, so calling it twice
            // duplicates them.
            _add_impl(m_source.Items);
        }

        /// <summary>
        /// Реакция на событие очистки данных
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры изменений. Нет</param>
        private void _deleted_all(object sender, EventArgs e)
        {
            // Clears on the DeletedAll notice; reload events are not handled in this class.
            ClearItems();
        }

        /// <summary>
        /// Уничтоить объект
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            m_source.Added -= _add_impl;
            m_source.Changed -= _change_impl;
            m_source.Deleted -= _remove_impl;
            m_source.DeletedAll -= _deleted_all;
        }

        /// <summary>
        /// Получить позицию для вставки объекта в список.
        /// Функция уже учитывает упорядочивающий делегат.
        /// </summary>
        /// <param name="_entity">Объект вставляемый в список</param>
        /// <returns>Индекс позиции</returns>
        private int place_for_insert(T _entity)
        {
            if (null == m_sort_order)
                return Count;

            return Algorithms.BinarySearch(Items, _entity, m_sort_order);
        }
        /// <summary>
        /// Получить индекс позиции обеъкта
        /// </summary>
        /// <param name="_entity">Объект индекс которого ищется</param>
        /// <returns>Позиция объекта в списке или -1 позиция не известна</returns>
        private int index_of_entity(T _entity)
        {
            // Matches by ID through the source, not by equality, so a new version finds its old
            // entry; the search is linear.
            for (int i = 0; i < Items.Count; ++i)
                if (m_source.CompareToByID(Items[i], _entity) == 0)
                    return i;

            return -1;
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
            if (null == m_sort_order)
                return false;

            return 0 != m_sort_order(_old, _new);
        }
        
        /// <summary>
        /// Удалить данные сущности без оповещения о изменении
        /// </summary>
        /// <param name="entities">Удаляемые объекты</param>
        private void _remove_impl(params T[] entities)
        {
            int idx;
            
            foreach (var entt in entities)
            {
                // IDs that are not found are skipped without error.
                if ((idx = index_of_entity(entt)) >= 0)
                    RemoveItem(idx);
            }
        }
        /// <summary>
        /// Модифицировать состояние объекта
        /// </summary>
        /// <param name="entities">Новые версии объектов</param>
        private void _change_impl(params T[] entities)
        {
            int idx;

            foreach (var entt in entities)
            {
                // An ID that is not found gives -1: the item is added in its place.
                idx = index_of_entity(entt);
                if (idx < 0)
                    InsertItem(place_for_insert(entt), entt);
                else if (need_change_position(Items[idx], entt))
                {
                    RemoveItem(idx);
                    InsertItem(place_for_insert(entt), entt);
                }
                else
                    SetItem(idx, entt);
            }
        }
        /// <summary>
        /// Добавить объект без уведомления о началах событиях
        /// </summary>
        /// <param name="entities">Добавляемые объекты</param>
        private void _add_impl(params T[] entities)
        {
            // Each item is placed by binary search, so a batch stays ordered item by item.
            foreach (var entt in entities)
                InsertItem(place_for_insert(entt), entt);
        }

#region IBaseDataSource Members

        /// <summary>
        /// Событие перезагрузки данных
        /// </summary>
        public event EventHandler ReloadStart
        {
            // Forwarded straight to the source; subscribers stay attached to it.
            add { m_source.ReloadStarted += value; }
            remove { m_source.ReloadStarted -= value; }
        }
        /// <summary>
        /// Событие перезагрузки данных
        /// </summary>
        public event EventHandler ReloadComplete
        {
            add { m_source.ReloadFinished += value; }
            remove { m_source.ReloadFinished -= value; }
        }

        /// <summary>
        /// Потоко-безопасное событие началы обработки данных
        /// </summary>
        public event EventHandler StartDataChanging
        {
            add { m_source.StartChanging += value; }
            remove { m_source.StartChanging -= value; }
        }
        /// <summary>
        /// Потоко-безопасное событие завершения обработки данных
        /// </summary>
        public event EventHandler FinishDataChanging
        {
            add { m_source.FinishChanging += value; }
            remove { m_source.FinishChanging -= value; }
        }

#endregion
    }
}
