namespace ZendeDor.TradeManager.Binding.DataGridCustoms
{
    /// <summary>
    /// делегат получения double из объекта, хранящегося в ячейке таблицы
    /// </summary>
    /// <param name="item">объект, хранящийся в ячейке</param>
    /// <returns>значение ячейки</returns>
    internal delegate double? TValueExtractor(object item);
}
