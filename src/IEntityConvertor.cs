namespace ZendeDor.TradeManager
{
    using System;

    /// <summary>
    /// Конвертор object в T
    /// </summary>
    /// <typeparam name="T">Тип, к которому происходит конвертация</typeparam>
    internal interface IEntityConvertor<T>
        : IDisposable
    {
        /// <summary>
        /// Конвертор object в T
        /// </summary>
        /// <param name="_item">Объект, подлежащий конвертации в T</param>
        /// <returns>Объект типа T</returns>
        T ToEntity(Object _item);


        /// <summary>
        /// Значения, за возвращаемые из метода Values, которые будут использованы для
        /// заполнения списка доступных значений фильтра. При этом они обьявляются недоступными
        /// для выбора.
        /// </summary>
        Object[] All { get; }
    }
}
