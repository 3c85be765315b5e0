/*
 * Queues PVP battle requests and computes them locally, one at a time. LateUpdate runs
 * ResolvePvpBattle once per frame while the list is non-empty, so at most one request is processed
 * per frame.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using BattleLogic;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UFramework;

namespace Assets.CustomAssets.Scripts.Model.World
{
    public class BattleRequest
    {
        /// <summary>
        /// 0-等待  1-处理中  2-结束
        /// </summary>
        public int State;

        public ReqBattleInfo Data;
    }

    public class PvpBattleResolver : Singleton<PvpBattleResolver>
    {
        // pvp列表
        public readonly List<BattleRequest> AllBattleRequests = new List<BattleRequest>();

        private void Start()
        {
        }

        private void OnBattleRequest(byte[] data)
        {
            AllBattleRequests.Add(new BattleRequest()
            {
                State = 0
            });
        }

        private void ResolvePvpBattle()
        {
            // Takes the first waiting entry in list order and marks it in progress before running
            // the battle.
            var request = AllBattleRequests.Find(item => item.State == 0);
            if (request == null) return;

            request.State = 1;
            var proto = request.Data;
            var dt = System.DateTime.Now.Ticks;
            
            // A fresh BattleService is built for each request from the shared config manager.
            var pvpService = new BattleService(GdsManager.Instance);

            pvpService.InitWithProtobuf(proto);

            pvpService.RunStandalone(false);

            var record = pvpService.ResultData;
            record.BattleId = proto.BattleId;
            
            // DateTime ticks are 100 nanoseconds, so dividing by 10000 yields milliseconds; 25000
            // ticks log 2.5ms.
            var dt2 = System.DateTime.Now.Ticks - dt;
            Debug.Log("############# calculate for : " + (dt2 * 1.0f / 10000) + "ms ##############");

            // The service is released before the request is marked finished and removed from the
            // queue.
            pvpService.Release();
            
            request.State = 2;
            AllBattleRequests.Remove(request);
        }

        private void LateUpdate()
        {
            if (AllBattleRequests.Count > 0)
            {
                ResolvePvpBattle();
            }
        }
    }
}
