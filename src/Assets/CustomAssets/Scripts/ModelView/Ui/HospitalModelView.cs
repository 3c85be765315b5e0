/*
 * Hospital window state made only of collections that callers fill: all and waiting ArmyInfo
 * entries as protobuf RepeatedFields, plus a selection list.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using Google.Protobuf;
using Google.Protobuf.Collections;


namespace Assets.CustomAssets.Scripts.ModelView.Ui {
    public class HospitalModelView : WindowModelViewBase {
        public RepeatedField<ArmyInfo> AllList = new RepeatedField<ArmyInfo>();
        public RepeatedField<ArmyInfo> WaitList = new RepeatedField<ArmyInfo>();
        /// <summary>
        /// The reference is readonly, but entries can still be added and removed.
        /// </summary>
        public readonly List<ArmyInfo> SelectList = new List<ArmyInfo>();
    }
}
