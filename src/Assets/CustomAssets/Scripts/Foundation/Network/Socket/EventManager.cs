/*
 * Keeps the callbacks that route server traffic: success and error handlers keyed by request id,
 * and lists of listeners keyed by CmdType for pushed messages. The Add methods register handlers
 * and the Invoke methods look them up and call them. Id-keyed handlers are not removed after they
 * run, so an id that is used again reaches whichever handler was stored last.
 */
using System;
using System.Collections.Generic;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Network.Socket
{
    public class EventManager
    {
        Dictionary<int, Action<byte[]>> _okCallBackMap;

        Dictionary<int, Action<int>> _errorCallbackMap;

        Dictionary<CmdType, List<Action<byte[]>>> _eventMap = null;

        public EventManager()
        {
            _okCallBackMap = new Dictionary<int, Action<byte[]>>();
            _errorCallbackMap = new Dictionary<int, Action<int>>();
            _eventMap = new Dictionary<CmdType, List<Action<byte[]>>>();
        }

        /// <summary>
        /// Ids of zero or below and null callbacks are ignored without notice. A second callback
        /// for the same id replaces the first.
        /// </summary>
        public void AddOkCallBack(int id, Action<byte[]> callback)
        {
            if (id > 0 && callback != null)
                _okCallBackMap[id] = callback;
        }

        public void AddErrorCallBack(int id, Action<int> callback)
        {
            if (id > 0 && callback != null)
                _errorCallbackMap[id] = callback;
        }

        public void InvokeCallBack(int id, byte[] data)
        {
            if (!_okCallBackMap.ContainsKey(id))
            {
                return;
            }
            _okCallBackMap[id].Invoke(data);
        }

        /// <summary>
        /// Returns false when no handler is registered for the id, so the caller can tell whether
        /// the error code was handled.
        /// </summary>
        public bool InvokeErrorCallBack(int id, int data)
        {
            if (!_errorCallbackMap.ContainsKey(id))
                return false;

            _errorCallbackMap[id].Invoke(data);
            return true;
        }

        /// <summary>
        /// A duplicate callback is added again and so runs twice per event; RemoveOnEvent takes
        /// one registration away.
        /// </summary>
        public void AddOnEvent(CmdType eventName, Action<byte[]> callback)
        {
            List<Action<byte[]>> ccdaList;
            if (_eventMap.TryGetValue(eventName, out ccdaList))
            {
                ccdaList.Add(callback);
            }
            else
            {   
                ccdaList = new List<Action<byte[]>>();
                ccdaList.Add(callback);
                _eventMap.Add(eventName, ccdaList);
            }
        }

        /// <summary>
        /// Removes one matching registration. The list stays in the map even when it becomes empty,
        /// and InvokeOnEvent then simply has no listeners to call.
        /// </summary>
        public void RemoveOnEvent(CmdType eventName, Action<byte[]> callback)
        {
            List<Action<byte[]>> ccdaList;
            if (_eventMap.TryGetValue(eventName, out ccdaList))
            {
                ccdaList.Remove(callback);
            }
        }

        public void InvokeOnEvent(CmdType typeId, byte[] msg)
        {
            if (!_eventMap.ContainsKey(typeId))
                return;

                List<Action<byte[]>> messageList = _eventMap[typeId];
                // Listeners run in registration order. A listener that adds or removes a listener
                // for this same type while it runs changes the list inside the foreach, and List
                // then throws InvalidOperationException.
                foreach (Action<byte[]> callback in messageList)
                {
                   callback.Invoke(msg);
                }
            }
        }
    }
