/*
 * Sets up an empty dictionary of items keyed by string and subscribes to the platform source's
 * item-change event. Dispose removes that subscription and disposes the convertor it was given, so
 * the data source owns that convertor.
 */
using System;
using System.Collections.Generic;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    internal partial class DataSource<T> : IDisposable
    {
        public DataSource(ITC_ItemsChanged_Event _source, IEntityConvertor<T> _creator)
        {
            m_items = new Dictionary<string, T>();
            m_source = _source;
            m_creator = _creator;

            // Subscribing comes last, so the dictionary, source and convertor are all set before
            // the handler can run.
            m_source.OnItemChanged += _source_OnItemChanged;
        }

        public virtual void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            m_source.OnItemChanged -= _source_OnItemChanged;
            m_creator.Dispose();
        }
    }
}
