using System;

namespace Google.Protobuf
{
    /// <summary>
    /// Basic operations shared by all serializable messages.
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// Merges into the current contents without clearing them: repeated fields append and
        /// singular fields overwrite.
        /// </summary>
        void MergeFrom(CodedInputStream input);

        void WriteTo(CodedOutputStream output);

        /// <summary>
        /// The byte count that WriteTo produces for the same contents.
        /// </summary>
        int CalculateSize();

        Google.Protobuf.Reflection.MessageDescriptor Descriptor { get; }
    }

    /// <summary>
    /// A strongly typed message that can be merged, compared and cloned.
    /// </summary>
    public interface IMessage<T> : IMessage, IEquatable<T>, IDeepCloneable<T> where T : IMessage<T>
    {
        void MergeFrom(T message);
    }
}
