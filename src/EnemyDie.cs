/*
 * Clears die_type at start and when its animation completes, then sends Respawn to the parent.
 */
using UnityEngine;

public class EnemyDie : MonoBehaviour
{
    Animator mAnim;

	void Start() {
        mAnim = GetComponent<Animator>();
        mAnim.SetInteger("die_type", 0);
	}

    void OnComplete()
    {
        mAnim.SetInteger("die_type", 0);
        transform.parent.SendMessage("Respawn");
    }
}
