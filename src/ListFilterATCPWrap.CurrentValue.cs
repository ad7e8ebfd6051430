namespace ZendeDor.TradeManager
{
    using ATCenterProxy.interop;

    using System;
    using System.ComponentModel;

    /// <summary>
    /// Обертка над COM интерфейсом "Фильтра списков" трейдинг коннектора. Обеспечивает 
    /// выбор одного из значений из предложенных вариантов.
    /// </summary>
    /// <typeparam name="T">Тип объекта выбора</typeparam>
    internal partial class ListFilterATCPWrap<T> : BindingList<T>, IListFilter<T>
    {
        /// <summary>
        /// Вернуть значение фильтра
        /// </summary>
        private T CurrentValueInner
        {
            get
            {
                try
                {
                    // A default selection is reported as m_default_val and is not converted from
                    // the source.
                    if (object.ReferenceEquals(m_cur_src, null) || m_cur_src.CurrentIsDefault)
                        return m_default_val;

                    return _create_obj(m_cur_src.Current);
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException e)
                {
                    // If the COM object has already been released, the getter reports a failure
                    // and falls back to the default value.
                    System.Diagnostics.Trace.Fail(e.Message, e.StackTrace);

                    return m_default_val;
                }
            }
        }

        /// <summary>
        /// Оповестить об изменении текущего значения
        /// </summary>
        private void fire_change()
        {
            // Raises on the caller's thread, from one copy of the handler list.
            EventHandler current_changed = m_current_changed;
            if (!object.ReferenceEquals(current_changed, null))
                current_changed(this, EventArgs.Empty);
        }
    }
}
