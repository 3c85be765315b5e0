/*
 * Tests CODWindowManager on a bare "UiRoot" object. Windows are opened by enum or by name into a
 * layer and are parented under a child named after that layer. They appear some frames after the
 * request, as the first test shows by checking right after Open and then waiting. The Open and
 * OpenByName helpers therefore run three frames after each request. Closing happens through a
 * window's button, through a whole layer or through everything; a SinglePVEUI window is hidden
 * rather than destroyed. Dispose destroys the root with all windows under it.
 */
using System;
using System.IO;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui.NormalRemindPopModelView;
using Assets.CustomAssets.Scripts.View.UiManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class WindowTests : IDisposable
    {
        private const string RemindPop = "NormalRemindPopView";
        private readonly GameObject _uiRoot = new GameObject("UiRoot");
        private readonly CODWindowManager _manager;

        public WindowTests()
        {
            // The path file is loaded before the manager is added to the root.
            FileUtil.LoadPathFile("LocalFilePath");
            _manager = _uiRoot.AddComponent<CODWindowManager>();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_uiRoot);
        }

        [Fact]
        public void WindowOpensByItsEnumNameAndClosesFromItsButton()
        {
            var confirmed = false;
            CODWindowManager.Instance.Open(UiViewEnum.NormalRemindPopView, Param("Spend gold?", 1200, () => confirmed = true), WindowLayer.Popup);
            // Open does not finish at once: right after the call the window is not yet counted as
            // open.
            Assert.False(CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.NormalRemindPopView));

            Assert.True(PlayerLoop.RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.NormalRemindPopView), 10));
            // One more frame lets the window fill its texts from the data.
            PlayerLoop.RunFrame();
            var window = _manager.GetWindowByName(RemindPop);
            // The window sits under the child named after the layer it was opened on.
            Assert.Equal("Popup", window.transform.parent.name);
            Assert.Equal("Spend gold?", TextOf(window, "ContentText"));
            // The gold of 1200 is shown with a thousands separator.
            Assert.Equal("1,200", TextOf(window, "GoldText"));

            Terminal.Execute("click UiRoot/Popup/NormalRemindPopView/ConfirmButton", TextWriter.Null);

            Assert.True(confirmed);
            Assert.False(CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.NormalRemindPopView));
            // A destroyed Unity object compares equal to null only through Unity's ==, which is
            // why the test uses == rather than Assert.Null.
            Assert.True(window == null);
        }

        [Fact]
        public void OpeningAnOpenWindowAgainReplacesItOnTopWithTheNewData()
        {
            Open(UiViewEnum.NormalRemindPopView, Param("first", 1, null), WindowLayer.Popup);
            var first = _manager.GetWindowByName(RemindPop);
            // Another window on the same layer goes on top in between, so the second Open has to
            // bring the reminder back above it.
            OpenByName("ServerInterfaceTest", WindowLayer.Popup);

            Open(UiViewEnum.NormalRemindPopView, Param("second", 1, null), WindowLayer.Popup);

            var second = _manager.GetPopupScreen();
            Assert.Equal(RemindPop, second.name);
            // The first reminder was destroyed, not reused.
            Assert.True(first == null);
            // The Popup layer holds only the new reminder and ServerInterfaceTest, so the old
            // reminder did not stay behind.
            Assert.Equal(2, _manager.transform.Find("Popup").childCount);
            Assert.Equal("second", TextOf(second, "ContentText"));
        }

        [Fact]
        public void EachLayerKeepsItsOwnWindows()
        {
            OpenByName("ServerInterfaceTest", WindowLayer.Window);
            Open(UiViewEnum.NormalRemindPopView, Param("tip", 1, null), WindowLayer.Popup);
            Assert.Equal("ServerInterfaceTest", _manager.GetCurrentScreen().name);
            Assert.Equal(RemindPop, _manager.GetPopupScreen().name);

            // Closing all popups leaves the Window layer's screen in place.
            _manager.CloseAllPopup();
            Assert.Null(_manager.GetPopupScreen());
            Assert.NotNull(_manager.GetCurrentScreen());

            _manager.CloseAll();
            Assert.Null(_manager.GetCurrentScreen());
        }

        [Fact]
        public void SinglePveWindowIsHiddenByCloseWindowAndShownAgainByOpen()
        {
            Open(UiViewEnum.NormalRemindPopView, Param("menu", 1, null), WindowLayer.SinglePVEUI);
            var window = _manager.GetWindowByName(RemindPop);

            // On the SinglePVEUI layer, CloseWindow turns the window off, and one frame lets that
            // take effect.
            _manager.CloseWindow(UiViewEnum.NormalRemindPopView);
            PlayerLoop.RunFrame();
            Assert.True(window != null);
            Assert.False(window.activeSelf);
            // A window that is hidden is not counted as open.
            Assert.False(_manager.CheckOpenWindow(UiViewEnum.NormalRemindPopView));

            Open(UiViewEnum.NormalRemindPopView, Param("menu", 1, null), WindowLayer.SinglePVEUI);
            // Opening it again turns the same object back on instead of making a new one.
            Assert.Same(window, _manager.GetWindowByName(RemindPop));
            Assert.True(window.activeSelf);
        }

        private static NormalRemindPopModelView.NormalRemindPopParam Param(string content, int gold, Action confirm)
        {
            // Every reminder gets the same confirm text; only content, gold and the confirm action
            // vary.
            return new NormalRemindPopModelView.NormalRemindPopParam { ContentText = content, ConfirmText = "OK", Gold = gold, ConfirmAction = confirm };
        }

        private void Open(UiViewEnum window, object data, WindowLayer layer)
        {
            _manager.Open(window, data, layer);
            PlayerLoop.RunFrames(3);
        }

        private void OpenByName(string window, WindowLayer layer)
        {
            // OpenWindow is a coroutine and only runs once started, here through Utility.
            Utility.UtilityStartCoroutine(_manager.OpenWindow(window, null, layer, WindowAni.DefaultOpen));
            PlayerLoop.RunFrames(3);
        }

        private static string TextOf(GameObject window, string child)
        {
            // Find returns null for a missing child, so a wrong path fails here with a
            // NullReferenceException.
            return window.transform.Find(child).GetComponent<Text>().text;
        }
    }
}
