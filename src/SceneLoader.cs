/*
 * Static methods set request flags and scene data from anywhere. A SceneLoader instance's Update
 * then consumes each flag, shows the loader panel, starts an async load and feeds its progress to
 * the bar. Level and car choice sit in statics, so they outlive scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
	public GameObject loaderParent;
	public UIProgressBar progressBar;
	public static int _levelNo;
	public static bool openlevel;
	public static string active_car = "Jeep_03";
	private AsyncOperation asyLoader;
	private bool enPbar;
	private static bool gomain;
	private static string scenename = string.Empty;
	private static bool openlevelname;

	private void Update()
	{
		if(openlevel)
        {
			loaderParent.SetActive(true);
			openlevel = false;
			// Level numbers are padded to two digits, so level 7 loads scene T1_07.
			asyLoader = SceneManager.LoadSceneAsync("T1_" + _levelNo.ToString("00"));
			enPbar = true;
		}

		if(enPbar)
        {
			progressBar.value = asyLoader.progress;
		}

		if(gomain)
        {
			loaderParent.SetActive(true);
			asyLoader = SceneManager.LoadSceneAsync(0);
			enPbar = true;
			gomain = false;
		}

		if(openlevelname)
        {
			openlevelname = false;
			loaderParent.SetActive(true);
			asyLoader = SceneManager.LoadSceneAsync(scenename);
			enPbar = true;
		}
	}
    #region Actions
    public static void OpenLevelName(string name)
    {
		GameObject.Find("DATABASE").GetComponent<MusicManager>().OpenGamePlay();
		scenename = name;
		openlevelname = true;

	}

	public static void OpenLavel(int levelNo)
	{
		GameObject.Find("DATABASE").GetComponent<MusicManager>().OpenGamePlay();
		_levelNo = levelNo;
		openlevel = true;
    }


	public static void RestartLevel()
    {
		// Reloads the current scene by name and leaves the music unchanged.
		scenename = SceneManager.GetActiveScene().name;
		openlevelname = true;
	}

	public static void NextLevel()
    {
        // Level 50 is the last one; past it no flag is set and nothing loads.
        if (_levelNo == 50)
            return;

		_levelNo++;
		openlevel = true;
    }

    public static void GoMain()
    {
		GameObject.Find("DATABASE").GetComponent<MusicManager>().OpenMainMenu();
		gomain = true;
    }
    #endregion
}
