/*
 * Hospital window data read mostly from PlayerModel.PlayerData: the wounded-soldier map, its total
 * count, the number of treatment queues with work left, and the hospital capacity. Each of these
 * is computed again on every call.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using UFramework;

public class HospitalNewModelView : WindowModelViewBase
{
    public Dictionary<int ,ArmyInfo> AllList { get; set; }

    /// <summary>
    /// Counts treatment queues whose LeftCount is above zero. Example: LeftCount values 3, 0 and 1
    /// give 2.
    /// </summary>
    public int NumLeftTreatQue
    {
        get
        {
            var count = 0;
            foreach (var kv in PlayerModel.PlayerData.MapHospitalTreatQue)
            {
                if (kv.Value.LeftCount > 0)
                {
                    count++;
                }
            }

            return count;
        }
    }
    
    public RepeatedField<ArmyInfo> WaitList = new RepeatedField<ArmyInfo>();
    public readonly List<ArmyInfo> SelectList = new List<ArmyInfo>();

    public void Awake()
    {

    }

    public Dictionary<int ,ArmyInfo> GetAllList()
    {
        // When the player's map is null, the last stored AllList is returned, which is null if a
        // map was never seen.
        if (PlayerModel.PlayerData.MapHospitalSoldier!=null)
        {
            AllList = PlayerModel.PlayerData.MapHospitalSoldier;
        }

        return AllList;
    }

    /// <summary>
    /// Sums Count over the hospital soldier map and returns 0 when the map is null. For example,
    /// counts 10 and 5 give 15.
    /// </summary>
    public int GetTotalWounded()
    {
        var total = 0;
       
        if (PlayerModel.PlayerData.MapHospitalSoldier!=null)
        {
            foreach (var kv in PlayerModel.PlayerData.MapHospitalSoldier)
            {
                total += kv.Value.Count;
            }
        }

        return total;
    }
    
    public long GetHospitalCapacity()
    {
        return PlayerModel.PlayerData.GetHospitalCapacity();
    }
    
    public void Start()
    {
        
    }

    public void OnDestroy()
    {
        
    }
}
