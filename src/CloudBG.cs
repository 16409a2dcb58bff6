using UnityEngine;

public class CloudBG : MonoBehaviour {
	private Transform mTrans;
	public static float mSpd = 0.2f;

	// Use this for initialization
	void Start () {
		mTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(PlayWnd.isPause) return;
		
		// Default mSpd 0.2 moves 0.002 units each frame.
		mTrans.position += Vector3.left * mSpd * 0.01f;
		
		if(mTrans.position.x < -8)
		{
			// Jumps back one 8-unit span.
			mTrans.position += Vector3.right*8;	
		}
	}
}
