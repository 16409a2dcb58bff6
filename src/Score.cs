/*
 * Shows a counter of up to three digits as sprites and animates each change. Init must run before
 * Plus or Update, because it caches the camera and the effect Animator they use. Plus adds to
 * mNum, redraws it through SetScore and sets mState to start a scale pulse that Update steps once
 * per frame. When the ones digit wraps lower, Plus also starts an effect with a short camera zoom
 * flicker.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
	/// <summary>
	/// Awake sets this to the instance, so other code can reach the counter without holding a
	/// reference.
	/// </summary>
	public static Score mInst = null;
	
	private bool mIsAni  = false;
	private bool mIsBloodAni = false;
	private int 	mState = 0;
	private float 	mScale = 1.0f;
	private float	mElapse = 0;

	public tk2dSprite[] mSprites;
	
	private Animator mNumBloodAnim;
	private tk2dCamera mCam;
	
	public int mNum { get; set; }
    /// <summary>
    /// Plus sets this to 1, then Update flips it each frame, switching the zoom between 1.1 and
    /// 1.0.
    /// </summary>
    private int mZoom = 0;
	
	void Awake(){
		mInst = this;
	}

	public void Init(){
		mCam = Camera.main.GetComponent<tk2dCamera>();
		
		gameObject.SetActive(false);
		mIsAni = false;
		mIsBloodAni = false;
		mNum = 0;
		mState = 0;
		
		int l = mSprites.Length;
		for(int i = 0; i < l; i++){
			mSprites[i].SetSprite("num_0");
			
		}
		mSprites[0].gameObject.SetActive(false);
		mSprites[1].gameObject.SetActive(false);
		
		mSprites[2].transform.localPosition = Vector3.zero;
		
		mNumBloodAnim = transform.Find("num_blood_ef").GetComponent<Animator>();
		mNumBloodAnim.gameObject.SetActive(false);
		mNumBloodAnim.enabled = false; 
	}
	
	void Update(){
		
		if(mIsBloodAni){
			
            // This runs every frame, so after the first 0.25 s the zoom stays at 1.0 until the
            // effect ends at 1 s.
            mCam.ZoomFactor = 1.0f;
			
			mElapse += Time.deltaTime;
			
			if(mElapse < 0.25f){
				if(mZoom == 1){
					mCam.ZoomFactor = 1.1f;	
                    mZoom = 2;
				}else{
                    mZoom = 1;
					mCam.ZoomFactor = 1.0f;	
                }
			}else if(mElapse >= 1.0f){
			    mElapse = 0;
				mIsBloodAni = false;
				mNumBloodAnim.gameObject.SetActive(false);
				mNumBloodAnim.enabled = false; 
			}
        }
        if(mState <= 0) return;
		
        int l = mSprites.Length;
		// From 2.0 the scale drops 0.25 per frame and is clamped to 0.8 on the fifth frame. On the
		// sixth frame 1.05 is clamped to 1.0 and the pulse ends.
		if(mState == 1){
		    mScale -= 0.25f;
		    if(mScale < 0.8f) {
		        mScale = 0.8f;
		        mState = 2;
		    }
		}else if(mState == 2){
		    mScale += 0.25f;
		    if(mScale > 1.0f){
		        mScale = 1.0f;
		        mState = 0;
		    }
		}else if(mState == 3){
		}
		
		Vector3 v = new Vector3(mScale,mScale,1);
		for(int i = 0; i < l; i++){
			mSprites[i].transform.localScale = v;
			// Until a wrap sets mIsAni, only the last sprite pulses and the others stay at full
			// size.
			if(!mIsAni && i < l - 1){
				mSprites[i].transform.localScale = Vector3.one;
			}
		}
    }
	
	public void Plus(int _num){
		gameObject.SetActive(true);
		
		bool isBlood = false;
		
		int prevNum = mNum;
		mNum += _num;
		_num = mNum;
		
		// For example, 18 plus 5 gives 23, and 8 > 3 starts the effect. 18 plus 10 gives 28, where
		// the ones digit is unchanged, so there is no effect.
		if((prevNum % 10) > (mNum % 10)) {
			mIsAni = true;
			isBlood = true;
		}
		SetScore(_num);
		
		mState = 1;
		mScale = 2.00f;
		
		gameObject.SetActive(true);
		
		if(isBlood){
            mZoom = 1;	
			mIsBloodAni = true;
			mNumBloodAnim.gameObject.SetActive(true);
			
			mNumBloodAnim.enabled = true;
			mNumBloodAnim.Play("num_blood");
		}
	}
	
	public void SetVisible(bool _b){
		gameObject.SetActive(_b);
	}
	
	public void SetScore(int _a){
		
		// The cap keeps the number within the three sprites.
		if(_a > 999) _a = 999;
		
		int ln = 3;
		for(int i = 0; i < ln; i++){
			mSprites[i].gameObject.SetActive(false);
		}
		
		string n = string.Empty + _a;
		int l = n.Length;
		int num = 0;
		
		// Digits fill from the right. For 42, 2 goes in sprite 2 and 4 in sprite 1, and sprite 0
		// stays hidden.
		for(int i = 0; i < l; i++){
			num = _a % 10;
			
			mSprites[2-i].SetSprite("num_" + num);
			
			mSprites[2-i].gameObject.SetActive(true);
            mSprites[2-i].color = Color.white;
			
			_a /= 10;
		}

        float posZ = mSprites[0].transform.localPosition.z;

		//ALIGN NUMBER
		if(l == 1){
			mSprites[2].transform.localPosition = new Vector3(0,0.15f,posZ);
		}else if(l == 2){
			mSprites[1].transform.localPosition = new Vector3(-0.375f,0,posZ);
			mSprites[2].transform.localPosition = new Vector3(0.375f,0.15f,posZ);
		}else{
			mSprites[0].transform.localPosition = new Vector3(-0.75f, 0, posZ);
			mSprites[1].transform.localPosition = new Vector3(0,0.15f, posZ);
			mSprites[2].transform.localPosition = new Vector3(0.75f,0.3f, posZ);
		}
	}
	
}
