namespace ZendeDor.TradeManager
{
    /// <summary>
    /// Интерфейс предназначен для передачи запроса на применение фильтров
    /// </summary>
    internal interface IFilterApplier
    {
        /// <summary>
        /// Применить фильтры
        /// </summary>
        /// <param name="sync">True - синхронно, false - асинхронно</param>
        void Apply(bool sync);
    }
}
