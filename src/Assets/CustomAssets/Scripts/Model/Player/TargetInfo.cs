/*
 * A mission target that wraps a ConditionType row from game data. SetData loads the row by id, and
 * the id, type and both parameters are read straight from it. IsFinish is a plain flag for callers
 * to set. Description builds localized text from the row's description key and fills in parameters
 * by condition type. The static GetDescription does the same for any condition id without a
 * TargetInfo.
 */
using System;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Unit.Pve;
using UFramework;
using UnityEngine;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Com.Albetro.Cod.Protocol;
using UnityEngine.EventSystems;
using Assets.CustomAssets.Scripts.Foundation.Utils;

namespace Assets.CustomAssets.Scripts.Model.Player
{
    public class TargetInfo
    {
        /// <summary>
        /// Null until SetData runs. Every property reads through it, so reading one earlier throws
        /// NullReferenceException.
        /// </summary>
        private ConditionType _conditionType;

        public int TargetInfoId
        {
            get
            {
                return ConditionType.Id;
            }
        }

        public TargetInfoType TargetInfoType
        {
            get
            {
                // The raw Type value is cast to the enum. A value that matches no switch case
                // below leaves the description as the raw key.
                return (TargetInfoType)ConditionType.Type;
            }
        }

        public bool IsFinish { get; set; }

        public ConditionType ConditionType
        {
            get
            {
                return _conditionType;
            }
        }

        public int Param1
        {
            get
            {
                return ConditionType.Param1;
            }
        }

        public int Param2
        {
            get
            {
                return ConditionType.Param2;
            }
        }

        public void SetData(int id)
        {
            _conditionType = GdsManager.Instance.GetGds<GdsConditionType>().GetItemById(id);
        }

        public static string GetDescription(int id)
        {
            ConditionType conditionType = GdsManager.Instance.GetGds<GdsConditionType>().GetItemById(id);
            // Default result when the type has no case: the description key itself, not localized.
            string des = conditionType.Descript;
            switch ((TargetInfoType)conditionType.Type)
            {
                case TargetInfoType.CompleteMission:
                    des = LangUtil.GetString(des);
                    break;
                case TargetInfoType.AlliesSurvival:
                    des = LangUtil.GetString(des);
                    break;
                case TargetInfoType.MissionTime:
                    // Param1 is the single format argument.
                    des = LangUtil.GetString(des, conditionType.Param1.ToString());
                    break;
                case TargetInfoType.ProtectUnit:
                    Monster hm = GdsManager.Instance.GetGds<GdsMonster>().GetItemById(conditionType.Param1);
                    // Param1 is a monster id, and its localized name is the first argument. Param2
                    // is divided by 1000 with integer division, so 15500 becomes "15".
                    des = LangUtil.GetString(des, LangUtil.GetString(hm.Name), (conditionType.Param2 / 1000).ToString());
                    break;
                case TargetInfoType.KillUnit:
                    Monster monster = GdsManager.Instance.GetGds<GdsMonster>().GetItemById(conditionType.Param1);
                    // The localized monster name, then Param2 unchanged as the count.
                    des = LangUtil.GetString(des, LangUtil.GetString(monster.Name), conditionType.Param2.ToString());
                    break;
            }

            return des;
        }

        /// <summary>
        /// Same rules as GetDescription, applied to the row loaded by SetData.
        /// </summary>
        public string Description()
        {
            string des = ConditionType.Descript;
            switch (TargetInfoType)
            {
                case TargetInfoType.CompleteMission:
                    des = LangUtil.GetString(des);
                    break;
                case TargetInfoType.AlliesSurvival:
                    des = LangUtil.GetString(des);
                    break;
                case TargetInfoType.MissionTime:
                    des = LangUtil.GetString(des, _conditionType.Param1.ToString());
                    break;
                case TargetInfoType.ProtectUnit:
                    Monster hm = GdsManager.Instance.GetGds<GdsMonster>().GetItemById(_conditionType.Param1);
                    des = LangUtil.GetString(des, LangUtil.GetString(hm.Name), (_conditionType.Param2 / 1000).ToString());
                    break;
                case TargetInfoType.KillUnit:
                    Monster monster = GdsManager.Instance.GetGds<GdsMonster>().GetItemById(_conditionType.Param1);
                    des = LangUtil.GetString(des, LangUtil.GetString(monster.Name), _conditionType.Param2.ToString());
                    break;
            }

            return des;
        }
    }
}
