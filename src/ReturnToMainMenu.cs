/*
 * Loads the scene named Demo1, replacing the current scene.
 */
using UnityEngine;

public class ReturnToMainMenu : MonoBehaviour
{
    public void LoadMainMenu()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Demo1");
	}
}
