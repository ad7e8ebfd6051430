namespace ZendeDor.TradeManager
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    using ATCenterProxy.interop;

    /// <summary>
    /// Обертка над COM Поком логов трейдинг сервиса
    /// </summary>
    internal sealed class Logs
        : DataSource<Log>
        , ILogs
        , IFilterApplier
    {
        /// <summary>
        /// Converts log items and lists everything in the COM log list; it owns m_src and releases
        /// it once.
        /// </summary>
        private sealed class Convertor
            : IEntityConvertor<Log>
        {
            private readonly ITC_LogList m_src;

            public Convertor(ITC_LogList _src)
            {
                m_src = _src;
            }
            
            public Log ToEntity(object _item)
            {
                return new Log((ITC_LogItem)_item);
            }

            public object[] All
            {
                get
                {
                    var arr = new List<object>();

                    // Count is read once, so items added during the copy are not included.
                    for (int i = 0, count = m_src.Count; i < count; ++i)
                        arr.Add(m_src[i]);

                    return arr.ToArray();
                }
            }

            private volatile bool disposed;

            public void Dispose()
            {
                if (disposed)
                    return;

                disposed = true;
                if (Marshal.IsComObject(m_src)) Marshal.ReleaseComObject(m_src);
            }
        }

        /// <summary>
        /// Конструктор по умолчания
        /// </summary>
        /// <param name="_proxy">Прокси-обертка</param>
        public Logs(ITradingCenter _proxy)
            : base((ITC_ItemsChanged_Event)_proxy.TradeInfo.Log, new Convertor( _proxy.TradeInfo.Log))
        {
            // The same COM log object serves as the event source, the convertor's list and the
            // filter owner.
            m_logs_src = (CLogsCollClass)_proxy.TradeInfo.Log;
            m_filter_manager = new FiltersManager(this);
            m_date_time_fltr = new DateTimeFilterATCPWrap(m_logs_src.TimeFilter);
            m_symbols_filter = new ListFilterATCPWrapString(m_logs_src.SymbolFilter);
            m_source_filter = new ListFilterATCPWrapString(m_logs_src.SourceFilter);
            m_profile_filter = new ListFilterATCPWrapString(m_logs_src.BrokerFilter);
            m_category_filter = new ListFilterATCPWrapMessageCat(m_logs_src.CategoryFilter);

            // Every filter is registered with the manager, which is given this object for
            // applying.
            m_filter_manager.Add(m_symbols_filter);
            m_filter_manager.Add(m_source_filter);
            m_filter_manager.Add(m_date_time_fltr);
            m_filter_manager.Add(m_profile_filter);
            m_filter_manager.Add(m_category_filter);
        }

        /// <summary>
        /// Деинициализация объекта
        /// </summary>
        public override void Dispose()
        {
            // base.Dispose sets the disposed flag, so a repeated call returns here.
            if (disposed)
                return;

            // Filters are disposed first, then the manager, then the base; the COM log is released
            // last.
            m_symbols_filter.Dispose();
            m_source_filter.Dispose();
            m_date_time_fltr.Dispose();
            m_profile_filter.Dispose();
            m_category_filter.Dispose();

            m_filter_manager.Dispose();

            base.Dispose();

            if (Marshal.IsComObject(m_logs_src)) Marshal.ReleaseComObject(m_logs_src);
        }



        /// <summary>
        /// Интерфейс для доступа к фильтру предопределенных значений моментов времени
        /// </summary>
        public IDateTimeFilter IntervalFltr { get { return m_date_time_fltr; } }


        /// <summary>
        /// Выбор аккаунта для которого установлены фильтры
        /// </summary>
        public IListFilter<string> ProfileFltr { get { return m_profile_filter; } }
        /// <summary>
        /// Выбор символов для которых установлены фильтры
        /// </summary>
        public IListFilter<string> SymbolFltr { get { return m_symbols_filter; } }
        /// <summary>
        /// Выбор источника информации для которого установлены фильтры
        /// </summary>
        public IListFilter<string> SourceFltr { get { return m_source_filter; } }
        /// <summary>
        /// Выбор категории информации
        /// </summary>
        public IListFilter<ATCenterProxy.interop.ETM_MessageCategory> CategoryFltr { get { return m_category_filter; } }


        /// <summary>
        /// Вернуть объект, в котором сосредоточены все фильтры
        /// </summary>
        public FiltersManager FiltersManager { get { return m_filter_manager; } }

        /// <summary>
        /// Интерфейс доступа к данным лог файла
        /// </summary>
        private readonly CLogsCollClass m_logs_src;
        /// <summary>
        /// Фильтра момента времени сообщения
        /// </summary>
        private readonly DateTimeFilterATCPWrap m_date_time_fltr;
        /// <summary>
        /// Фильтр символов
        /// </summary>
        private readonly ListFilterATCPWrapString m_symbols_filter;
        /// <summary>
        /// Фильтр источников информации
        /// </summary>
        private readonly ListFilterATCPWrapString m_source_filter;
        /// <summary>
        /// Фильтр аккаунтов (брокеров)
        /// </summary>
        private readonly ListFilterATCPWrapString m_profile_filter;
        /// <summary>
        /// Фильтр категорий
        /// </summary>
        private readonly ListFilterATCPWrapMessageCat m_category_filter;
        /// <summary>
        /// Общий менеджер фильтров
        /// </summary>
        private readonly FiltersManager m_filter_manager;

        void IFilterApplier.Apply(bool sync)
        {
            // True applies the filters synchronously through ApplySync; false uses the
            // asynchronous Apply.
            if (sync)
                m_logs_src.ApplySync();
            else
                m_logs_src.Apply();
        }
    }
}
