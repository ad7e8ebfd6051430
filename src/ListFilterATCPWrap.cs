namespace ZendeDor.TradeManager
{
    using ATCenterProxy.interop;

    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Обертка над COM интерфейсом "Фильтра списков" трейдинг коннектора. Обеспечивает 
    /// выбор одного из значений из предложенных вариантов.
    /// </summary>
    /// <typeparam name="T">Тип объекта выбора</typeparam>
    internal partial class ListFilterATCPWrap<T> : BindingList<T>, IListFilter<T>
    {
        /// <summary>
        /// Источник данных, для которого настроен фильтр
        /// </summary>
        private ITC_ListLikeFilter m_cur_src = null;
        /// <summary>
        /// Вернуть текущее значение аргумента выбора
        /// </summary>
        public virtual T CurrentValue
        {
            // Reads through CurrentValueInner, so with no source or a default selection the getter
            // returns the default value.
            get { return CurrentValueInner; }
            set
            {
                // With no source there is nothing to change and no CurrentChanged notice is
                // raised.
                if (object.ReferenceEquals(m_cur_src, null))
                    return;

                T val = value;
                T cur = CurrentValueInner;

                // Null and the default value both reset the source to its default; the notice
                // fires even if it was already at default.
                if (object.ReferenceEquals(val, null) || val.Equals(m_default_val))
                {
                    m_cur_src.SetCurrentAsDefault();
                    fire_change();
                    return;
                }

                // Setting the same value again raises no notice.
                if (val.Equals(cur))
                    return;

                m_cur_src.Current = val;
                fire_change();
            }
        }
        /// <summary>
        /// Конвертор атрибутов
        /// </summary>
        private readonly IEntityConvertor<T> m_converter;
        /// <summary>
        /// Сравнение для упорядочивания
        /// </summary>
        private readonly Comparison<T> m_sort_order;
        /// <summary>
        /// Дефолтное значение
        /// </summary>
        private readonly T m_default_val;
        
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        /// <param name="_cur_src">Источник данных, для которого настроен фильтр</param>
        /// <param name="_converter">Конвертор атрибута</param>
        /// <param name="_default_val">Дефолтное значение фильтра</param>
        public ListFilterATCPWrap(
            ITC_ListLikeFilter _cur_src, IEntityConvertor<T> _converter, T _default_val
        )
            : this(_cur_src, _converter, null, _default_val)
        {
        }

        /// <summary>
        /// Признак, указывающий, что текущее значение отвечает значению "взять все значения"
        /// Выставить данную опцию в true для строковых значения означает результат выборки для
        /// всех символом, ботов и т.д.
        /// </summary>
        public bool CurrentIsAll
        {
            // same as CurrentIsDefault
            get { return object.ReferenceEquals(m_cur_src, null) || m_cur_src.CurrentIsDefault; }
        }

        /// <summary>
        /// Вернуть возможные значения аргумента выбора.
        /// </summary>
        public T[] Values
        {
            // Returns a snapshot copy, so callers can iterate it while the list changes.
            get
            {
                return Items.ToArray();
            }
        }
    }
}
