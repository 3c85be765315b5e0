namespace Start
{
    /// <summary>
    /// The root objects of each scene that the game loads, created when it loads.
    /// </summary>
    public static class SceneRoots
    {
        public static void Build(string sceneName)
        {
            if (sceneName == CityScene.Name)
            {
                CityScene.Create();
            }
            ScenePvp.Build(sceneName);
        }
    }
}
