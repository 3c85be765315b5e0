using System;
using System.IO;
using System.Net;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.EventDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BackPackTests : WithTables
    {
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "backpack-tests-" + Guid.NewGuid());
        private readonly string _playerFile = Path.Combine(AppContext.BaseDirectory, "player.json");
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly Server _server;
        private NetWorkState? _state;

        public BackPackTests()
        {
            PlayerPrefs.Folder = _prefs;
            LangUtil.GetValueFunc = GdsManager.Instance.GetValueFunc;
            FileUtil.LoadPathFile("LocalFilePath");
            _uiRoot.AddComponent<CODWindowManager>();
            _uiRoot.AddComponent<VersionBranch>();
            _server = new Server(0, _playerFile);
            _server.Start();
            PomeloClient.NetWorkStateChangedEvent += OnStateChanged;
            NoObjSingleton<PomeloClient>.Instance.InitClient(IPAddress.Loopback.ToString(), _server.Port);
            Assert.True(PlayerLoop.RunUntil(() => _state == NetWorkState.Connected, 5));
            PlayerModel.IsPlayerDataReady = true;
            // The player's state starts now, as a login sets it.
            PlayerState.UpdateState(PlayerModel.PlayerData, null, Utility.GetServerTime());
            var info = ResPlayerInfo.Parser.ParseJson(File.ReadAllText(_playerFile));
            PlayerModel.PlayerData.SetBuildingData(info.BuildingList, true);
            PlayerModel.PlayerData.RefreshPlayerInfo(info);
        }

        public override void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_uiRoot);
            PomeloClient.NetWorkStateChangedEvent -= OnStateChanged;
            NoObjSingleton<PomeloClient>.Instance.Disconnect();
            _server.Stop();
            PlayerModel.IsPlayerDataReady = false;
            PlayerLoop.Reset();
            PlayerPrefs.Folder = null;
            LangUtil.GetValueFunc = null;
            if (Directory.Exists(_prefs))
            {
                Directory.Delete(_prefs, true);
            }
            base.Dispose();
        }

        [Fact]
        public void UsingAResourceItemFromItsDetailReachesTheServerAndAddsTheResource()
        {
            ReqUseItem request = null;
            _server.Received += command => request = command.CmdType == CmdWrapper.Types.CmdType.ReqUseItem ? ReqUseItem.Parser.ParseFrom(command.CmdData) : request;
            var can = PlayerModel.PlayerData.Can;
            CODWindowManager.Instance.Open(UiViewEnum.BackPackView, null);
            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.BackPackView), 5));
            PlayerLoop.RunFrames(3);

            // The cell takes its item's id as its name; the slider starts at the whole stack of 2.
            Terminal.Execute("click UiRoot/Window/BackPackView/BagScroll/Content/ItemBar(Clone)/5/Btn", TextWriter.Null);
            Terminal.Execute("click UiRoot/Window/BackPackView/Detail/ItemRect/JianBtn", TextWriter.Null);
            Terminal.Execute("click UiRoot/Window/BackPackView/Detail/ItemRect/UsdBtn", TextWriter.Null);

            Assert.True(PlayerLoop.RunUntil(() => request != null, 5));
            Assert.Equal(5, request.Id);
            Assert.Equal(1, request.Count);
            Assert.Equal(can + 1000, PlayerModel.PlayerData.Can);
            Assert.Equal(1, PlayerModel.PlayerData.GetItemNumByCgfId(2001));
        }

        private void OnStateChanged(NetWorkState state)
        {
            _state = state;
        }
    }
}
