/*
 * Destroys its GameObject WaitSecond seconds after Start and, if on_destory has handlers then,
 * calls them through TimerManager after the same delay.
 */
using UnityEngine;

public class AutoDestory : MonoBehaviour {

    public float WaitSecond;

    public delegate void OnDestory();
    public event OnDestory on_destory;
    void Start()
    {
        Destroy(this.gameObject, WaitSecond);

        if (on_destory != null)
        {
            // Binds to the handlers subscribed so far, so handlers added after Start are never
            // called.
            TimerManager.Instance.SetTimer(WaitSecond, new Callback(on_destory.Invoke));
        }
    }
}
