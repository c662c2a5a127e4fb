/*
 * Forwards application focus changes to two UnityEvents set in the inspector: one for gaining
 * focus and one for losing it.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnFocusChangeEventHolder : MonoBehaviour
{
    private void OnApplicationFocus(bool focus)
    {
        // Unity calls this with true when the application gains focus and false when it loses it.
        if (focus)
            OnSetFocus.Invoke();
        else
            OnLoseFocus.Invoke();
    }

    [SerializeField]
    UnityEvent OnLoseFocus = new UnityEvent();
    [SerializeField]
    UnityEvent OnSetFocus = new UnityEvent();
}
