/*
 * On a signal, instantiates the prefab at the position and rotation of the object named by
 * spawnPoint, then signals onLoadComplete.
 */
using UnityEngine;

public class PrefabLoader : MonoBehaviour
{
    public GameObject prefab;
    public string spawnPoint;
	public SignalSender onLoadComplete;

	void OnSignal()
	{
        Transform parentTransform = null;

        if (spawnPoint != null && spawnPoint != string.Empty)
        {
            GameObject parent = GameObject.Find(spawnPoint);
            if (parent != null)
            {
                parentTransform = parent.transform;
            }
        }

        // Falls back to this object's own transform when spawnPoint is empty or no object with
        // that name exists.
        if (parentTransform == null)
        {
            parentTransform = transform;
        }

        Instantiate(prefab, parentTransform.position, parentTransform.rotation);

		onLoadComplete.SendSignals(this);
	}

}
