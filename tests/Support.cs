/*
 * Shared helpers for the tests. Data writes the platform's records to a temp file and points
 * STANDIN_DATA at it before a manager or control is built. Window hosts a TradeManagerControl in a
 * shown Form, and GridExtensions read and drive its grids. FakeSource raises platform
 * notifications on demand. Because the data file, environment variable, clipboard and
 * GlobalSettings.Instance are shared, the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ATCenterProxy.interop;
using CustomControls;
using Xunit;
using ZendeDor.TradeManager;
using ZendeDor.TradeManager.Binding;
using ZendeDor.TradeManager.Binding.DataGridCustoms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The platform's data for a test: written to a file that the setting STANDIN_DATA names.
    /// </summary>
    internal static class Data
    {
        /// <summary>
        /// One record per line: a kind, then key=value pairs separated by ';'. Times use today or
        /// today-2, so orders 1 to 4 fall on today and order 5 two days back.
        /// </summary>
        public const string Default = @"
profile ID=P1;Name=Sim;PluginName=SimPlug;ConnectionState=ETM_CC_Connected;ModifiableOrderFields=MTPA_MOF_Contracts, MTPA_MOF_LimitPrice
profile ID=P2;Name=Demo;PluginName=DemoPlug;ConnectionState=ETM_CC_Disconnected;ModifiableOrderFields=MTPA_MOF_Contracts
account ID=A1;Profile=Sim;Name=B-acc;Balance=100;Equity=-5;OpenPL=-105
account ID=A2;Profile=Sim;Name=A-acc;Balance=50;Equity=60;OpenPL=10
account ID=A3;Profile=Demo;Name=C-acc;Balance=0;Equity=0;OpenPL=0
position ID=S1;BrokerID=B1;Profile=Sim;Account=A-acc;Symbol=ES;Value=2;AvgPrice=10;OpenPL=5
position ID=S2;BrokerID=B2;Profile=Sim;Account=B-acc;Symbol=NQ;Value=-1;AvgPrice=20;OpenPL=-3
position ID=S3;BrokerID=B3;Profile=Demo;Account=C-acc;Symbol=ES;Value=0;AvgPrice=11;OpenPL=0
order ID=1;BrokerID=O1;Profile=Sim;Account=A-acc;Symbol=ES;StrategyID=1;Action=ETM_OA_Buy;State=ETM_OS_Filled;Category=ETM_OC_Market;TIF=ETM_OTIF_Day;Contracts=2;FilledContracts=2;GeneratedDT=today 09:00;FinalDT=today 09:00
order ID=2;BrokerID=O2;Profile=Sim;Account=A-acc;Symbol=ES;StrategyID=1;Action=ETM_OA_Sell;State=ETM_OS_Submitted;Category=ETM_OC_Limit;TIF=ETM_OTIF_GoodTillCancel;Contracts=2;LimitPrice=12;GeneratedDT=today 08:00
order ID=3;BrokerID=O3;Profile=Sim;Account=B-acc;Symbol=NQ;StrategyID=2;Action=ETM_OA_Sell;State=ETM_OS_Submitted;Category=ETM_OC_Stop;TIF=ETM_OTIF_Day;Contracts=1;StopPrice=19;GeneratedDT=today 10:00
order ID=4;BrokerID=O4;Profile=Demo;Account=C-acc;Symbol=ES;StrategyID=2;Action=ETM_OA_Buy;State=ETM_OS_Cancelled;Category=ETM_OC_Limit;TIF=ETM_OTIF_IOC;Contracts=1;LimitPrice=9;GeneratedDT=today 11:00;FinalDT=today 11:01
order ID=5;BrokerID=O5;Profile=Sim;Account=A-acc;Symbol=ES;StrategyID=1;Action=ETM_OA_Buy;State=ETM_OS_Submitted;Category=ETM_OC_Limit;TIF=ETM_OTIF_Day;Contracts=1;LimitPrice=9;GeneratedDT=today-2 11:00
log ID=L1;Time=today 08:00;Category=MSG_INFORMATION;Text=info;Profile=Sim;Source=S1;Symbol=ES
log ID=L2;Time=today 09:00;Category=MSG_WARNING;Text=warn;Profile=Sim;Source=S2;Symbol=NQ
log ID=L3;Time=today 10:00;Category=MSG_ERROR;Text=error;Profile=Demo;Source=S1;Symbol=ES
quote Symbol=ES;Bid=10.25;Ask=10.5
";

        static Data()
        {
            // Uses a fresh GUID-named key under TradeManagerTests for each run, so saved settings
            // neither come from nor reach another run.
            GlobalSettings.RegistryPath = @"TradeManagerTests\" + Guid.NewGuid().ToString("N");
        }

        public static GlobalSettings Settings { get { return GlobalSettings.Instance; } }

        public static void Use(string data = Default)
        {
            // A fixed path, overwritten on each call, named in a process-wide environment
            // variable.
            var path = Path.Combine(Path.GetTempPath(), "tm-tests-data.txt");
            File.WriteAllText(path, data);
            Environment.SetEnvironmentVariable("STANDIN_DATA", path);
        }

        /// <summary>
        /// A manager with explicit event processing, as a caller makes it.
        /// </summary>
        public static TradeManager Manager()
        {
            // The data must be written before the manager is built. The caller disposes the
            // manager.
            Use();
            return new TradeManager();
        }
    }

    /// <summary>
    /// A TradeManagerControl in a shown window, as a host shows it.
    /// </summary>
    internal sealed class Window : IDisposable
    {
        public readonly Form Form = new Form { Width = 1300, Height = 500 };
        public readonly TradeManagerControl Control;

        public Window(Action<TradeManagerControl> before_show = null)
        {
            Data.Use();
            Control = new TradeManagerControl();
            Form.Controls.Add(Control);
            // before_show runs after the control is in the form but before Show, so any persisted
            // data set there loads before the first display.
            if (before_show != null)
                before_show(Control);
            Form.Show();
            // Runs pending messages so the control finishes its start-up work before the test
            // reads it.
            Application.DoEvents();
        }

        public TabControl Tabs { get { return (TabControl)Control.Controls[0]; } }

        public TradeManager Manager
        {
            // Reads the private m_tm field. If the field is absent, GetField returns null and this
            // line throws NullReferenceException.
            get { return (TradeManager)typeof(TradeManagerControl).GetField("m_tm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Control); }
        }

        public T Page<T>() where T : BasePage
        {
            return Tabs.TabPages.OfType<T>().Single();
        }

        /// <summary>
        /// The page's grid, with its tab brought to the front as a user looks at it.
        /// </summary>
        public DataGridViewControl Grid<T>() where T : BasePage
        {
            // Selecting the tab and pumping messages lets the page show before its grid is read.
            Tabs.SelectedTab = Page<T>();
            Application.DoEvents();
            return Page<T>().Controls.OfType<DataGridViewControl>().Single();
        }

        public T Find<T>(BasePage page, string name) where T : System.Windows.Forms.Control
        {
            // Searches child controls at every depth by name, and exactly one match is required.
            return (T)page.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Picks a value in a combo as a user does.
        /// </summary>
        public void Pick(BasePage page, string combo, string value)
        {
            // Setting SelectedItem raises the combo's selection events the way a user's choice
            // does, and DoEvents lets any posted work run.
            Find<ComboBox>(page, combo).SelectedItem = value;
            Application.DoEvents();
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }

    internal static class GridExtensions
    {
        public static T[] Rows<T>(this DataGridView grid)
        {
            // Casts each row's bound item to T; a row bound to another type throws
            // InvalidCastException.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (T)r.DataBoundItem).ToArray();
        }

        public static Color Back(this DataGridView grid, int row, string column)
        {
            var cell = (MyColoredDataGridViewTextBoxCell)grid.Rows[row].Cells[column];
            // Calls the cell's extractor with the row's item, which gives the colour the cell
            // paints.
            return cell.BGExtractor(grid.Rows[row].DataBoundItem);
        }

        public static Color Fore(this DataGridView grid, int row, string column)
        {
            var cell = (MyColoredDataGridViewTextBoxCell)grid.Rows[row].Cells[column];
            return cell.FGExtractor(grid.Rows[row].DataBoundItem);
        }

        /// <summary>
        /// Opens the grid's context menu over the selected rows, as a right click does.
        /// </summary>
        public static ToolStripItem[] OpenMenu(this DataGridView grid)
        {
            var menu = grid.ContextMenuStrip;
            // The menu is shown at (5,5) in grid coordinates. DoEvents lets the opening handlers
            // set up the items before they are copied and the menu is closed.
            menu.Show(grid, new Point(5, 5));
            Application.DoEvents();
            var items = menu.Items.Cast<ToolStripItem>().ToArray();
            menu.Close();
            return items;
        }

        public static void Click(this ToolStripItem[] items, string text)
        {
            items.Single(i => i.Text == text).PerformClick();
            Application.DoEvents();
        }

        public static void Select(this DataGridView grid, params int[] rows)
        {
            // Clears the selection first, so only the given rows end up selected.
            grid.ClearSelection();
            foreach (var row in rows)
                grid.Rows[row].Selected = true;
        }
    }

    /// <summary>
    /// A platform list or filter that a test makes notify.
    /// </summary>
    internal sealed class FakeSource : ITC_ItemsChanged_Event, ITC_ListLikeFilter, ITC_DateIntervalFilter
    {
        public event ITC_ItemsChanged_OnItemChangedEventHandler OnItemChanged;

        public void Send(ETM_ChangeTypeOfEvent kind, params object[] items)
        {
            // With no subscriber the event is null, and this line throws NullReferenceException.
            OnItemChanged(kind, items);
        }

        public object Current { get; set; }
        /// <summary>
        /// Null means the default value, which SetCurrentAsDefault restores.
        /// </summary>
        public bool CurrentIsDefault { get { return Current == null; } }
        public void SetCurrentAsDefault() { Current = null; }
        public void ResetEmptyFilter2Default(bool reset) { }
        public int from { get; set; }
        public int to { get; set; }
    }

    internal static class Settings
    {
        public static Color Background(this SimplesNet.GridUISettings.GridSettingsRegistry settings, string column)
        {
            // Turns the stored 0x00RRGGBB value into an opaque Color.
            return SimplesNet.DrawingColorHelper.IntToColor(settings[column].Background);
        }
    }
}
