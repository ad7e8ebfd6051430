using System;
using System.Windows.Forms;
using ZendeDor.TradeManager.Binding;

namespace Example
{
    /// <summary>
    /// The host's part: a window holding one TradeManagerControl.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var form = new Form { Text = "Trade Manager", Width = 1300, Height = 480 };
            form.Controls.Add(new TradeManagerControl());
            Application.Run(form);
        }
    }
}
