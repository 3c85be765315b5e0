namespace Google.Protobuf
{
    /// <summary>
    /// A type that can produce a deep copy of itself.
    /// </summary>
    public interface IDeepCloneable<T>
    {
        /// <summary>
        /// The copy must share no mutable state with the original.
        /// </summary>
        T Clone();
    }
}
