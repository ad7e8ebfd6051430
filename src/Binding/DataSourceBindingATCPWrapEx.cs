namespace ZendeDor.TradeManager.Binding
{
    using System;
    using System.Windows.Forms;

    using ATCenterProxy.interop;


    /// <summary>
    /// Враппер вокруг DataSourceBindingATCPWrap - он нужен для того, чтобы 
    /// блокировать события, готовить UI к перезагрузке и обновить биндинг после
    /// перезагрузки всего UI одним щелчком
    /// </summary>
    internal sealed class DataSourceBindingATCPWrapEx<T>
        : BindingSource
        , IDataSource
        where T : IDentifiable
    {
        private readonly DataSourceBindingATCPWrap<T> m_src;

        public DataSourceBindingATCPWrapEx(IDataSource<T> _source, Comparison<T> _sort_order)
        {
            m_src = new DataSourceBindingATCPWrap<T>(_source, _sort_order);
            // List-change events stay off from reload start to reload end, then one reset
            // refreshes bound controls.
            m_src.ReloadStart += _src_StartDataChanging;
            m_src.ReloadComplete += _src_FinishDataChanging;

            DataSource = m_src;

            // Loaded after DataSource is set, so the initial items reach the binding.
            m_src.Load();
        }

        void _src_FinishDataChanging(object sender, EventArgs e)
        {
            RaiseListChangedEvents = true;
            // A full reset is needed because the changes made during the reload were not
            // announced.
            ResetBindings(false);
        }

        void _src_StartDataChanging(object sender, EventArgs e)
        {
            RaiseListChangedEvents = false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Only explicit disposal unhooks the handlers.
            if (!disposing)
                return;

            m_src.ReloadComplete -= _src_FinishDataChanging;
            m_src.ReloadStart -= _src_StartDataChanging;
            
            m_src.Dispose();
        }



        #region IBaseDataSource Members

        /// <summary>
        /// Событие перезагрузки данных
        /// </summary>
        public event EventHandler ReloadStart
        {
            add { m_src.ReloadStart += value; }
            remove { m_src.ReloadStart -= value; }
        }
        /// <summary>
        /// Событие перезагрузки данных
        /// </summary>
        public event EventHandler ReloadComplete
        {
            add { m_src.ReloadComplete += value; }
            remove { m_src.ReloadComplete -= value; }
        }

        /// <summary>
        /// Потоко-безопасное событие началы обработки данных
        /// </summary>
        public event EventHandler StartDataChanging
        {
            add { m_src.StartDataChanging += value; }
            remove { m_src.StartDataChanging -= value; }
        }
        /// <summary>
        /// Потоко-безопасное событие завершения обработки данных
        /// </summary>
        public event EventHandler FinishDataChanging
        {
            add { m_src.FinishDataChanging += value; }
            remove { m_src.FinishDataChanging -= value; }
        }

        #endregion


        public object DataBindingObject { get { return this; } }
    }
}
