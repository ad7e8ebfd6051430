using System.Drawing;

namespace ZendeDor.TradeManager.Binding.DataGridCustoms
{
    /// <summary>
    /// Делегат определения цвета фона по значению item из таблицы.
    /// </summary>
    /// <param name="item">Значение ячейки таблицы</param>
    /// <returns>Цвет фона</returns>
    internal delegate Color TColorForItem(object item);
}
