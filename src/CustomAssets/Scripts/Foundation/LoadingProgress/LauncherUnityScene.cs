/*
 * On Awake, immediately loads the scene named by SceneName in single mode, which replaces the
 * current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CustomAssets.Scripts.Foundation.LoadingProgress
{
	/// <summary>
	/// 负责完成编辑器直接启动loading场景，可以正常加载相应的场景
	/// </summary>
	public class LauncherUnityScene : MonoBehaviour
	{
		[SerializeField]
		protected string SceneName;

		private void Awake()
		{
			SceneManager.LoadScene(SceneName);
		}
	}
}
