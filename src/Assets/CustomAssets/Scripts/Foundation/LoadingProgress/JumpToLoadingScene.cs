/*
 * Waits 17 seconds of scaled game time from Start, then loads "LoadingScene", which replaces the
 * current scenes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
public class JumpToLoadingScene : MonoBehaviour
{
    public JumpToLoadingScene()
    {
    }

    protected void Start()
    {
        StartCoroutine(ActualLoadingCoroutine());
    }

    protected IEnumerator ActualLoadingCoroutine()
    {
        yield return new WaitForSeconds(17.0f);
        SceneManager.LoadScene("LoadingScene");
    }
}
}
