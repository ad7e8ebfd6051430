/*
 * Declares a delegate that turns an entity into its string form.
 */
namespace ZendeDor.TradeManager.Binding
{
    internal delegate string EntityAsString<TEntity>(TEntity _entity);
}
