/*
 * Menu buttons that open a given URL and load the play scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ARMenuManager : MonoBehaviour
{
	public Transform UI;
	
	public void Print(string url) {
		Application.OpenURL(url);
	}
	
	public void Play() {
		SceneManager.LoadScene("Page12");
	}
}
