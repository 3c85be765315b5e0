using System.Text;

namespace Com.Albetro.Cod.Protocol
{
    /// <summary>
    /// The client's own figures of a member of the gift money activity, which the activity's
    /// window works out from the member's reasons; they are not sent on the wire.
    /// </summary>
    public sealed partial class GiftMoneyActivityMember
    {
        public StringBuilder Desc { get; set; }

        public int NumGift { get; set; }

        /// <summary>
        /// The member's name, with the abbreviation it is bound to when asked for.
        /// </summary>
        public string GetShowName(bool needBind)
        {
            return needBind ? string.Format("{0}({1})", Static.Name, Static.Abbreviation) : Static.Name;
        }

        /// <summary>
        /// One line of the activity's results: the member and the votes it got.
        /// </summary>
        public string GetResult()
        {
            return string.Format("{0}({1}): {2}", Static.Name, Static.Abbreviation, VotedCount);
        }
    }
}
