/*
 * Keeps a connection alive by sending a numbered heartbeat request every _interval seconds from a
 * coroutine. It disconnects once no reply has come for ten intervals. Start resets the counters
 * and launches the loop, each reply calls ResetTimeout to move _lastTime forward, and Stop only
 * sets a flag that the loop checks after its current wait.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using Google.Protobuf;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Network.Socket
{
    public class HeartBeatService
    {
        int _interval; // 心跳频率，单位是秒
        int _timeout; // 等待心跳回应的超时时间，单位是ms
        DateTime _lastTime;
        PomeloClient _pc;
        int _hbId;
        bool _stop;

        public HeartBeatService(int interval, PomeloClient pc)
        {
            _interval = interval;
            _pc = pc;
            _hbId = 0;
            _stop = false;
        }

        // 期望重置超时时间
        internal void ResetTimeout()
        {
            _timeout = 0;
            _lastTime = DateTime.Now;
        }

        private bool SendHeartBeat()
        {
            TimeSpan span = DateTime.Now - _lastTime;
            _timeout = (int)span.TotalMilliseconds;
            // Compares the milliseconds since the last reply against ten intervals: with _interval
            // 5 the limit is 50000 ms. Before the first reply, _lastTime is the moment Start ran.
            if (_timeout > _interval * 10 * 1000)
            {
                // 心跳已经超时，关闭连接
                _pc.Disconnect();
                Stop();

                Utility.UtilityStopCoroutine(HeartBeatCoroutine());
                return false;
            }
            ReqHeartBeat req = new ReqHeartBeat()
            {
                Id = ++_hbId,
            };
            _pc.Request(CmdType.ReqHeartBeat, req, HeartBeartCallback, null);
            return true;
        }

        void HeartBeartCallback(byte[] obj)
        {
            var hb = ResHeartBeat.Parser.ParseFrom(obj);
            // A mismatched id only logs a warning; every reply still resets the timeout.
            if (hb.Id != _hbId)
            {
                Debug.LogWarning("HeartBeat Id is not match. client hbId: " + _hbId + " server hbId: " + hb.Id);
            }
            ResetTimeout();
        }

        public void Start()
        {
            _timeout = 0;
            _hbId = 0;
            _lastTime = DateTime.Now;
            _stop = false;
            Utility.UtilityStartCoroutine(HeartBeatCoroutine());
        }

        IEnumerator HeartBeatCoroutine()
        {
            while (!_stop)
            {
                var b = SendHeartBeat();
                if (!b)
                {
                    // Returning false ends the loop at once instead of waiting out another
                    // interval.
                    break;
                }
                yield return new WaitForSeconds(_interval);
            }
            yield return null;
        }

        public void Stop()
        {
            _hbId = 0;
            _stop = true;
        }
    }
}
