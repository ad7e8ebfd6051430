/*
 * A tab page that holds one protected grid control, which subclasses can reach.
 */
using System.Windows.Forms;
using CustomControls;

namespace ZendeDor.TradeManager.Binding
{
    public partial class AlertPage : TabPage
    {
        protected DataGridViewControl Grid;
    }
}
