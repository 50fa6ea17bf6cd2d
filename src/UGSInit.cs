/*
 * Raises UGSInitComplete with true once, on the first Update; the dispatched flag stops later
 * frames from repeating it.
 */
using UnityEngine.Events;
using UnityEngine;

public class UGSInit : MonoBehaviour
{
    bool dispatched = false;

    public async void Start() {}

    private void Update()
    {
      if (!dispatched)
      {
        dispatched = true;
        UGSInitComplete?.Invoke(true);
      }
    }

    public event UnityAction<bool> UGSInitComplete;

}
