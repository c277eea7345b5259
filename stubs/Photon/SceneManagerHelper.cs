// Stand-in for Photon PUN's SceneManagerHelper: the name of the active scene.
using UnityEngine.SceneManagement;

public static class SceneManagerHelper
{
	public static string ActiveSceneName => SceneManager.GetActiveScene().name;
}
