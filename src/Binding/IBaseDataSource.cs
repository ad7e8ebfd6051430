namespace ZendeDor.TradeManager.Binding
{
    /// <summary>
    /// Базовыый интерфейс для доступа к источникам данных
    /// </summary>
    public interface IBaseDataSource
    {
        /// <summary>
        /// Вернуть объект, со стиками котого работают мен.
        /// </summary>
        object DataBindingObject { get; }
    }
}
