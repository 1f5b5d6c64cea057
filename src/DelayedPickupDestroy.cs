/*
 * Returns its object to the pool a set time after each enable; a caller may replace that pending
 * timer with a new delay.
 */
using UnityEngine;
using System.Collections;

public class DelayedPickupDestroy : MonoBehaviour
{
    public float        delay = 3.0f;
    private bool        _coroutineRunning = false;

    private void OnEnable()
    {
        // Started by name so that StopCoroutine can stop it by name.
        StartCoroutine("FreePickup");
    }

    public void OverrideDelay(float newDelay)
    {
        // Acts only while the first timer is still pending, so a second override does nothing. The
        // new delay counts from now; for example, a pickup marked as a dud at 1 s is released at 3
        // s.
        if (_coroutineRunning)
        {
            StopCoroutine("FreePickup");
            _coroutineRunning = false;
            StartCoroutine(FreePickupOverride(newDelay));
        }
    }

    IEnumerator FreePickupOverride(float newDelay)
    {
        yield return new WaitForSeconds(newDelay);

        if (PrefabPool.Instance != null)
        {
            PrefabPool.Instance.FreeObject(gameObject);
        }
    }

    IEnumerator FreePickup()
    {
        _coroutineRunning = true;
        yield return new WaitForSeconds(delay);

        if (PrefabPool.Instance != null)
        {
            PrefabPool.Instance.FreeObject(gameObject);
        }

        _coroutineRunning = false;
    }
}
