/*
 * Drives an engine sound object from the car's carRpm value. The sound stays hidden in garage
 * mode; outside it, Start shows it only if GameDB.SFX_EN is set. After a finish line event the
 * reported RPM fades toward zero instead.
 */
using UnityEngine;
using NWH.WheelController3D;

public class CarSoundSystem : MonoBehaviour
{
    [Header("V2 Control")]
    public CarController CControl;

    [Header("Car Sound Prefab")]
    public RealisticEngineSound_mobile RC;
    public float rpm;
    public static bool SFX;

    public float accelerationSpeed = 1000;
    public float maxRPM = 7000;
    public float idle = 900;
    bool en = true;


    void Awake()
    {
        RC.gameObject.SetActive(false);
    }
    void OnDisable()
    {
        FinishDedect._OnFinishLine -= FinishDedect__OnFinishLine;
    }
    void OnEnable()
    {
        FinishDedect._OnFinishLine += FinishDedect__OnFinishLine;
    }

    private void FinishDedect__OnFinishLine()
    {
        // Nothing shown sets en back to true, so the fade lasts for this object's lifetime.
        en = false;
    }

    // Use this for initialization
    void Start()
    {
        rpm = idle;
        if (CControl.garageMode == false)
        {
            RC.gameObject.SetActive(GameDB.SFX_EN);
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (CControl.garageMode == true)
        {
            RC.gameObject.SetActive(false);
        }
        else
        {
            // disable sfx when stoping the game
            if (en == false)
            {
                RC.engineCurrentRPM = Mathf.Lerp(RC.engineCurrentRPM, 0.0f, Time.deltaTime * 1.0f);
                return;
            }
            // With the defaults, carRpm 3 gives 3000, kept as is; 0.5 gives 500, raised to the
            // idle 900; 10 gives 10000, capped at 7000.
            var spd = Mathf.Abs(CControl.carRpm) * accelerationSpeed;
            rpm = Mathf.Clamp(spd, idle, maxRPM);
            RC.engineCurrentRPM = rpm;
        }
    }
}
