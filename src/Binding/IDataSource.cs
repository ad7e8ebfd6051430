using System;
using System.Windows.Forms;

namespace ZendeDor.TradeManager.Binding
{
    /// <summary>
    /// Если источник данных для Grid реализуетт данный интерфейс, то он
    /// оповещается о событиях загрузки данных. Интересно в момент старта
    /// загрузки так как в этот момент можно отключить Grid или записать 
    /// его состояние, после загрузки существенного объема данных импротировать
    /// то сотояние в новым испоьзуемые данные, для того чтобы пользователи не 
    /// думали, что произошло что-то непоправимое и пошли долбить по кнопкам.
    /// </summary>
    public interface IDataSource
        : IBaseDataSource
    {
        /// <summary>
        /// Событие начала разбора новых данных
        /// </summary>
        event EventHandler StartDataChanging;
        /// <summary>
        /// Событие завершения обработки данных
        /// </summary>
        event EventHandler FinishDataChanging;
		/// <summary>
        /// Событие начала загрузки данных.
        /// Используетмя для подготовки данных к перезагрузку
        /// </summary>
        event EventHandler ReloadStart;
        /// <summary>
        /// Событие загрузки данных.
        /// Используетмя для завершения подготовки данных к перезагрузку
        /// </summary>
        event EventHandler ReloadComplete;
    }
}
