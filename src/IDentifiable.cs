namespace ZendeDor.TradeManager
{
    /// <summary>
    /// An entity known by the ID that its data source keys it by.
    /// </summary>
    public interface IDentifiable
    {
        string ID { get; }
    }

    /// <summary>
    /// An entity built from one of the platform's items, which it hands back for commands.
    /// </summary>
    public interface INativeObject
    {
        object Object { get; }
    }
}
