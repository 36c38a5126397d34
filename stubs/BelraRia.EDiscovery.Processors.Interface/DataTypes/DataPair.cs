// Stand-in for the platform's key/value pair (Processors.Interface.DataTypes).
namespace BelraRia.EDiscovery.Processors.Interface.DataTypes
{
    public class DataPair<TKey, TValue>
    {
        public DataPair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; }
        public TValue Value { get; }
    }
}
