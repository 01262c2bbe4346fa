/*
 * Raises the static OnStartLine event the first time a collider on the masked layer enters this
 * trigger after each enable.
 */
using UnityEngine;

public class StartDedect : MonoBehaviour {
	public LayerMask mask;
	bool eventon;
	private void OnEnable()
    {
		eventon = false;
	}

    private void OnTriggerEnter(Collider other)
    {
		if(other.gameObject.layer == layermask_to_layer(mask))
        {
			if(!eventon)
            {
				eventon = true;
				if (_OnStartLine != null)
					_OnStartLine();

				Debug.Log("OnStart");
            }
			
		}
    }

	/// <summary>
	/// Shifts the mask until it is empty, which yields its highest set bit. For example, 256 shifts
	/// nine times and returns 8, and an empty mask returns -1.
	/// </summary>
	public int layermask_to_layer(LayerMask layerMask)
	{
		int layerNumber = 0;
		int layer = layerMask.value;

		while (layer > 0)
		{
			layer = layer >> 1;
			layerNumber++;
		}

		return layerNumber - 1;
	}

	#region Event
	public delegate void OnStartLine();
	public static event OnStartLine _OnStartLine = null;
    #endregion
}
