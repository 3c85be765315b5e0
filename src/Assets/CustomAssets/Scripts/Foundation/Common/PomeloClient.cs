using System;
using System.Collections;
using System.Net.Sockets;
using System.Threading.Tasks;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using Google.Protobuf;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Common
{
    /// <summary>
    /// The game's connection to its server, first the ticket server, then the game server.
    /// A request carries a number that its reply comes back with; a notify has number 0 and no
    /// reply; a push comes with number 0 and goes to the handlers of its command type. Replies,
    /// pushes and state changes all reach the game on the main thread.
    /// </summary>
    public class PomeloClient : NoObjSingleton<PomeloClient>
    {
        private const float ConnectTimeoutSeconds = 10;
        private const int HeartBeatIntervalSeconds = 5;

        public static event Action<NetWorkState> NetWorkStateChangedEvent;

        /// <summary>
        /// An error reply to a request that has no error callback.
        /// </summary>
        public static event Action<ResultCode> NetMsgErrorEvent;

        public bool GameServerLogining { get; set; }

        public bool TicketServerLogining { get; set; }

        private readonly EventManager _eventManager = new EventManager();
        private Transporter _transporter;
        private HeartBeatService _heartBeatService;
        private int _requestId;

        /// <summary>
        /// Drops the current connection, if any, without a Disconnected event, and connects to the
        /// given server. The outcome is a Connected, Error or Timeout event.
        /// </summary>
        public void InitClient(string host, int port, Action callback = null)
        {
            Close();
            Utility.UtilityStartCoroutine(Connect(host, port, callback));
        }

        public void Login(CmdType cmdType, IMessage msg, Action<byte[]> callback)
        {
            Request(cmdType, msg, callback);
        }

        public void Request(CmdType cmdType, IMessage msg, Action<byte[]> okCallback, Action<int> errorCallback = null)
        {
            var id = ++_requestId;
            _eventManager.AddOkCallBack(id, okCallback);
            _eventManager.AddErrorCallBack(id, errorCallback);
            Send(cmdType, id, msg);
        }

        public void Notify(CmdType cmdType, IMessage msg)
        {
            Send(cmdType, 0, msg);
        }

        public void On(CmdType cmdType, Action<byte[]> handler)
        {
            _eventManager.AddOnEvent(cmdType, handler);
        }

        public void Off(CmdType cmdType, Action<byte[]> handler)
        {
            _eventManager.RemoveOnEvent(cmdType, handler);
        }

        public void StartHeartBeatService()
        {
            StopHeartBeatService();
            _heartBeatService = new HeartBeatService(HeartBeatIntervalSeconds, this);
            _heartBeatService.Start();
        }

        public void Disconnect()
        {
            if (_transporter == null)
            {
                return;
            }
            Close();
            Utility.SafePostEvent(NetWorkStateChangedEvent, NetWorkState.Disconnected);
        }

        private IEnumerator Connect(string host, int port, Action callback)
        {
            var client = new TcpClient();
            var connecting = Task.Run(() => client.Connect(host, port));
            var deadline = Time.realtimeSinceStartup + ConnectTimeoutSeconds;
            while (!connecting.IsCompleted && Time.realtimeSinceStartup < deadline)
            {
                yield return null;
            }
            var state = !connecting.IsCompleted ? NetWorkState.Timeout
                : connecting.IsFaulted ? NetWorkState.Error : NetWorkState.Connected;
            if (state != NetWorkState.Connected)
            {
                client.Close();
                Utility.SafePostEvent(NetWorkStateChangedEvent, state);
                yield break;
            }
            _transporter = new Transporter(client, Receive, OnClosed);
            Utility.SafePostEvent(NetWorkStateChangedEvent, state);
            Utility.SafePostEvent(callback);
        }

        private void Send(CmdType cmdType, int id, IMessage msg)
        {
            if (_transporter != null)
            {
                _transporter.Send(new CmdWrapper { CmdType = cmdType, CmdNumber = id, CmdData = msg.ToByteString() });
            }
        }

        private void Receive(CmdWrapper cmd)
        {
            var data = cmd.CmdData.ToByteArray();
            if (cmd.CmdNumber == 0)
            {
                _eventManager.InvokeOnEvent(cmd.CmdType, data);
            }
            else if (cmd.ResultCode == ResultCode.Success)
            {
                _eventManager.InvokeCallBack(cmd.CmdNumber, data);
            }
            else if (!_eventManager.InvokeErrorCallBack(cmd.CmdNumber, (int)cmd.ResultCode))
            {
                Utility.SafePostEvent(NetMsgErrorEvent, cmd.ResultCode);
            }
        }

        private void OnClosed()
        {
            _transporter = null;
            StopHeartBeatService();
            Utility.SafePostEvent(NetWorkStateChangedEvent, NetWorkState.Disconnected);
        }

        private void Close()
        {
            StopHeartBeatService();
            if (_transporter != null)
            {
                _transporter.Close();
                _transporter = null;
            }
        }

        private void StopHeartBeatService()
        {
            if (_heartBeatService != null)
            {
                _heartBeatService.Stop();
                _heartBeatService = null;
            }
        }
    }
}
