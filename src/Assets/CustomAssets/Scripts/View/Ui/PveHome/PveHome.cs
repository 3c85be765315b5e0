/*
 * Drives the main home screen HUD: its buttons open other windows or ask the scene loader for a
 * different scene, and a coordinate label follows the player's position on the world map.
 * Listeners are added in OnEnable and removed in OnDisable with the same handlers, so every enable
 * must be matched by a disable or clicks would fire twice. When a scene finishes loading, the HUD
 * swaps which scene buttons and which of the city and world roots are shown.
 */
using CustomAssets.Scripts.ModelView.Ui.PveHomeNewModelView;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.StateMachine;
using Assets.CustomAssets.Scripts.View.World;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using Assets.CustomAssets.Scripts.Model.Building;

namespace Assets.CustomAssets.Scripts.View.Ui.PveHome
{
	public class PveHome : Window<PveHomeNewModelView>
	{
		[SerializeField] protected Button SettingBtn;
		[SerializeField] protected Button ShopBtn;
		[SerializeField] protected Button MissionBtn;
		[SerializeField] protected Button BackpackBtn;
		[SerializeField] protected Button HeroBtn;
		[SerializeField] protected Button PveBtn;
		[SerializeField] protected Button ActiveDailyBtn;
		[SerializeField] protected Button ActiveFirstBtn;
		[SerializeField] protected Button LordBtn;
		[SerializeField] protected Button WorldSceneButton;
		[SerializeField] protected Button CitySceneButton;
		[SerializeField] protected Button PveSceneButton;
		[SerializeField] protected Button BuildListBtn;
		[SerializeField] protected Button CoordFindBtn;
		[SerializeField] protected Text CoordText;
		[SerializeField] protected GameObject CityRoot;
		[SerializeField] protected GameObject WorldRoot;
		/// <summary>
		/// Set only when OnEnable added the first-charge listener, so OnDisable removes it only in
		/// that case and then clears the flag for the next enable.
		/// </summary>
		private bool _activeFirstBtnAddListener;


		/// <summary>
		/// Model-view changes are ignored here; the HUD updates through the scene-load and
		/// world-point events subscribed in OnEnable.
		/// </summary>
		protected override void Refresh(object dataChangedInfos = null)
		{
		}
		protected void OnEnable()
		{
			CoordFindBtn.onClick.AddListener(OnCoordFindClick);
			BuildListBtn.onClick.AddListener(OnBuildListClick);
			PveBtn.onClick.AddListener(OnPveClick);
			BackpackBtn.onClick.AddListener(OnBackClick);
			HeroBtn.onClick.AddListener(OnHeroClick);
			MissionBtn.onClick.AddListener(OnMissionClick);
			SettingBtn.onClick.AddListener(SettingOnClick);
			ActiveDailyBtn.onClick.AddListener(OnDailyOnClick);
			LordBtn.onClick.AddListener(OnLordClick);
			WorldSceneButton.onClick.AddListener(OnWorldSceneButton);
			CitySceneButton.onClick.AddListener(OnCitySceneButton);
			PveSceneButton.onClick.AddListener(OnPveSceneButton);
			// The static event keeps a reference to this instance until the matching unsubscribe
			// in OnDisable runs.
			SceneStateChangeAction.LoadSceneCompleteEvent += OnSceneChange;
			ShopBtn.onClick.AddListener(OnShopBtnClick);
			// The settings button starts hidden and is shown again below only when running on
			// Android.
			SettingBtn.gameObject.SetActive(false);
			// The first-charge button stays visible and clickable only when first-charge data
			// exists and its reward has not been received; otherwise it is hidden and no listener
			// is added.
			if (PlayerModel.PlayerData.FirstChargeData != null && !PlayerModel.PlayerData.FirstChargeData.IsReceivedReward)
			{
				_activeFirstBtnAddListener = true;
				ActiveFirstBtn.onClick.AddListener(OnFirstOnClick);
			}
			else
			{
				ActiveFirstBtn.gameObject.SetActive(false);
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				SettingBtn.gameObject.SetActive(true);
			}

			// The label is seeded from the stored player coordinate before subscribing, so it
			// shows a value before the world map reports any move.
			InitCoordText();
			WorldMapView.OnWorldPointMove += ChangeCoordText;
		}

		private void InitCoordText()
		{
			TilePoint coord = PlayerModel.PlayerData.Coord;


			// The Y label shows the Z component of the tile point; a point with X 12 and Z 30
			// reads X:12  Y:30, with the labels greyed by rich-text color tags.
			CoordText.text = $"<color=#bebebe>X:</color>{coord.X}  <color=#bebebe>Y:</color>{coord.Z}";
		}



		private void ChangeCoordText(TilePoint coord)
		{
			// Same format as InitCoordText, fed by each world-map point move.
			CoordText.text = $"<color=#bebebe>X:</color>{coord.X}  <color=#bebebe>Y:</color>{coord.Z}";
		}
		private void OnBuildListClick()
		{
			// Passes 0 as the window data, where the other windows opened here pass null.
			CODWindowManager.Instance.Open(UiViewEnum.BuildingListView, 0, WindowLayer.Window, WindowAni.DefaultOpen);
		}
		protected void OnDisable()
		{
			CoordFindBtn.onClick.RemoveListener(OnCoordFindClick);
			BuildListBtn.onClick.RemoveListener(OnBuildListClick);
			PveBtn.onClick.RemoveListener(OnPveClick);
			BackpackBtn.onClick.RemoveListener(OnBackClick);
			HeroBtn.onClick.RemoveListener(OnHeroClick);
			MissionBtn.onClick.RemoveListener(OnMissionClick);
			SettingBtn.onClick.RemoveListener(SettingOnClick);
			ActiveDailyBtn.onClick.RemoveListener(OnDailyOnClick);
			LordBtn.onClick.RemoveListener(OnLordClick);
			WorldSceneButton.onClick.RemoveListener(OnWorldSceneButton);
			CitySceneButton.onClick.RemoveListener(OnCitySceneButton);
			PveSceneButton.onClick.RemoveListener(OnPveSceneButton);
			SceneStateChangeAction.LoadSceneCompleteEvent -= OnSceneChange;
			ShopBtn.onClick.RemoveListener(OnShopBtnClick);
			WorldMapView.OnWorldPointMove -= ChangeCoordText;
			if (_activeFirstBtnAddListener)
			{
				ActiveFirstBtn.onClick.RemoveListener(OnFirstOnClick);
				_activeFirstBtnAddListener = false;
			}
		}
		private void OnCoordFindClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.CoordFindView, null, WindowLayer.Popup, WindowAni.DefaultOpen);
		}

		private void OnDailyOnClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.ActivityDailyLoginView, null, WindowLayer.Popup, WindowAni.DefaultOpen);
		}
		private void OnFirstOnClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.ActivityFirstChargeView, null, WindowLayer.Popup, WindowAni.DefaultOpen);
		}

		private void OnMissionClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.TaskView, null, WindowLayer.Window, WindowAni.DefaultOpen);
		}

		private void OnShopBtnClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.ItemShopView, null, WindowLayer.Window, WindowAni.DefaultOpen);
		}

		private void OnHeroClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.HeroSelectView, null, WindowLayer.Window, WindowAni.DefaultOpen);
		}

		private void OnBackClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.BackPackView, null, WindowLayer.Window, WindowAni.DefaultOpen);
		}

		private void OnPveClick()
		{
			// The scene load is requested before the chapter window is opened, both in the same
			// click.
			SceneLoadManager.Instance.LoadScene(SceneStateEnum.EarthEnter);
			CODWindowManager.Instance.Open(UiViewEnum.ChapterView, null, WindowLayer.Window, WindowAni.DefaultOpen);
		}

		private void OnLordClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.CommanderView, null, WindowLayer.Window, WindowAni.DefaultOpen);
		}

		private void SettingOnClick()
		{
			CODWindowManager.Instance.Open(UiViewEnum.SettingView, null, WindowLayer.Window, WindowAni.DefaultOpen);
		}

		private void OnWorldSceneButton()
		{
			SceneLoadManager.Instance.LoadScene(SceneStateEnum.WorldMapEnter);

		}

		private void OnPveSceneButton()
		{
			SceneLoadManager.Instance.LoadScene(SceneStateEnum.PveHomeEnter);

		}

		private void OnCitySceneButton()
		{
			// The city owner is set to the current player's id before the city scene is requested,
			// so it is already in place when the load call is made.
			TestCityData();
			CityModel.Instance.SetCityOwner(PlayerModel.PlayerData.Id);
			SceneLoadManager.Instance.LoadScene(SceneStateEnum.CitySceneEnter);
		}

		private void TestCityData()
		{
			RepeatedField<BuildingInfo> repeatedField = new RepeatedField<BuildingInfo>();


			BuildingInfo buildingInfo = new BuildingInfo
			{
				TypeId = 101,
				Level = 1,
				BuildingId = 1,
				Position = new TileCoordinate
				{
					X = 36,
					Z = 43
				}
			};
			BuildingInfo buildingInfo2 = new BuildingInfo
			{
				TypeId = 201,
				Level = 1,
				BuildingId = 2,
				Position = new TileCoordinate
				{
					X = 46,
					Z = 40
				}
			};
			repeatedField.Add(buildingInfo);
			repeatedField.Add(buildingInfo2);
			RepeatedField<int> repeatedField1 = new RepeatedField<int>();
			repeatedField1.Add(1);
			repeatedField1.Add(2);
			repeatedField1.Add(3);
		}


		/// <summary>
		/// Matches the loaded scene's name exactly; any other name leaves the buttons and roots as
		/// they were. In the world map and city scenes only the Pve scene button stays visible,
		/// while the home scene shows the world and city buttons instead; the city root is shown
		/// for the city and home scenes and the world root only for the world map.
		/// </summary>
		private void OnSceneChange(string sceneName)
		{
			switch (sceneName)
			{

				case "WorldMapScene":
					WorldSceneButton.gameObject.SetActive(false);
					CitySceneButton.gameObject.SetActive(false);
					PveSceneButton.gameObject.SetActive(true);
					CityRoot.SetActive(false);
					WorldRoot.SetActive(true);
					break;
				case "CityScene":
					WorldSceneButton.gameObject.SetActive(false);
					CitySceneButton.gameObject.SetActive(false);
					PveSceneButton.gameObject.SetActive(true);
					CityRoot.SetActive(true);
					WorldRoot.SetActive(false);
					break;
				case "PveHome":
					WorldSceneButton.gameObject.SetActive(true);
					CitySceneButton.gameObject.SetActive(true);
					PveSceneButton.gameObject.SetActive(false);
					CityRoot.SetActive(true);
					WorldRoot.SetActive(false);
					break;
			}
		}
	}
}
