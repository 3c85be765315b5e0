namespace Google.Protobuf
{
    /// <summary>
    /// A message that supplies its own text for diagnostic output.
    /// </summary>
    public interface ICustomDiagnosticMessage : IMessage
    {
        /// <summary>
        /// Its text replaces the JSON that diagnostic formatting would otherwise produce.
        /// </summary>
        string ToDiagnosticString();
    }
}
