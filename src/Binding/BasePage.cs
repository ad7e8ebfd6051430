/*
 * Hosts a data grid on a tab page, binds it to a data source, and keeps the page's filter values
 * and column layout persistable. Initialize<T> wraps the source, attaches grid, data, menu and
 * settings handlers, and applies fonts; Grid must be set before it runs. The source's start and
 * finish events suspend and resume grid layout in pairs. Binders added through BindCombo2Filter
 * and BindDateTime2Filter report changes through EFilterValueChanged and are saved by position in
 * WspPersistData, and the context menu copies or exports rows as tab-separated text.
 */
namespace ZendeDor.TradeManager.Binding
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Windows.Forms;
    using CustomControls;
    using ZendeDor.TradeManager.Binding.DataGridCustoms;
    using SimplesNet;
    using SimplesNet.GridUISettings;
    using Math = System.Math;

    public abstract partial class BasePage : TabPage
    {
        /// <summary>
        /// Separator written after every field by both copy and export.
        /// </summary>
        const string c_Delimiter = "\t";
        /// <summary>
        /// Raised by FilterValueChanged whenever any bound filter changes.
        /// </summary>
        internal EventHandler   EFilterValueChanged;

        protected ContextMenuStrip m_ctx_body_menu   =  new ContextMenuStrip();
        protected DataGridViewControl  Grid;
        private Font m_header_font, m_data_font;

        protected IDataSource          DataSource;

        /// <summary>
        /// Binders in registration order; that order is the index layout used by WspPersistData.
        /// </summary>
        private readonly List<IBindedFilterPersist> m_cb_binders  =  new List<IBindedFilterPersist>();

        protected abstract GridSettingsRegistry  GridSettings { get; }

        protected abstract void StartLoadFilterValues();
        protected abstract void FinishLoadFilterValues();

        public abstract void Initialize(TradeManager _tm);

        protected GlobalSettings SettingsInstance { get { return GlobalSettings.Instance; } }

        /// <summary>
        /// Rebuilds the header and data fonts from GridSettings and sets every row height from the
        /// data font. The height is a sample string's measured height rounded up plus scaled 6,
        /// with a floor of scaled 20: at a scale of 1, text measuring 15.3 gives 16 + 6 = 22, while
        /// a result of 18 is raised to 20.
        /// </summary>
        public void UpdateGridUI()
        {
            int standard_height = DisplaySetting.ScaleValue(20);
            int calced_height  =  20;
            // The fonts made by the previous call are disposed once the new ones are in place.
            using (Graphics buf_graph = CreateGraphics())
            using (Font old_header_font = m_header_font, old_data_font = m_data_font)
            {
                Font header_font    =  m_header_font  =  new Font(GridSettings.FontNameHeader, GridSettings.FontSizeHeader, GridSettings.FontBoldHeader ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);
                Grid.ColumnHeadersDefaultCellStyle.Font  =  header_font;
                Grid.RowHeadersDefaultCellStyle.Font     =  header_font;

                Grid.DefaultCellStyle.Font               =  m_data_font  =  new Font(GridSettings.FontNameData, GridSettings.FontSizeData, GridSettings.FontBoldData ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);

                var sz              =  buf_graph.MeasureString("Qwerty", Grid.DefaultCellStyle.Font, 500);
                calced_height       =  (int)Math.Ceiling(sz.Height) + (DisplaySetting.ScaleValue(6));
            }

            if (calced_height < standard_height)
                calced_height  =  standard_height;

            Grid.SuspendLayout();
            Grid.RowTemplate.Height = calced_height;
            // Existing rows are resized too, since RowTemplate only applies to rows added later.
            foreach (DataGridViewRow row in Grid.Rows)
            {
                row.Height  =  calced_height;
            }
            Grid.ResumeLayout();
            Grid.Invalidate();
        }

        private void FilterValueChanged()
        {
            if (EFilterValueChanged != null)
                EFilterValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The grid's column layout as a serialized string; the setter expects a value produced by
        /// this getter.
        /// </summary>
        public virtual string LayoutPersistData
        {
            get
            {
                return SerializeUtils.Save(Grid.PersistData);
            }
            set
            {
                Grid.PersistData = (DataGridViewControl.ColumnsData)SerializeUtils.Load(value);
            }
        }

        public virtual string WspPersistData
        {
            get 
            { 
                // Element i of the saved array holds the value of m_cb_binders[i].
                return SerializeUtils.Save(m_cb_binders.Select(binder => binder.CurrentValue).ToArray());
            }

            set
            {
                var lst  =  (string[])SerializeUtils.Load(value);

                StartLoadFilterValues();
                try
                {
                    // Restores by position up to the shorter of the saved array and the binder
                    // list, so extra saved values or extra binders are ignored. A
                    // SerializationException from one binder skips only that binder, and
                    // FinishLoadFilterValues still runs if another exception escapes.
                    for (int i  =  0, isz  =  Math.Min(lst.Length, m_cb_binders.Count); i < isz; ++i)
                        try
                        {
                            m_cb_binders[i].CurrentValue  =  lst[i]; 
                        }
                        catch (SerializationException) { }
                }
                finally
                {
                    FinishLoadFilterValues();
                }
            }
        }

        /// <summary>
        /// Safe to call again: handlers on the previous source are removed first, and the grid,
        /// menu and settings handlers are removed before being added, so each is attached once.
        /// </summary>
        protected void Initialize<T>(IDataSource<T> _ds, Comparison<T> _sort) where T : IDentifiable
        {
            if (DataSource != null)
            {
                DataSource.StartDataChanging    -= DataSource_StartDataChanging;
                DataSource.FinishDataChanging   -= DataSource_FinishDataChanging;
                DataSource.ReloadStart          -= DataSource_ReloadStart;
                DataSource.ReloadComplete       -= DataSource_ReloadComplete;
            }

            DataSource = new DataSourceBindingATCPWrapEx<T>(_ds, _sort);
            Grid.Initialize(DataSource);

            DataSource.StartDataChanging  +=  DataSource_StartDataChanging;
            DataSource.FinishDataChanging +=  DataSource_FinishDataChanging;
            DataSource.ReloadStart        +=  DataSource_ReloadStart;
            DataSource.ReloadComplete     +=  DataSource_ReloadComplete;

            adjust_widths();
            initCtxMenu();
            customizeDataFormats();

            Grid.SelectionMode     =  DataGridViewSelectionMode.FullRowSelect;
            Grid.MultiSelect       =  true;
            Grid.ContextMenuStrip  =  m_ctx_body_menu;
            // Selected text keeps its normal colour; the selection is shown by the outline drawn
            // in dataGridView_CellPainting.
            Grid.DefaultCellStyle.SelectionForeColor  = Grid.DefaultCellStyle.ForeColor;

            if (Grid != null)
            {
                Grid.CellPainting  -=  dataGridView_CellPainting;
                Grid.SizeChanged   -=  Grid_SizeChanged;
            }
            Grid.CellPainting      +=  dataGridView_CellPainting;
            Grid.SizeChanged       +=  Grid_SizeChanged;


            if (m_ctx_body_menu != null)
                m_ctx_body_menu.Opening  -=  m_ctx_body_menu_Opening;
            m_ctx_body_menu.Opening+=  m_ctx_body_menu_Opening;

            GridSettings.PropertyChanged  -=  GridSettings_PropertyChanged;
            GridSettings.PropertyChanged  +=  GridSettings_PropertyChanged;
            // Applies the current fonts and row height now rather than waiting for a settings
            // change.
            GridSettings_PropertyChanged(null, null);
        }

        void GridSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateGridUI();
        }

        private void Grid_SizeChanged(object sender, EventArgs e)
        {
            Grid.SuspendLayout();
            adjust_widths();
            Grid.ResumeLayout();
        }

        /// <summary>
        /// Ends the suspension begun in DataSource_ReloadStart after fitting columns to the new
        /// data and scrolling to the top.
        /// </summary>
        private void DataSource_ReloadComplete(object sender, EventArgs e)
        {
            adjust_widths();
            Grid.ScrollToBegin();
            Grid.ResumeLayout();
        }

        private void DataSource_ReloadStart(object sender, EventArgs e)
        {
            Grid.SuspendLayout();
        }

        /// <summary>
        /// Pairs with DataSource_StartDataChanging; the grid gets its after-change call before
        /// layout resumes.
        /// </summary>
        private void DataSource_FinishDataChanging(object sender, EventArgs e)
        {
            Grid.OnAfterChange();
            Grid.ResumeLayout();
        }

        private void DataSource_StartDataChanging(object sender, EventArgs e)
        {
            Grid.SuspendLayout();
            Grid.OnBeforeChange();
        }


        /// <summary>
        /// Rebuilt on every opening, so CustomiseMenu runs again each time.
        /// </summary>
        private void m_ctx_body_menu_Opening(object sender, CancelEventArgs e)
        {
            initCtxMenu();
        }

        private void customizeDataFormats()
        {
            foreach (
                var column in
                    Grid.Columns.Cast<DataGridViewColumn>().Where(
                        column =>
                        column.ValueType == typeof(DateTime) || column.ValueType == typeof(DateTime?)))
            {
                // "G" is the current culture's short date with long time.
                column.DefaultCellStyle.Format = "G";
            }
        }

        protected virtual void CustomiseMenu()
        {
            
        }

        protected void initCtxMenu()
        {
            // Clearing first keeps repeated calls from stacking items; CustomiseMenu entries
            // follow the three standard ones.
            m_ctx_body_menu.Items.Clear();

            m_ctx_body_menu.Items.Add(new ToolStripMenuItem(Resource.BasePage_initCtxMenu_Export_to_Excel___, null, (sender, args) =>
            {
                export2excel();
            }));

            m_ctx_body_menu.Items.Add(new ToolStripMenuItem(Resource.BasePage_initCtxMenu_Copy, null, (sender, args) =>
            {
                copy2clipboard();
            }, Keys.Control | Keys.C));

            m_ctx_body_menu.Items.Add(new ToolStripMenuItem(Resource.BasePage_initCtxMenu_Select_All, null, (sender, args) =>
            {
                Grid.SelectAll();
            }, Keys.Control | Keys.A));

            CustomiseMenu();
        }

        /// <summary>
        /// Writes the selected rows as UTF-16 text into memory and reads them back as one string,
        /// in SelectedRows order. With nothing selected the text is empty and the clipboard is left
        /// unchanged.
        /// </summary>
        private void copy2clipboard()
        {
            var  stm     =  new MemoryStream();
            var  writer  =  new StreamWriter(stm, Encoding.Unicode);


            write_content(writer, Grid.SelectedRows);

            writer.Flush();
            stm.Seek(0, SeekOrigin.Begin);
            var reader  =  new StreamReader(stm, Encoding.Unicode);
            
            var content  =  reader.ReadToEnd();
            if (!string.IsNullOrEmpty(content))
                Clipboard.SetText(content);
        }

        private void write_content(TextWriter writer, System.Collections.IEnumerable _rows)
        {
            foreach (DataGridViewRow row in _rows)
            {
                write_row(writer, row);
                writer.Write("\n");
            }
        }

        /// <summary>
        /// Each value is quoted and followed by a tab, the last cell included, and a null value
        /// gives "". For example, cells 5 and abc give "5", tab, "abc", tab.
        /// </summary>
        private void write_row(TextWriter writer, DataGridViewRow row)
        {
            foreach (DataGridViewCell cell in row.Cells)
            {
                writer.Write("\"{0}\"{1}", cell.Value, c_Delimiter);
            }
        }

        /// <summary>
        /// Header texts are written unquoted, each followed by a tab, then a newline.
        /// </summary>
        private void write_header(TextWriter writer)
        {
            foreach (DataGridViewColumn column in Grid.Columns)
            {
                writer.Write("{0}{1}", column.HeaderText, c_Delimiter);
            }
            writer.Write("\n");
        }

        /// <summary>
        /// Writes the header and all rows to a temporary path with a csv extension, then asks the
        /// shell to open it.
        /// </summary>
        private void export2excel()
        {
            var file_path  =  Path.ChangeExtension(Path.GetTempFileName(), "csv");

            // The writer is disposed before the file is opened, so all text is flushed and the
            // file is closed.
            using (var writer  =  new StreamWriter(File.OpenWrite(file_path), Encoding.Unicode))
            {
                write_header(writer);
                write_content(writer, Grid.Rows);
            }
            
            try
            {
                Process.Start(new ProcessStartInfo(file_path) {Verb = "Open"});
            }
            catch (Win32Exception)
            {
                // Mono cannot open a document by its shell; the desktop's handler opens it.
                Process.Start("xdg-open", "\"" + file_path + "\"");
            }
        }

        /// <summary>
        /// Paints selected cells with their normal background and draws a 2-pixel
        /// selection-coloured border on each side whose neighbour is not selected, so a selected
        /// block gets one outline. Header cells (index -1) and unselected cells keep default
        /// painting.
        /// </summary>
        void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            if (!Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                return;

            e.CellStyle.SelectionForeColor  =  e.CellStyle.ForeColor;

            e.PaintBackground(e.CellBounds, false);
            using (Pen selPen = new Pen(Grid.DefaultCellStyle.SelectionBackColor, 2))
            {
                // The edge test runs before the neighbour lookup, so index -1 is never read; the
                // bottom, left and right tests are guarded the same way with RowCount and
                // ColumnCount.
                if (0 >= e.RowIndex || !Grid.Rows[e.RowIndex - 1].Cells[e.ColumnIndex].Selected)
                {
                    Point p1 = e.CellBounds.Location;
                    p1.Offset(0, 1);
                    e.Graphics.DrawLine(selPen, p1, p1 + new Size(e.CellBounds.Width, 0));
                }

                if (Grid.RowCount == e.RowIndex + 1 || !Grid.Rows[e.RowIndex + 1].Cells[e.ColumnIndex].Selected)
                {
                    Point p2 = e.CellBounds.Location;
                    p2.Offset(0, e.CellBounds.Height - 1);
                    e.Graphics.DrawLine(selPen, p2, p2 + new Size(e.CellBounds.Width, 0));
                }

                if (0 >= e.ColumnIndex || !Grid.Rows[e.RowIndex].Cells[e.ColumnIndex - 1].Selected)
                {
                    Point p3 = e.CellBounds.Location;
                    p3.Offset(1, 0);
                    e.Graphics.DrawLine(selPen, p3, p3 + new Size(0, e.CellBounds.Height));
                }

                if (Grid.ColumnCount == e.ColumnIndex + 1 || !Grid.Rows[e.RowIndex].Cells[e.ColumnIndex + 1].Selected)
                {
                    Point p4 = e.CellBounds.Location;
                    p4.Offset(e.CellBounds.Width - 1, 0);
                    e.Graphics.DrawLine(selPen, p4, p4 + new Size(0, e.CellBounds.Height));
                }
            }
            //Paint all content of cell
            e.PaintContent(e.CellBounds);
            // Marks the cell as painted so the grid skips its own drawing.
            e.Handled = true;
        }

        /// <summary>
        /// Toggling autosize forces widths to be recomputed for the displayed cells. If their sum
        /// plus one is narrower than the grid, every column is scaled by one factor and truncated:
        /// in a 600-pixel grid, columns of 100 and 199 sum to 300, the factor is 2, and they become
        /// 200 and 398.
        /// </summary>
        private void adjust_widths()
        {
            Grid.AutoSizeColumnsMode  =  DataGridViewAutoSizeColumnsMode.None;
            Grid.AutoSizeColumnsMode  =  DataGridViewAutoSizeColumnsMode.DisplayedCells;

            var col_sum  =  Grid.Columns.Cast<DataGridViewColumn>().Sum(column => column.Width);
            col_sum     +=  1;
            if (col_sum < Grid.Width)
            {
                var scale = (double)Grid.Width/col_sum;
                foreach (DataGridViewColumn column in Grid.Columns)
                    column.Width  = (int) (column.Width*scale);
            }
        }

        /// <summary>
        /// Registration order fixes the saved position in WspPersistData, so pages must bind in the
        /// same order on every run.
        /// </summary>
        protected void BindCombo2Filter(ComboBox cb, IListFilter<string> _filter)
        {
            m_cb_binders.Add(new ListFilter2ComboBoxBinder(cb, _filter, this));
        }

        protected void BindDateTime2Filter(DateTimePicker from, DateTimePicker to, IDateTimeFilter _filter)
        {
            m_cb_binders.Add(new DateTimeFilter2DateTimePickerBinder(from, to, _filter, this));
        }

        /// <summary>
        /// Colours the column's background by the sign of the extracted value: negative gives red,
        /// zero or positive gives green, and null keeps the style's colour. For example, -3 is red
        /// and 0 is green.
        /// </summary>
        internal void MakeOpenPLColumn(string _column_name, TValueExtractor _exttr)
        {
            MakeColoredColumn(_column_name, cust_obj =>
            {
                var val = _exttr(cust_obj);
                if (val == null)
                    return Color.Empty;
                return 0 > val.Value ? Color.Red : Color.FromArgb(60, 158, 60);
            }, null);
        }



        internal void MakeColoredColumn(string _column_name, TColorForItem _bg_exttr, TColorForItem _fg_exttr)
        {
            // The named column must exist, since a missing name yields null here.
            Grid.Columns[_column_name].CellTemplate = new MyColoredDataGridViewTextBoxCell() { BGExtractor = _bg_exttr, FGExtractor = _fg_exttr };
        }

        internal void MakeColoredAllColumn(TColorForItem _bg_exttr, TColorForItem _fg_exttr)
        {
            // One template is shared by all columns; the grid clones it for each cell, and the
            // clone carries both extractors.
            var template = new MyColoredDataGridViewTextBoxCell() { BGExtractor = _bg_exttr, FGExtractor = _fg_exttr };
            foreach (DataGridViewColumn column in Grid.Columns)
            {
                column.CellTemplate = template;
            }
        }

        internal void FreezeColumns(params string[] _column_names)
        {
            // Names with no matching column are skipped.
            foreach (
                var column in
                    _column_names.Select(column_name => Grid.Columns[column_name]).Where(
                        column => column != null))
            {
                column.Frozen  =  true;
            }
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // The settings handler is detached even when disposing is false; other handlers and
            // the binders are released only on an explicit dispose.
            if (GridSettings.isPropertyChanged)
                GridSettings.PropertyChanged  -=  GridSettings_PropertyChanged;

            if (disposing)
            {
                if (DataSource != null)
                {
                    DataSource.StartDataChanging -= DataSource_StartDataChanging;
                    DataSource.FinishDataChanging -= DataSource_FinishDataChanging;
                    DataSource.ReloadStart -= DataSource_ReloadStart;
                    DataSource.ReloadComplete -= DataSource_ReloadComplete;
                }

                if (Grid != null)
                {
                    Grid.CellPainting -= dataGridView_CellPainting;
                    Grid.SizeChanged -= Grid_SizeChanged;
                }

                if (m_ctx_body_menu != null)
                    m_ctx_body_menu.Opening -= m_ctx_body_menu_Opening;
                    
                foreach(var b in m_cb_binders)
                    b.Dispose();
            }

            base.Dispose(disposing);
        }

        
        #endregion
    }
}
