/*
 * Adds trading command items to the top of a grid's context menu, one set for orders and one for
 * positions. Each item keeps the command id, the commands factory and the grid, and rebuilds its
 * commands from the grid's current selection at construction, on every menu Opening and on Click.
 * An item is enabled when any of its commands is enabled, and Click runs all of them.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ATCenterProxy.interop;

#endregion

namespace ZendeDor.TradeManager.Context_Menu
{
    public static class ContextMenuBuilder
    {
        #region Implementation of interface

        /// <summary>
        /// Each insert goes to index 0, so the menu shows Cancel, Cancel All Orders, Cancel Symbol
        /// Orders, Flatten Everything, a separator, then the items already there.
        /// </summary>
        public static void BuildForOrder(ToolStripDropDown menu, DataGridView grid, ITradingCenter tc)
        {
            ITC_CommandsFactory factory = tc.TradeManagement.CommandsFactory;
            ToolStripItemCollection items = menu.Items;

            items.Insert(0, new ToolStripSeparator());
            items.Insert(0, new ToolStripMenuItemCmd<Order>(ETM_Commands.TM_Comm_Flatten_Everything, Resource.ContextMenuBuilder_Flatten_Everything, factory, menu, grid));
            items.Insert(0, new ToolStripMenuItemCmd<Order>(ETM_Commands.TM_Comm_Cancel_Symbol_Orders, Resource.ContextMenuBuilder_BuildForOrder_Cancel_All_Orders_For_This_Symbol, factory, menu, grid));
            items.Insert(0, new ToolStripMenuItemCmd<Order>(ETM_Commands.TM_Comm_Cancel_All_Orders, Resource.ContextMenuBuilder_BuildForOrder_Cancel_All_Orders, factory, menu, grid));
            items.Insert(0, new ToolStripMenuItemCmd<Order>(ETM_Commands.TM_Comm_Cancel_Order, Resource.ContextMenuBuilder_BuildForOrder_Cancel, factory, menu, grid));
        }

        public static void BuildForPosition(ToolStripDropDown menu, DataGridView grid, ITradingCenter tc)
        {
            ITC_CommandsFactory factory = tc.TradeManagement.CommandsFactory;
            ToolStripItemCollection items = menu.Items;

            items.Insert(0, new ToolStripSeparator());
            items.Insert(0, new ToolStripMenuItemCmd<Position>(ETM_Commands.TM_Comm_Flatten_Everything, Resource.ContextMenuBuilder_Flatten_Everything, factory, menu, grid));

            // Two or more selected rows get the plural close item; exactly one gets a label with
            // its symbol and account; none gets only Flatten Everything.
            if (grid.SelectedRows.Count > 1)
                items.Insert(0, new ToolStripMenuItemCmd<Position>(ETM_Commands.TM_Comm_Close_Positions, Resource.ContextMenuBuilder_BuildForPositionS_CloseS, factory, menu, grid));

            if (grid.SelectedRows.Count == 1)
            {
                // The bound item is cast to Position, so a row bound to any other type throws
                // here.
                Position p = (Position)grid.SelectedRows[0].DataBoundItem;
                string pName = Resource.CloseThis + p.BrokerSymbol + Resource.PostionAt + p.Account;
                items.Insert(0, new ToolStripMenuItemCmd<Position>(ETM_Commands.TM_Comm_Close_Positions, pName, factory, menu, grid));
            }
        }
        
        #endregion
        
        /// <summary>
        /// T must expose the native Object that the factory turns into a command for one row.
        /// </summary>
        private class ToolStripMenuItemCmd<T> : ToolStripMenuItem where T : INativeObject
        {
            private readonly ITC_CommandsFactory m_cmd_factory;
            private readonly ETM_Commands m_id;
            private readonly DataGridView m_grid;
            
            #region Write easily
            
            private class AggCmd
            {
                private readonly IEnumerable<CmdBase> m_impl;
            
                #region Writing easily

                /// Create aggregate from item
                public AggCmd(DataGridView _grid, ETM_Commands _id, ITC_CommandsFactory _cmd_factory)
                {
                    // Flatten Everything and Cancel All Orders name no row: one command, whatever
                    // the selection. Others make one command per selected row, built from the
                    // row's native object. ToArray creates them once per AggCmd. A row bound to a
                    // type other than T throws.
                    m_impl = _id == ETM_Commands.TM_Comm_Flatten_Everything || _id == ETM_Commands.TM_Comm_Cancel_All_Orders
                        ? new[] { _cmd_factory.CreateCommand(_id, null) }
                        : _grid.SelectedRows.Cast<DataGridViewRow>().Select(dgv_r => ((T)dgv_r.DataBoundItem).Object).Select(item=>_cmd_factory.CreateCommand(_id, item)).ToArray();
                }

                #endregion
                
                #region Properties

                public bool Enabled
                {
                    // Enabled if any of the commands is enabled. With no rows selected only Flatten
                    // Everything and Cancel All Orders can be.
                    get { return m_impl.Any(command=>command.Enabled); }
                }

                #endregion

                #region Command

                /// <summary>
                /// Runs the commands in selection order; each is run without checking its own
                /// Enabled.
                /// </summary>
                public void Execute()
                {
                    foreach (CmdBase command in m_impl)
                        command.Execute();
                }

                #endregion
            }
            
            #endregion
            
            /// <summary>
            /// Every read builds a new aggregate, so it reflects the selection at that moment,
            /// never a cached one.
            /// </summary>
            private AggCmd Cmd  { get { return new AggCmd(m_grid, m_id, m_cmd_factory); } }
            
            #region Construction

            public ToolStripMenuItemCmd(ETM_Commands _id, string cmd_name, ITC_CommandsFactory _cmd_factory, ToolStripDropDown menu, DataGridView _grid) : base(cmd_name)
            {
                m_cmd_factory = _cmd_factory;
                m_grid        = _grid;
                m_id          = _id;
                // The page rebuilds its menu while the menu opens, after the Opening handlers
                // were taken, so a new item takes its state here.
                Enabled       = Cmd.Enabled;
            
                // Re-evaluates on each opening, since the selection may have changed since the
                // item was made.
                menu.Opening += (sender, args) =>
                {
                    AggCmd cmd = Cmd; 
                    Enabled = (null != cmd) && cmd.Enabled;
                };

                // Click builds the commands again and checks Enabled again, so a command disabled
                // since the menu opened is not run.
                Click += (sender, args) =>
                {
                    AggCmd cmd = Cmd;
                    if ((null != cmd) && cmd.Enabled)
                        cmd.Execute();
                };
            }

            #endregion
        }
    }
}
