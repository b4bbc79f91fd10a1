/*
 * Deactivates its GameObject LifeTime seconds after each time it is enabled.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour {

    public float LifeTime;

    void OnEnable()
    {
        Invoke("Hide", LifeTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
