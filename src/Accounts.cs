using System.Collections.Generic;
using System.Linq;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
	/// <summary>
	/// Accounts is a read-only view of the server's account list. Server change events are passed
	/// to DataSource, and the Convertor wraps each COM item as an Account.
	/// </summary>
	internal sealed class Accounts : DataSource<Account>, IAccounts
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_proxy">Event adapter</param>
		public Accounts (ITradingCenter _proxy)
			: base ((ITC_ItemsChanged_Event) _proxy.TradeInfo.Accounts, new Convertor (_proxy.TradeInfo.Accounts))
		{
		}

		/// <summary>
		/// Adapter convertor
		/// </summary>
		private sealed class Convertor : IEntityConvertor<Account>
		{
			private readonly ITC_AccountList m_src;
			private volatile bool disposed;

			/// <summary>
			///	 Construcor
			/// </summary>
			/// <param name="_src">Linker</param>
			public Convertor (ITC_AccountList _src)
			{
				m_src = _src;
			}

			/// <summary>
			/// Method for convertation
			/// </summary>
			/// <param name="_item">convertations item</param>
			/// <returns></returns>
			public Account ToEntity (object _item)
			{
				// The item must be an ITC_AccountItem; any other object makes this cast throw.
				return new Account ((ITC_AccountItem) _item);
			}
            /// <summary>
            /// Gets All items of the AccountList
            /// </summary>
            /// <returns></returns>
            public object[] All
            {
                get {
                    List<object> l = new List<object>();
                    // The count is read once, so items the server adds while the list is being
                    // copied are not included.
                    for (int i = 0, count = m_src.Count; i < count; i++)
                        l.Add(m_src[i]);
                    return l.ToArray();
                }
            }
            /// <summary>
            /// Releases linker in the COM environment
            /// </summary>
            #region IDisposable Members

            public void Dispose()
            {
                // The disposed flag makes a second Dispose do nothing, so the COM object is
                // released only once.
                if (disposed)
                    return;
                disposed = true;
                // FinalReleaseComObject drops every runtime reference to the list, so m_src cannot
                // be used after this.
                if (System.Runtime.InteropServices.Marshal.IsComObject(m_src)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(m_src);
            }

            #endregion IDisposable Members
		}
	}
}
