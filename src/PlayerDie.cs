/*
 * Keeps the player death animation hidden until PlayAni activates and starts it. OnComplete stops
 * the animator but leaves the object active.
 */
using UnityEngine;

public class PlayerDie : MonoBehaviour
{
    Animator mAnim;

	void Awake() {
        mAnim = GetComponent<Animator>();
	}

    void Start()
    {
        Init();
    }

    void OnComplete()
    {
        mAnim.enabled = false;
    }

    public void Init()
    {
        mAnim.enabled = false;
        gameObject.SetActive(false);
    }

    public void PlayAni()
    {
        gameObject.SetActive(true);
        mAnim.enabled = true;
    }
}
