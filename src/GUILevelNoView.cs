/*
 * Shows LEVEL plus the active scene name with every occurrence of filter removed; filter must not
 * be empty, because String.Replace throws on an empty search string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUILevelNoView : MonoBehaviour
{
    public string filter;
	// Use this for initialization
	void Start ()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        sceneName = sceneName.Replace(filter, string.Empty);
        GetComponent<UILabel>().text = "LEVEL " + sceneName;
	}
	

}
