namespace Com.Albetro.Cod.Protocol
{
    /// <summary>
    /// The client's own times of a march, in server milliseconds; they are not sent on the wire.
    /// </summary>
    public sealed partial class MarchInfo
    {
        public long StartTime { get; set; }

        public long EndTime { get; set; }
    }
}
