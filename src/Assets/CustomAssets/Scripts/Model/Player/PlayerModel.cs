/*
 * A static gate for the player's data. One shared PlayerData instance is returned only once the
 * public IsPlayerDataReady flag is true; before that, reading it throws.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.Player
{
    public class PlayerModel
    {
        public static bool IsPlayerDataReady;
        private static readonly PlayerData PlayerDataField = new PlayerData();
        public static PlayerData PlayerData
        {
            get
            {
                if (!IsPlayerDataReady)
                {
                    // Callers such as PaymentManager.StartPayment hit this if they run before data
                    // loading sets the flag.
                    throw new Exception("PlayerData is not ready!");
                }
                return PlayerDataField;
            }
        }
    }
}
