using UnityEngine;

public class CameraShake : MonoBehaviour
{

	// Transform of the camera to shake. Grabs the gameObject's transform
	// if null.
	public Transform camTransform;
	
	// How long the object should shake for.
	public float shakeDuration;
	
	// Amplitude of the shake. A larger value shakes the camera harder.
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	
	Vector3 originalPos;

	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}
    private void OnDestroy()
    {
		CarDamage._OnDamage -= CarDamage__OnDamage;
    }
    void OnEnable()
	{
		CarDamage._OnDamage += CarDamage__OnDamage;
		// The rest position is captured on each enable. Shake offsets are added to it, and it is
		// restored when the shake ends.
		originalPos = camTransform.localPosition;
	}

    private void CarDamage__OnDamage(float damage)
    {
        // Damage becomes the shake time and replaces any shake still running. With decreaseFactor
        // 1, a hit of 12 shakes for 12 seconds.
        shakeDuration = damage;
    }

    void Update()
	{
		if (shakeDuration > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			
			shakeDuration -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			// Also clears any negative overshoot left by the last decrement.
			shakeDuration = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
