/*
 * Colours grid text cells per row: two delegates map the row's bound item to a background and a
 * foreground colour, which are applied to the style just before the value is formatted. Clone
 * copies both delegates, so a template given to a column passes them to every cell the grid
 * creates from it.
 */
namespace ZendeDor.TradeManager.Binding.DataGridCustoms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class MyColoredDataGridViewTextBoxCell : DataGridViewTextBoxCell
    {

        public TColorForItem BGExtractor { get; set; }
        public TColorForItem FGExtractor { get; set; }

        public override object Clone()
        {
            MyColoredDataGridViewTextBoxCell  result  =  (MyColoredDataGridViewTextBoxCell)base.Clone();
            result.BGExtractor  =  BGExtractor;
            result.FGExtractor  =  FGExtractor;

            return result;
        }

        /// <summary>
        /// Color.Empty from a delegate leaves that colour unchanged. A SystemException from either
        /// delegate is swallowed, colours already set are kept, and formatting continues.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
                                                    TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            var    cell  =  DataGridView[OwningColumn.Index, rowIndex];

            try
            {
                if (BGExtractor != null)
                {
                    Color bgcolor = BGExtractor(cell.OwningRow.DataBoundItem);
                    if (bgcolor != Color.Empty)
                        cellStyle.BackColor = bgcolor;
                }

                if (FGExtractor != null)
                {
                    Color fgcolor = FGExtractor(cell.OwningRow.DataBoundItem);
                    if (fgcolor != Color.Empty)
                        cellStyle.ForeColor = fgcolor;
                }
            }
            catch (SystemException )
            {
            }


            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }
    }
}
