using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{

    /**
     * <summary>Event visibility</summary>
     */
    public enum EventVisibility
    {
        /// <summary>
        /// Starts at 1, so default(EventVisibility) is 0 and names neither Hidden nor Revealed.
        /// </summary>
        Hidden = 1,
        Revealed = 2
    }

    /**
     * <summary>Event related functions.</summary>
     */
    public interface IEventsClient
    {

        /**
         * <summary>Loads a list of events.</summary>
         * <param name="callback">A callback to invoke after events are loaded.</param>
         *
         * <param name="source">Where to load events from (cache, network, etc.)</param>
         */
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /**
         * <summary>Loads an event.</summary>
         * <param name="callback">A callback to invoke after the event is loaded.</param>
         *
         * <param name="eventId">The ID of the event to load.</param>
         * <param name="source">Where to load the event from (cache, network, etc.)</param>
         */
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /**
         * <summary>Increments the specified event.</summary>
         * <remarks>
         *     If the client does not have information about the event (for example, if <see cref="FetchAllEvents" />
         *     and <see cref="FetchEvent" /> were not called), any increment will be accepted by this method, but the success or
         *     failure of this call will not be reported.
         * </remarks>
         * <param name="eventId">The ID of the event to increment.</param>
         * <param name="stepsToIncrement">The number of steps to increment by (must be positive).</param>
         */
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
