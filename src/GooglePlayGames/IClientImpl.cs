/*
 * Internal boundary for platform-specific Play Games work: configuration, token clients, player
 * stats and popup placement. Player stats arrive later through a callback that carries a status
 * code, not as a return value.
 */
using System;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(
            System.IntPtr apiClientPtr,
            System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats>
                callback);

        void SetGravityForPopups(IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);

    }
}
