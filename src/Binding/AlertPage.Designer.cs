using System.Windows.Forms;

namespace ZendeDor.TradeManager.Binding
{
	public partial class AlertPage
	{
		private System.ComponentModel.IContainer components;

		public AlertPage (string name)
		{
			if (OSFeature.Feature.IsPresent (OSFeature.LayeredWindows)) {
				SetStyle (ControlStyles.OptimizedDoubleBuffer, true);
			}

			InitializeComponent ();

			Name = name;
		}

		protected override void Dispose (bool disposing)
		{

			if (disposing ) Grid.Dispose ();

			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.Grid = new CustomControls.DataGridViewControl ();
			((System.ComponentModel.ISupportInitialize) (this.Grid)).BeginInit ();
			this.SuspendLayout ();
			// 
			// Grid
			// 
			this.Grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Grid.Name = "Grid";
			// 
			// AlertPage
			// 
			this.Controls.Add (this.Grid);
			this.Name = "AlertPage";
			this.Size = new System.Drawing.Size (952, 333);
			((System.ComponentModel.ISupportInitialize) (this.Grid)).EndInit ();
			this.ResumeLayout (false);

		}
	}
}
