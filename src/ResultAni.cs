/*
 * Disables its own Animator when the animation's OnComplete event fires.
 */
using UnityEngine;

public class ResultAni : MonoBehaviour
{
    void OnComplete()
    {
        GetComponent<Animator>().enabled = false;
    }
}
