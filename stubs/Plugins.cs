// Stand-ins for assets that the game's objects carry (not shipped here): the vehicle physics'
// controller, the engine-sound component and the camera rig's follow camera. They hold what the
// scripts read and set; the physics, the sound synthesis and the camera motion are not rebuilt.
using UnityEngine;

namespace NWH.WheelController3D
{
    public class CarController : MonoBehaviour
    {
        /// <summary>On in the garage, where the car only stands to be looked at.</summary>
        public bool garageMode;
        /// <summary>The wheels' RPM as the vehicle physics reports it.</summary>
        public float carRpm;
    }
}

public class RealisticEngineSound_mobile : MonoBehaviour
{
    public float engineCurrentRPM;
}

namespace UnityStandardAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        public Transform target { get; private set; }
        public void _SetTarget(Transform newTransform) => target = newTransform;
    }
}
