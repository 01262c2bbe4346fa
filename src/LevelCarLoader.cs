/*
 * Spawns the car named in SceneLoader.active_car at the scene object named CP when the level
 * starts. It then aims the AutoCam found on CamKit at the new car.
 */
using UnityEngine;

public class LevelCarLoader : MonoBehaviour {
	public GameObject CreatePoint;
	public UnityStandardAssets.Cameras.AutoCam camkit;
	public int currentCarLevelBonus;

	void Start () {
		camkit = GameObject.Find("CamKit").GetComponent<UnityStandardAssets.Cameras.AutoCam>();

		CreatePoint = GameObject.Find("CP");

		LoadAscCar(SceneLoader.active_car);

	}

	public void LoadAscCar(string carName)
    {
		// The prefab is loaded from Resources/CARS and must carry CarColorPalet and CarDamage
		// components.
		GameObject loadedObj = Resources.Load("CARS/" + carName, typeof(GameObject)) as GameObject;
		GameObject CarObject = Instantiate(loadedObj, CreatePoint.transform.position, CreatePoint.transform.rotation);
		// Removes the (Clone) suffix that Instantiate adds.
		CarObject.name = loadedObj.name;
		CarObject.GetComponent<CarColorPalet>().ExternalRefreshColor();
		currentCarLevelBonus = CarObject.GetComponent<CarDamage>().LevelBonus;

		camkit._SetTarget(CarObject.transform);
    }
}
