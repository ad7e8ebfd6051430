// Stand-in for the CustomControls library's grid, which no registry serves: a DataGridView bound
// to the source that a page hands it, whose column layout can be saved and restored.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace CustomControls
{
    public class DataGridViewControl : DataGridView
    {
        /// <summary>
        /// A saved column layout: each column's name, position, width and visibility.
        /// </summary>
        [Serializable]
        public sealed class ColumnsData
        {
            public string[] Names;
            public int[] DisplayIndexes;
            public int[] Widths;
            public bool[] Visible;
        }

        /// <summary>
        /// A text column whose rows take the cells of a new template at once.
        /// </summary>
        private sealed class Column : DataGridViewTextBoxColumn
        {
            public override DataGridViewCell CellTemplate
            {
                get { return base.CellTemplate; }
                set
                {
                    base.CellTemplate = value;
                    var source = DataGridView == null ? null : DataGridView.DataSource as BindingSource;
                    if (source != null)
                        source.ResetBindings(false);
                }
            }
        }

        private int m_first_shown_row = -1;

        public ContextMenuStrip Menu { get; set; }

        /// <summary>
        /// Binds the grid; a column for each shown property of the rows, named after it. The
        /// columns are made here once, so binding again keeps their settings.
        /// </summary>
        public void Initialize(object source)
        {
            AutoGenerateColumns = false;
            Columns.Clear();
            foreach (PropertyDescriptor property in ListBindingHelper.GetListItemProperties(source))
                Columns.Add(new Column
                {
                    Name = property.Name, DataPropertyName = property.Name,
                    HeaderText = property.DisplayName, ValueType = property.PropertyType
                });
            DataSource = source;
        }

        public ColumnsData PersistData
        {
            get
            {
                var columns = Columns.Cast<DataGridViewColumn>().ToArray();
                return new ColumnsData
                {
                    Names = columns.Select(c => c.Name).ToArray(),
                    DisplayIndexes = columns.Select(c => c.DisplayIndex).ToArray(),
                    Widths = columns.Select(c => c.Width).ToArray(),
                    Visible = columns.Select(c => c.Visible).ToArray()
                };
            }
            set
            {
                var order = new List<DataGridViewColumn>();
                foreach (var i in Enumerable.Range(0, value.Names.Length).OrderBy(i => value.DisplayIndexes[i]))
                {
                    var column = Columns[value.Names[i]];
                    if (column == null)
                        continue;
                    column.Width = value.Widths[i];
                    column.Visible = value.Visible[i];
                    order.Add(column);
                }
                for (int p = 0; p < order.Count; ++p)
                {
                    order[p].DisplayIndex = p;
                    // Mono leaves a column behind the one in its place when that one comes first in
                    // the collection: that one moves to the end then.
                    if (order[p].DisplayIndex != p)
                        Columns.Cast<DataGridViewColumn>().Single(c => c.DisplayIndex == p).DisplayIndex = Columns.Count - 1;
                }
            }
        }

        public void ScrollToBegin()
        {
            if (RowCount > 0)
                FirstDisplayedScrollingRowIndex = 0;
        }

        public void OnBeforeChange()
        {
            m_first_shown_row = FirstDisplayedScrollingRowIndex;
        }

        public void OnAfterChange()
        {
            if (m_first_shown_row >= 0 && m_first_shown_row < RowCount)
                FirstDisplayedScrollingRowIndex = m_first_shown_row;
        }
    }
}
