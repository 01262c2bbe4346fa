/*
 * Fires _OnFinishLine once per enable, the first time an object on the masked layer enters the
 * trigger.
 */
using UnityEngine;

public class FinishDedect : MonoBehaviour
{

    public LayerMask mask;
    bool eventon;

    public delegate void OnFinishLine();
    public static event OnFinishLine _OnFinishLine;

    void OnEnable()
    {
        eventon = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == layermask_to_layer(mask) && eventon == false)
        {
            eventon = true;
            if (_OnFinishLine != null)
            {
                _OnFinishLine();
            }

            Debug.Log("OnFinish");
        }
    }
    /// <summary>
    /// Returns the index of the highest set bit: mask 4 shifts three times, giving 2. A zero or
    /// negative mask gives -1, which no layer matches.
    /// </summary>
    public int layermask_to_layer(LayerMask layerMask)
    {
        int result = 0;
        int mask = layerMask.value;
        while (mask > 0)
        {
            mask >>= 1;
            result++;
        }

        return result - 1;
    }
}
