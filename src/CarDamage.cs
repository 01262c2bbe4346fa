/*
 * Adds up collision damage in the static carDamage and reports each counted hit through _OnDamage.
 */
using UnityEngine;

public class CarDamage : MonoBehaviour
{

    [Header("Level Bonus")]
    public int LevelBonus;
    public static float carDamage;

    public delegate void OnDamage(float damage);
    public static event OnDamage _OnDamage;

    // Use this for initialization
    void Start()
    {
        // Static total, so Start resets it for each new run.
        carDamage = 0;
    }
    void OnCollisionEnter(Collision collision)
    {
        var hit = collision.contacts[0];
        if (hit.thisCollider.gameObject.name == "COLL")
        {
            // Only a first contact on an object named COLL counts; speed 4.6 rounds to 5 and
            // counts, 4.4 rounds to 4 and is ignored.
            float hitSpeed = Mathf.Round(collision.relativeVelocity.magnitude);
            if (hitSpeed >= 5)
            {
                // damage calculate
                carDamage += hitSpeed;
                if (_OnDamage!=null)
                {
                    _OnDamage(hitSpeed);
                }
            }
        }
    }
}
