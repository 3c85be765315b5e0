using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.View.PvpBattle;
using BitBenderGames;
using PathologicalGames;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The root objects of the formation scene (the main camera and the formation board) and of
    /// the PvP battle scene (the main camera with its touch input, the holder of the units' follow
    /// UI, and the battle field with its effect pool and army prefab); the camera carries the start
    /// tips' animation.
    /// </summary>
    public static class ScenePvp
    {
        public static void Build(string sceneName)
        {
            if (sceneName != "FormationScene" && sceneName != "PVPScene")
            {
                return;
            }
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            if (sceneName == "FormationScene")
            {
                Object.Instantiate(Resources.Load<GameObject>("Prefabs/Formation/FormationSceneMain")).name = "FormationSceneMain";
                return;
            }
            camera.AddComponent<TouchInputController>();
            camera.AddComponent<BattleCameraBehavior>();
            new GameObject("SceneUi").AddComponent<SceneUIManager>();
            camera.AddComponent<StartTipsAnimationHost>();
            var field = new GameObject("BattleField");
            field.AddComponent<SpawnPool>();
            field.AddComponent<BattleFieldView>().ArmyNodePrefab = Resources.Load<GameObject>("Prefabs/PvpBattle/ArmyNode");
        }
    }
}
