/*
 * Shows a number of up to three digits on the title screen as digit sprites, then plays a pop
 * animation on their parent. Init sets the digits and resets the animation; Update then shrinks
 * and regrows the scale each frame.
 */
using UnityEngine;

public class Title : MonoBehaviour
{
	public Transform mNumber;
	
	public tk2dSprite[] mNums = null;
	private int mState = 0;

	public void Init(int _num) {
		int work = _num;
		string _str = string.Empty + work;
		int len = _str.Length;
		int num = 0;
		for (int i = 0; i < 3; i++) {
			mNums[i].gameObject.SetActive(false);
		}
		// Fills from the right, so 42 puts 2 in slot 2 and 4 in slot 1; slots 2 - i mean a number
		// must have at most three digits.
		for (int i = 0; i < len; i++) {
			num = work % 10;
			mNums[2 - i].SetSprite("num_" + num);
			mNums[2 - i].gameObject.SetActive(true);
			work /= 10;
		}
		float pos_z = mNums[0].transform.localPosition.z;
		// Digit positions depend on how many are shown, so a lone digit sits apart from the two-
		// and three-digit layouts.
		if (len == 1) {
			mNums[2].transform.localPosition = new Vector3(0.40f, 0.47f, pos_z);
		} else if (len == 2) {
			mNums[1].transform.localPosition = new Vector3(0.15f, 0.47f, pos_z);
			mNums[2].transform.localPosition = new Vector3(0.90f, 0.67f, pos_z);
		} else {
			mNums[0].transform.localPosition = new Vector3(-0.6f, 0.17f, pos_z);
			mNums[1].transform.localPosition = new Vector3(0.15f, 0.47f, pos_z);
			mNums[2].transform.localPosition = new Vector3(0.90f, 0.67f, pos_z);
		}
		mState = 0;
		mNumber.localScale = new Vector3(2.0f, 2.0f, 1.0f);
	}
	
	/// <summary>
	/// Shrinks 0.25 per frame from 2.0 to a clamped 0.8, then grows back to 1.0. State 3 matches
	/// neither branch, so the scale then stays at 1.0 until Init runs again.
	/// </summary>
	void Update() {
		float sz = mNumber.localScale.x;
		if (mState == 0) {
			sz -= 0.25f;
			if (sz < 0.8f) {
				sz = 0.8f;
				mState = 1;
			}
		} else if (mState == 1) {
			sz += 0.25f;
			if (sz > 1.0f) {
				sz = 1.0f;
				mState = 3;
			}
		}
		mNumber.localScale = new Vector3(sz, sz, 1.0f);
	}
}
