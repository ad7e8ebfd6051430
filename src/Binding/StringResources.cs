/*
 * Supplies the localised "All" entry and tests a string against it by ordinal equality.
 */
namespace ZendeDor.TradeManager.Binding
{
    internal static class StringResources
    {
        public static string AllValue
        {
            get { return Resource.StringResources_AllValue_All; }
        }

        public static bool IsAllValue(string _val)
        {
            return AllValue == _val;
        }
    }
}
