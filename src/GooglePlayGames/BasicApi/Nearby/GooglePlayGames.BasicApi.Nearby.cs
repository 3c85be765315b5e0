namespace GooglePlayGames.BasicApi.Nearby
{

    /**
     * <summary>A listener which listens for messages from other players in an application.</summary>
     */
    public interface IMessageListener
    {

        /**
         * <summary>Called when a new message is received.</summary>
         * <param name="remoteEndpointId"> ID of the endpoint that published this message. </param>
         * <param name="data"> The contents of the message. </param>
         * <param name="isReliableMessage"> Whether or not this message was sent reliably. </param>
         */
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /**
         * <summary>Called when the message sender becomes disconnected.</summary>
         * <param name="remoteEndpointId"> ID of the endpoint that is no longer connected. </param>
         */
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

    /**
     * <summary>
     * A listener which listens for addition or removal from endpoint discovery.
     * </summary>
     */
    public interface IDiscoveryListener
    {

        /**
         * <summary>Called when an endpoint is discovered.</summary>
         * <param name="discoveredEndpoint"> Discovered endpoint. </param>
         */
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /**
         * <summary>Called when an endpoint is lost.</summary>
         * <param name="lostEndpointId"> ID of the endpoint that is no longer discoverable. </param>
         */
        void OnEndpointLost(string lostEndpointId);
    }

}
