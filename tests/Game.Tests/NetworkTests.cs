/*
 * Exercises PomeloClient against a local GameServer.Server and a listener that never replies,
 * covering requests and replies, routing of error results, pushes, server time and the heartbeat.
 * The constructor subscribes OnStateChanged to the static state event, so _state follows the
 * client's latest state, then starts the server. Dispose unsubscribes, disconnects the shared
 * client singleton and stops the server. Each test pumps frames with the unqualified RunUntil
 * until a callback has run or the state has changed.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Com.Albetro.Cod.Protocol;
using GameServer;
using UnityEngine;
using Xunit;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using static Game.Tests.Frames;

namespace Game.Tests
{
    public class NetworkTests : IDisposable
    {
        private readonly Server _server = new Server(0, Path.Combine(AppContext.BaseDirectory, "player.json"));
        /// <summary>
        /// Null until the client reports its first state change.
        /// </summary>
        private NetWorkState? _state;

        public NetworkTests()
        {
            PomeloClient.NetWorkStateChangedEvent += OnStateChanged;
            _server.Start();
        }

        public void Dispose()
        {
            PomeloClient.NetWorkStateChangedEvent -= OnStateChanged;
            NoObjSingleton<PomeloClient>.Instance.Disconnect();
            _server.Stop();
        }

        [Fact]
        public void HeartBeatRequestIsAnsweredOnTheMainThread()
        {
            var client = Connect(_server.Port);
            ResHeartBeat reply = null;
            var thread = 0;

            client.Request(CmdType.ReqHeartBeat, new ReqHeartBeat { Id = 7 }, data =>
            {
                reply = ResHeartBeat.Parser.ParseFrom(data);
                // The thread is recorded to check where callbacks run.
                thread = Environment.CurrentManagedThreadId;
            });

            Assert.True(RunUntil(() => reply != null));
            Assert.Equal(7, reply.Id);
            // The callback ran on the same thread that pumps frames.
            Assert.Equal(Environment.CurrentManagedThreadId, thread);
        }

        [Fact]
        public void ErrorResultGoesToTheErrorCallbackElseToNetMsgErrorEvent()
        {
            var client = Connect(_server.Port);
            int? errorCode = null;
            ResultCode? posted = null;
            Action<ResultCode> onError = code => posted = code;
            PomeloClient.NetMsgErrorEvent += onError;
            try
            {
                // PushResource sent as a request draws UnknownCmdTypeException; with an error
                // callback given, the code goes to the callback and the event stays silent.
                client.Request(CmdType.PushResource, new ReqHeartBeat(), data => Assert.Fail("ok callback"), code => errorCode = code);
                Assert.True(RunUntil(() => errorCode != null));
                Assert.Equal((int)ResultCode.UnknownCmdTypeException, errorCode);
                Assert.Null(posted);

                // Without an error callback, the same result is raised on NetMsgErrorEvent
                // instead.
                client.Request(CmdType.PushResource, new ReqHeartBeat(), data => Assert.Fail("ok callback"));
                Assert.True(RunUntil(() => posted != null));
                Assert.Equal(ResultCode.UnknownCmdTypeException, posted);
            }
            finally
            {
                PomeloClient.NetMsgErrorEvent -= onError;
            }
        }

        [Fact]
        public void ServerTimeGoesOnFromTheServersWithRealTime()
        {
            Utility.SetSeverTime(1000000);
            var start = Utility.GetServerTime();

            PlayerLoop.RunFor(0.5f);

            Assert.True(Utility.ServerTimeReady);
            // The first read is taken right after the set, so it lies within 100 of 1000000.
            Assert.InRange(start, 1000000, 1000100);
            // After 0.5 s of real time the clock has advanced by 450 to 1500, so server time
            // counts milliseconds.
            Assert.InRange(Utility.GetServerTime() - start, 450, 1500);
        }

        [Fact]
        public void PushReachesItsOnHandler()
        {
            var client = Connect(_server.Port);
            PushGuideInfo push = null;
            client.On(CmdType.PushGuideInfo, data => push = PushGuideInfo.Parser.ParseFrom(data));
            // A reply shows that the server holds the connection that it pushes to.
            var answered = false;
            client.Request(CmdType.ReqHeartBeat, new ReqHeartBeat(), data => answered = true);
            Assert.True(RunUntil(() => answered));

            _server.Push(CmdType.PushGuideInfo, new PushGuideInfo { GuideId = 12 });

            Assert.True(RunUntil(() => push != null));
            Assert.Equal(12, push.GuideId);
        }

        [Fact]
        public void UnansweredHeartBeatDropsTheConnection()
        {
            // Port 0 lets the system choose a free port, and this listener never answers.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                // The chosen port can be read once the listener has started.
                var client = Connect(((IPEndPoint)silent.LocalEndpoint).Port);

                // At an interval of 0 any wait for a reply is past the limit.
                new HeartBeatService(0, client).Start();

                Assert.True(RunUntil(() => _state == NetWorkState.Disconnected));
            }
            finally
            {
                silent.Stop();
            }
        }

        private PomeloClient Connect(int port)
        {
            // The client is a shared singleton, which is why Dispose disconnects it.
            var client = NoObjSingleton<PomeloClient>.Instance;
            client.InitClient(IPAddress.Loopback.ToString(), port);
            // Connected is reported through the state event that OnStateChanged records.
            Assert.True(RunUntil(() => _state == NetWorkState.Connected));
            return client;
        }


        private void OnStateChanged(NetWorkState state)
        {
            _state = state;
        }
    }
}
