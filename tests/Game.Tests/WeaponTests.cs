using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using Xunit;
using static Game.Tests.Frames;

namespace Game.Tests
{
    public partial class CityTests
    {
        [Fact]
        public void TheHospitalsRingOpensTheDrawWhoseTenDrawsTakeTheirDiamonds()
        {
            Click("City/building_2");
            Click("SceneUI/InnerCircle_3(Clone)/Btn2/Btn");
            Assert.True(RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.GaChaView)));
            PlayerLoop.RunFrames(3);

            Click("UiRoot/Window/GaChaView/Content/TenBtn");

            Assert.True(RunUntil(() => CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.GaChaShowResultView) && PlayerModel.PlayerData.RechargeCurrency == 1100));
            PlayerLoop.RunFrames(3);
            Assert.Equal(10, CODWindowManager.Instance.GetWindowByName("GaChaShowResultView").transform.Find("Scroll/content").childCount);
        }
    }
}
