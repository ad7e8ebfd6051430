/*
 * Connects page filter objects to WinForms input controls in both directions and lets each
 * connection save and restore its filter as one string. Each binder subscribes to control and
 * filter events in its constructor and detaches them in Dispose. Control edits are written into
 * the filter, while filter changes are pushed back into the controls and reported to the owning
 * page through FilterValueChanged. The date binder also runs a timer that moves an open-ended
 * range forward once the day changes.
 */
namespace ZendeDor.TradeManager.Binding
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    public abstract partial class BasePage
    {
        #region Binding implementation

        /// <summary>
        /// Shape every binder held by the page shares: CurrentValue gives the filter state as a
        /// string for persistence and takes it back, and Dispose detaches the binder's handlers.
        /// </summary>
        private interface IBindedFilterPersist : IDisposable
        {
            string CurrentValue { get; set; }
        }

        /// <summary>
        /// Keeps a ComboBox and a list filter in step: the filter is the combo's data source, the
        /// selection is written into the filter, and a change of the filter's value reselects the
        /// matching item.
        /// </summary>
        private sealed class ListFilter2ComboBoxBinder : IBindedFilterPersist
        {
            private readonly ComboBox     m_cb;
            private readonly IListFilter<string> m_filter;
            private readonly BasePage m_parent;
            public ListFilter2ComboBoxBinder(ComboBox _cb, IListFilter<string> _filter, BasePage _parent)
            {
                m_parent         =  _parent;

                m_cb             =  _cb;
                m_filter         =  _filter;

                m_cb.SelectedValueChanged += _cb_SelectedValueChanged;

                m_filter.CurrentChanged   += _filter_CurrentChanged;
                m_filter.ReloadStarted    += _filter_ReloadStarted;
                m_filter.ReloadFinished   += _filter_ReloadFinished;

                // Assigned only after every handler is attached, so any selection event the
                // binding raises already reaches the filter.
                m_cb.DataSource           =  m_filter;
            }

            /// <summary>
            /// Turns list events back on and raises one reset so the combo rebuilds its items once
            /// per reload. The filter must be a BindingList&lt;string&gt;, or this cast throws
            /// InvalidCastException.
            /// </summary>
            void _filter_ReloadFinished(object sender, EventArgs e)
            {
                var lst                   =  (System.ComponentModel.BindingList<string>)m_filter;
                lst.RaiseListChangedEvents = true;
                lst.ResetBindings();

            }

            /// <summary>
            /// Silences per-item change events while the filter refills, so the combo does not
            /// react to each entry.
            /// </summary>
            void _filter_ReloadStarted(object sender, EventArgs e)
            {
                var lst                   =  (System.ComponentModel.BindingList<string>)m_filter;
                lst.RaiseListChangedEvents = false;
            }

            /// <summary>
            /// The selection moves first, so page handlers already see the new value in the combo.
            /// </summary>
            private void _filter_CurrentChanged(object sender, EventArgs e)
            {
                AdjustCurrent();
                m_parent.FilterValueChanged();
            }

            private void _cb_SelectedValueChanged(object sender, EventArgs e)
            {
                // SelectedValue is null when the combo has no selection; the filter keeps its value.
                if (m_cb.SelectedValue != null)
                    m_filter.CurrentValue   = m_cb.SelectedValue.ToString();
            }



            private volatile bool disposed = false;

            public void Dispose()
            {
                if (disposed)
                    return;                    
                disposed  =  true;

                m_filter.CurrentChanged    -=  _filter_CurrentChanged;

                m_filter.ReloadStarted     -=  _filter_ReloadStarted;
                m_filter.ReloadFinished    -=  _filter_ReloadFinished;

                m_cb.SelectedValueChanged  -=  _cb_SelectedValueChanged;
            }

            private void AdjustCurrent()
            {
                m_cb.SelectedItem    =   m_filter.CurrentValue;
            }

            string IBindedFilterPersist.CurrentValue
            {
                get 
                { 
                    return m_filter.CurrentValue;  
                }
                set 
                { 
                    m_filter.CurrentValue   =  value;  
                }
            }
        }

        /// <summary>
        /// Keeps a pair of DateTimePickers and a date range filter in step, holding From no later
        /// than To.
        /// </summary>
        private sealed class DateTimeFilter2DateTimePickerBinder : IBindedFilterPersist
        {
            private readonly DateTimePicker   m_from;
            private readonly DateTimePicker   m_to;
            private readonly IDateTimeFilter  m_filter;
            private readonly BasePage         m_parent;
            /// <summary>
            /// True while the range ends today or later; recomputed whenever To changes through the
            /// picker.
            /// </summary>
            private bool                      m_need_monitor_for_next_day;
            /// <summary>
            /// Set while an Adjust method moves the other picker, so the nested Adjust call skips
            /// locking and _filter_CurrentChanged ignores filter events raised meanwhile.
            /// </summary>
            private bool                      m_adjust_in_processing;
            
            /// <summary>
            /// Pulls To up when From passes it: moving From two days past To copies From into m_to,
            /// whose AdjustTo sees the lock, finds no inversion and stores To. From is stored only
            /// after the lock is released, so its filter event reaches _filter_CurrentChanged.
            /// </summary>
            private void AdjustFrom()
            {
                bool apply_lock = false;
                if (!m_adjust_in_processing)
                    apply_lock = m_adjust_in_processing = true;

                if (m_from.Value > m_to.Value)
                    m_to.Value = m_from.Value;

                if (apply_lock)
                    m_adjust_in_processing = false;

                m_filter.From = m_from.Value;
            }
            
            /// <summary>
            /// Mirror of AdjustFrom that also recomputes whether the end date must follow the
            /// clock.
            /// </summary>
            private void AdjustTo()
            {
              
                bool apply_lock = false;
                if (!m_adjust_in_processing)
                    apply_lock = m_adjust_in_processing = true;

                if (m_to.Value < m_from.Value)
                    m_from.Value = m_to.Value;

                if (apply_lock)
                    m_adjust_in_processing = false;

                m_filter.To   =  m_to.Value;

                m_need_monitor_for_next_day   =  DateTime.Now.Date <= m_filter.To.Date;
            }
            private readonly System.Windows.Forms.Timer m_monitor = new Timer();

            public DateTimeFilter2DateTimePickerBinder(DateTimePicker _from, DateTimePicker _to, IDateTimeFilter _filter, BasePage _parent)
            {
                m_from                        =  _from;
                m_to                          =  _to;
                m_filter                      =  _filter;
                m_parent                      =  _parent;

                m_filter.CurrentChanged      +=  _filter_CurrentChanged;


                m_from.ValueChanged          +=  _from_ValueChanged;
                m_to.ValueChanged            +=  _to_ValueChanged;

                // Copies the filter into the pickers and notifies the page; the ValueChanged
                // handlers are already attached, so the picker updates flow back through
                // AdjustFrom and AdjustTo.
                _filter_CurrentChanged(this, EventArgs.Empty);

                m_need_monitor_for_next_day   = DateTime.Now.Date <= m_filter.To.Date;

                m_adjust_in_processing        = false;

                // Checks every 10,000 ms on the UI thread; once the date passes the filter's To
                // date while monitoring is on, To is moved to the current time.
                m_monitor.Interval            = 10000;
                m_monitor.Tick               +=  (sender, args) =>
                {
                    if (m_need_monitor_for_next_day)
                    {
                        var now = DateTime.Now;
                        if (now.Date > m_filter.To.Date)
                            m_filter.To = DateTime.Now;
                    }
                };
                m_monitor.Start();
            }

            private void _filter_CurrentChanged(object sender, EventArgs e)
            {
                // Skips filter events caused by an Adjust method's own writes.
                if (m_adjust_in_processing)
                    return;

                m_from.Value   =  m_filter.From;
                m_to.Value     =  m_filter.To;

                m_parent.FilterValueChanged();
            }

            private void _to_ValueChanged(object sender, EventArgs e)
            {
                AdjustTo();
            }

            private void _from_ValueChanged(object sender, EventArgs e)
            {
                AdjustFrom();
            }

            private volatile bool disposed = false;

            public void Dispose()
            {
                if (disposed)
                    return;
                disposed  =  true;

                m_monitor.Stop();

                m_from.ValueChanged        -=  _from_ValueChanged;
                m_to.ValueChanged          -=  _to_ValueChanged;
                m_filter.CurrentChanged    -=  _filter_CurrentChanged;
            }


            /// <summary>
            /// Stored as a serialized two-element array of From and To in invariant format, so it
            /// reads back the same under any regional settings. The setter applies both ends in one
            /// Set call, and an array with fewer than two elements throws IndexOutOfRangeException.
            /// </summary>
            string IBindedFilterPersist.CurrentValue
            {
                get
                {
                    var lst  =  new string[]
                            {
                                m_filter.From.ToString(DateTimeFormatInfo.InvariantInfo),
                                m_filter.To.ToString(DateTimeFormatInfo.InvariantInfo)
                            };
                    return SerializeUtils.Save(lst);
                }
                set
                {
                    var  p  = (string[])SerializeUtils.Load(value);

                    m_filter.Set(DateTime.Parse(p[0], DateTimeFormatInfo.InvariantInfo), DateTime.Parse(p[1], DateTimeFormatInfo.InvariantInfo));   
                }
            }
        }

        #endregion
    }
}
