/*
 * Hosts the Account, Position, Orders and Logs pages in one tab control and hands each page a
 * shared TradeManager the first time the control loads. Layout and workspace state are saved as
 * one serialized string holding each page's own string, in registration order, plus the selected
 * tab index, and restored the same way. A filter change on any page raises WSPContentChanged
 * unless it happens while pages are being initialized or a workspace is being restored. Both
 * restore setters run the load routine first, so pages are initialized before data reaches them.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace ZendeDor.TradeManager.Binding
{
    public class TradeManagerControl : UserControl
    {
        /// <summary>
        /// Built with ExplicitProcessEvents off and Master on; each page receives it in Initialize,
        /// and Dispose releases it.
        /// </summary>
        private readonly TradeManager m_tm;
		/// <summary>
		/// Raised with this control as sender when a page's filter changes, unless
		/// m_dont_fire_wsp_changes is set.
		/// </summary>
		public EventHandler WSPContentChanged;

        #region Data

        [Serializable]
        public sealed class PersistDataStg
        {
            public delegate string TGetter(BasePage _page);
            public delegate void TSetter(BasePage _page, string _data);

            /// <summary>
            /// One entry per registered page, in m_pages order, so a saved string only fits pages
            /// registered in that same order.
            /// </summary>
            private readonly List<string> m_pages = new List<string>();
            private int m_active_tab;

            #region Operation

            public static string Save(TradeManagerControl _src, TGetter _getter)
            {
                PersistDataStg r = new PersistDataStg();
                r.save(_src, _getter);
                return ZendeDor.SerializeUtils.Save(r);
            }

            public static void Load(string _data, TradeManagerControl _src, TSetter _setter)
            {
                PersistDataStg data = (PersistDataStg)ZendeDor.SerializeUtils.Load(_data);
                data.load(_src, _setter);
            }

            /// <summary>
            /// Rebuilds the list by passing each page to the getter, in registration order.
            /// </summary>
            private void save(TradeManagerControl _src, TGetter getter)
            {
                m_pages.Clear();
                foreach (BasePage p in _src.m_pages)
                    m_pages.Add(getter(p));

                m_active_tab = _src.AccountManagerTAB.SelectedIndex;
            }

            private void load(TradeManagerControl _src, TSetter setter)
            {
                // Only the shorter of the two lists is applied; e.g. 3 saved entries and 4 pages
                // set the first 3 pages and leave the last untouched.
                for (int i=0, e=Math.Min(m_pages.Count, _src.m_pages.Count); i!=e; ++i)
                    setter(_src.m_pages[i], m_pages[i]);
                _src.AccountManagerTAB.SelectedIndex = m_active_tab;
            }

            #endregion
        }

        #endregion

        public string LayoutPersistData
        {
            get
            {
                return PersistDataStg.Save(this, page=>page.LayoutPersistData);
            }
            set
            {
                #region Note
                /// If not use @see m_control_created then we can call TradeManagerControl_Load
                /// just here. NOTE: LayoutPersistData invoked always first then WspPersistData.
                /// But this is not persistent code and we can not predict all the cases since
                /// enviroment can be used by third part.
                #endregion

                SuspendLayout();

                // Pages must be initialized before data is applied to them. The guard in
                // TradeManagerControl_Load makes a repeat call a no-op.
                TradeManagerControl_Load(null, null);
                PersistDataStg.Load(value, this, (page, data)=>{page.LayoutPersistData = data; });

                // Layout is held off while every page takes its data, then performed once.
                ResumeLayout(true);
            }
        }

        public string WspPersistData
        {
            get
            {
                return PersistDataStg.Save(this, page=>page.WspPersistData);
            }
            set
            {
                // Same first-time initialization as the layout setter, so the order of the two
                // setters does not matter.
                TradeManagerControl_Load(null, null);
                // Restoring filters fires EFilterValueChanged on the pages; the flag keeps that
                // from reporting a change, and finally clears it even if Load throws.
                m_dont_fire_wsp_changes = true;
                try
                {
                    PersistDataStg.Load(value, this, (page, data)=>{page.WspPersistData = data; });
                }
                finally
                {
                    m_dont_fire_wsp_changes = false;
                }
            }
        }

        private  readonly List<BasePage> m_pages = new List<BasePage>();
        private volatile bool m_dont_fire_wsp_changes;
        /// <summary>
        /// Set by the first TradeManagerControl_Load call so page initialization runs once, whether
        /// it comes from the Load event or a persist setter.
        /// </summary>
        private bool m_control_created;

        #region Operation

        public TradeManagerControl()
        {
            InitializeComponent();

            // Registration order fixes each page's index in the persisted data.
            registerPage(AccountPage);
            registerPage(PositionPage);
            registerPage(OrdersPage);
            registerPage(LogsPage);

            m_tm = new TradeManager(false, true);
        }

        private void registerPage(BasePage page)
        {
            m_pages.Add(page);
            // Every page shares this handler, which forwards a filter change as WSPContentChanged
            // on this control.
            page.EFilterValueChanged += new EventHandler((sender,args)=>
            { 
                if (WSPContentChanged != null && !m_dont_fire_wsp_changes)
                    WSPContentChanged(this, EventArgs.Empty);
            });
        }

        #endregion
            
        private void TradeManagerControl_Load(object sender, EventArgs e)
        {
            if (m_control_created)
                return;
            else
                m_control_created = true;

            // Page initialization can change filters; those changes are not reported.
            m_dont_fire_wsp_changes = true;
            foreach (BasePage page in m_pages)
                page.Initialize(m_tm);

            m_dont_fire_wsp_changes = false;

            Dock = DockStyle.Fill;
        }

        #region Dispose

        /// <summary>
        /// Disposes the TradeManager and designer components only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && ! ReferenceEquals(null, m_tm))
                m_tm.Dispose();
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Autogenerated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer Timer;
        private System.Windows.Forms.TabControl AccountManagerTAB;
        private AccountTab AccountPage;
        private PositionPage PositionPage;
        private OrdersPage OrdersPage;
        private LogsPage LogsPage;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Timer = new System.Windows.Forms.Timer(components);
            AccountManagerTAB = new System.Windows.Forms.TabControl();
            AccountPage = new ZendeDor.TradeManager.Binding.AccountTab();
            PositionPage = new ZendeDor.TradeManager.Binding.PositionPage();
            OrdersPage = new ZendeDor.TradeManager.Binding.OrdersPage();
            LogsPage = new ZendeDor.TradeManager.Binding.LogsPage();
            AccountManagerTAB.SuspendLayout();
            SuspendLayout();
            // 
            // Timer
            // 
            Timer.Enabled = true;
            Timer.Interval = 1000;
            // 
            // AccountManagerTAB
            // 
            AccountManagerTAB.Controls.Add(AccountPage);
            AccountManagerTAB.Controls.Add(PositionPage);
            AccountManagerTAB.Controls.Add(OrdersPage);
            AccountManagerTAB.Controls.Add(LogsPage);
            AccountManagerTAB.Dock = System.Windows.Forms.DockStyle.Fill;
            AccountManagerTAB.Location = new System.Drawing.Point(0, 0);
            AccountManagerTAB.Name = "AccountManagerTAB";
            AccountManagerTAB.SelectedIndex = 0;
            AccountManagerTAB.Size = new System.Drawing.Size(953, 379);
            AccountManagerTAB.TabIndex = 0;
            // 
            // AccountPage
            // 
            AccountPage.Location = new System.Drawing.Point(4, 22);
            AccountPage.Name = "AccountPage";
            AccountPage.Padding = new System.Windows.Forms.Padding(3);
            AccountPage.Size = new System.Drawing.Size(945, 353);
            AccountPage.TabIndex = 0;
            AccountPage.UseVisualStyleBackColor = true;
            // 
            // PositionPage
            // 
            PositionPage.Location = new System.Drawing.Point(4, 22);
            PositionPage.Name = "PositionPage";
            PositionPage.Padding = new System.Windows.Forms.Padding(3);
            PositionPage.Size = new System.Drawing.Size(945, 353);
            PositionPage.TabIndex = 1;
            PositionPage.Text = ZendeDor.TradeManager.Resource.TradeManagerControl_InitializeComponent_Positions;
            PositionPage.UseVisualStyleBackColor = true;
            // 
            // OrdersPage
            // 
            OrdersPage.Location = new System.Drawing.Point(4, 22);
            OrdersPage.Name = "OrdersPage";
            OrdersPage.Padding = new System.Windows.Forms.Padding(3);
            OrdersPage.Size = new System.Drawing.Size(945, 353);
            OrdersPage.TabIndex = 2;
            OrdersPage.Text = ZendeDor.TradeManager.Resource.TradeManagerControl_InitializeComponent_Orders;
            OrdersPage.UseVisualStyleBackColor = true;
            // 
            // LogsPage
            // 
            LogsPage.Location = new System.Drawing.Point(4, 22);
            LogsPage.Name = "LogsPage";
            LogsPage.Padding = new System.Windows.Forms.Padding(3);
            LogsPage.Size = new System.Drawing.Size(945, 353);
            LogsPage.TabIndex = 3;
            LogsPage.Text = ZendeDor.TradeManager.Resource.TradeManagerControl_InitializeComponent_Logs;
            LogsPage.UseVisualStyleBackColor = true;
            // 
            // TradeManagerControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(AccountManagerTAB);
            Name = "TradeManagerControl";
            Size = new System.Drawing.Size(953, 379);
            Load += new System.EventHandler(TradeManagerControl_Load);
            AccountManagerTAB.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion
    }
}
