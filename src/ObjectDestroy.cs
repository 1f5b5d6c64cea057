/*
 * On a signal, finds the named objects once and caches them. For each one it then releases the
 * lightmaps tracked under that object's name, and either destroys the object if it is on the
 * InvisibleWalls layer or deactivates it. Both phases yield one frame per object to spread the
 * work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectDestroy : MonoBehaviour
{
    public string[] objects;

    List<GameObject> _gameObjects = null;
    void OnSignal()
    {
        StartCoroutine(DestroyObjects());
    }

    IEnumerator DestroyObjects()
    {
        // The lookup happens only on the first signal; later signals reuse the cached list, and
        // entries destroyed since then compare equal to null and are skipped.
        if (_gameObjects == null)
        {
            _gameObjects = new List<GameObject>();

            foreach (string object_ in objects)
            {
                GameObject obj = GameObject.Find(object_);

                if (obj != null)
                {
                    _gameObjects.Add(obj);
                }

                yield return null;
            }
        }

        LayerMask destroyType = LayerMask.NameToLayer("InvisibleWalls");

        foreach (GameObject obj in _gameObjects)
        {
            if (obj != null)
            {
                LightmapManager.Instance.DestroySceneLightmap(obj.name);
                if (obj.layer == destroyType)
                {
                    Destroy(obj);
                }
                else
                {
                    obj.SetActive(false);
                }
                yield return null;
            }
        }

        Debug.Log("Deactivated " + _gameObjects.Count + " objects");
    }

}
