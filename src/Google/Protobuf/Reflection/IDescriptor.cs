namespace Google.Protobuf.Reflection
{
    /// <summary>
    /// Common members of all descriptors.
    /// </summary>
    public interface IDescriptor
    {
        string Name { get; }

        /// <summary>
        /// Package-qualified, unlike Name, so same-named types in different packages stay distinct.
        /// </summary>
        string FullName { get; }

        FileDescriptor File { get; }
    }
}
