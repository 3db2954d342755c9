/// <summary>
/// Hand-over to the LoadScene scene: the name of the scene it loads next.
/// </summary>
public class LoadSceneData
{
	public static string loadSceneName = string.Empty;
}
