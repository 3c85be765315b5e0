/*
 * Base behaviour that hooks EventChangeState to the activity-change event in Awake and unhooks it
 * in OnDestroy; subclasses override the empty handler.
 */
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Google.Protobuf;
using UnityEngine;

public class ActivityEntranceItem : MonoBehaviour
{
    protected virtual void Awake()
    {
        EventHelper.OnHandleChangeActivity += EventChangeState;
    }
        
    protected virtual void OnDestroy()
    {
        EventHelper.OnHandleChangeActivity -= EventChangeState;
    }
        

    protected virtual void EventChangeState(int cmd,IMessage activity)
    {
            
    }
}
