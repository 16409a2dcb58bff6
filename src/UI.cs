/*
 * Holds the game's screen elements and their animations, reached through the static mInst set in
 * Awake. Awake looks up the child objects by name once. The game switches screens by calling
 * AllClear and then a SetVisible method. It drives each timed animation by calling its Update
 * method every frame until that method returns true. The miss, fight and result animations share
 * the step counter mState, and each starts by resetting it to 0.
 */
using UnityEngine;

public class UI : MonoBehaviour
{
	public static UI mInst = null;
	public Transform mTitle = null;
	
	private Transform mBtnGroup = null;
	private tk2dSprite mFight = null;
	private tk2dSprite mLTouch = null;
	private tk2dSprite mRTouch = null;
	private tk2dSprite mMiss = null;
	private Score mScore = null;
	
	private Transform mBtnGameCenter = null;
	private Transform mBtnStart = null;
	private Transform mBtnPause = null;
	private Transform mBtnRestart = null;
	private Transform mResult = null;
	private Transform mNewRecord = null;
	private Transform mResultAnim = null;
	private GameObject mGamma = null;

	void Awake() {
		mInst = this;
		mBtnGroup = this.transform.Find("btns");
		mLTouch  = mBtnGroup.Find("touch_left").GetComponent<tk2dSprite>();
		mRTouch = mBtnGroup.Find("touch_right").GetComponent<tk2dSprite>();
		mBtnGameCenter = mBtnGroup.Find("gamecenter");
		mBtnStart = mBtnGroup.Find("start");
		mFight = this.transform.Find("fight").GetComponent<tk2dSprite>();
		mMiss = this.transform.Find("miss").GetComponent<tk2dSprite>();
		mScore = this.transform.Find("score").GetComponent<Score>();
		
		mBtnPause = this.transform.Find("stop");
		mBtnRestart = this.transform.Find("restart");
		mTitle = this.transform.Find("title");
		mResult = this.transform.Find("result_record");
		mNewRecord = mResult.Find("new_record");
		mResultAnim = this.transform.Find("result_ani");
		mResultAnim.position = new Vector3(0, 0, 0.1f);
		mGamma = this.transform.Find("gamma").gameObject;
	}
	
	void Update() {
		if (mMiss.gameObject.activeSelf) {
			UpdateMiss();
		}
	}
	
	/// <summary>
	/// Hit-tests a position against the pause, start and game-center buttons, in that order, and
	/// returns 1, 2 or 3, or 0 for none. Each rectangle is the collider's size centered on the
	/// button's world position.
	/// </summary>
	public int UpdateKey(Vector3 _pos) {
		BoxCollider2D box = mBtnPause.GetComponent<BoxCollider2D>();
		if (Util.IsInRect(_pos.x, _pos.y, mBtnPause.position.x - box.size.x * 0.5f, mBtnPause.position.y - box.size.y * 0.5f, box.size.x, box.size.y)) {
			return 1;
		}
		
		box = mBtnStart.GetComponent<BoxCollider2D>();
		if (Util.IsInRect(_pos.x, _pos.y, mBtnStart.position.x - box.size.x * 0.5f, mBtnStart.position.y - box.size.y * 0.5f, box.size.x, box.size.y)) {
			return 2;
		}
		
		box = mBtnGameCenter.GetComponent<BoxCollider2D>();
		if (Util.IsInRect(_pos.x, _pos.y, mBtnGameCenter.position.x - box.size.x * 0.5f, mBtnGameCenter.position.y - box.size.y * 0.5f, box.size.x, box.size.y)) {
			return 3;
		}
		return 0;
	}
	
	int mState = 0;
	
	/// <summary>
	/// Resets the miss mark to full size 2.0 and opaque white at the origin. Update then animates
	/// it for as long as it stays active.
	/// </summary>
	public void PlayMiss() {
		mState = 0;
		mMiss.gameObject.SetActive(true);
		mMiss.transform.position = Vector3.zero;
		mMiss.color = Color.white;
		mMiss.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
	}
	
	/// <summary>
	/// Shrinks by 0.2 per frame to 0.8, grows back to 1.0, then fades alpha by 0.025 per frame,
	/// about 40 frames from opaque. It stays active at alpha 0 until AllClear hides it.
	/// </summary>
	public void UpdateMiss() {
		float sz = mMiss.transform.localScale.x;
		if (mState == 0) {
			sz -= 0.2f;
			if (sz < 0.8f) {
				sz = 0.8f;
				mState = 1;
			}
		} else if (mState == 1) {
			sz += 0.2f;
			if (sz > 1.0f) {
				sz = 1.0f;
				mState = 2;
			}
		} else {
			float a = mMiss.color.a - 0.025f;
			if (a <= 0.0f) {
				a = 0.0f;
			}
			mMiss.color = new Color(1f, 1f, 1f, a);
		}
		mMiss.transform.localScale = new Vector3(sz, sz, 1.0f);
	}
	
	public void AllClear() {
		mBtnGroup.gameObject.SetActive(false);
		mBtnGameCenter.gameObject.SetActive(false);
		mBtnStart.gameObject.SetActive(false);
		mBtnGroup.Find("touch_left").gameObject.SetActive(false);
		mBtnGroup.Find("touch_right").gameObject.SetActive(false);
		mFight.gameObject.SetActive(false);
		mMiss.gameObject.SetActive(false);
		mScore.SetVisible(false);
		mBtnPause.gameObject.SetActive(false);
		mTitle.gameObject.SetActive(false);
		mResult.gameObject.SetActive(false);
		mResultAnim.gameObject.SetActive(false);
		mResultAnim.GetComponent<Animator>().enabled = false;
		mGamma.SetActive(false);
		mBtnRestart.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the title and the start and game-center buttons with the play sprite. The figure shown
	/// counts down in cycles of 300: a die count of 650 gives 650 % 300 = 50, and the title shows
	/// 250.
	/// </summary>
	public void SetVisibleTitle(bool _b) {
		mTitle.gameObject.SetActive(true);
		
		mBtnGroup.gameObject.SetActive(true);
		mBtnGameCenter.gameObject.SetActive(true);
		mBtnStart.gameObject.SetActive(true);
		mBtnStart.GetComponent<tk2dSprite>().SetSprite("play");
		int goal = (int)(Record.GetDie() % 300);
		mTitle.GetComponent<Title>().Init(300 - goal);
	}	
	
	public void SetVisibleFight(bool _b) {
		mState = 0;
		mFight.gameObject.SetActive(true);
		mFight.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
		mFight.color = Color.white;
		mBtnGroup.gameObject.SetActive(true);
		mLTouch.gameObject.SetActive(true);
		mLTouch.color = Color.white;
		mRTouch.gameObject.SetActive(true);
		mRTouch.color = Color.white;
	}
	
	/// <summary>
	/// Step 0 plays the fight sound, steps 1 and 2 pop the scale 2.0 to 0.8 to 1.0, and the last
	/// step fades alpha by 0.02 per frame. The fight text and both touch hints fade together.
	/// Returns true once alpha reaches 0.
	/// </summary>
	public bool UpdateFight() {
		bool ret = false;
		float sz = mFight.transform.localScale.x;
		if (mState == 0) {
			Sound.Play(Sound.eSND.FIGHT);
			mState++;
		} else if (mState == 1) {
			sz -= 0.20f;
			if (sz < 0.8f) {
				sz = 0.8f;
				mState++;
			}
		} else if (mState == 2) {
			sz += 0.20f;
			if (sz > 1.0f) {
				sz = 1.0f;
				mState++;
			}
		} else {
			float a = mFight.color.a - 0.02f;
			if (a <= 0.0f) {
				a = 0.0f;
				ret = true;
			}
			Color color = new Color(1, 1, 1, a);
			mFight.color = color;
			mLTouch.color = color;
			mRTouch.color = color;
		}
		mFight.transform.localScale = new Vector3(sz, sz, 1.0f);
		return ret;
	}
	
	/// <summary>
	/// While paused, the overlay and restart button are shown and the pause button is hidden. A
	/// score of zero or less stays hidden in either state.
	/// </summary>
	public void SetVisiblePause(bool _b) {
		mGamma.SetActive(_b);
		mBtnPause.gameObject.SetActive(!_b);
		mBtnRestart.gameObject.SetActive(_b);
		
		if (mScore.mNum <= 0) {
			mScore.SetVisible(false);
		} else {
			mScore.SetVisible(!_b);
		}
		mScore.SetScore(mScore.mNum);
	}
	
	/// <summary>
	/// Enables the animator together with the object, so the animation runs only while visible.
	/// </summary>
	public void SetVisibleBlood(bool _b) {
		mResultAnim.gameObject.SetActive(_b);
		mResultAnim.GetComponent<Animator>().enabled = _b;
	}
	
	public tk2dSprite[] mBestScores;
	
	/// <summary>
	/// Shows the last score, the new-record mark when earned, and the best score. The start and
	/// game-center buttons stay hidden until UpdateResult reveals them.
	/// </summary>
	public void SetVisibleResult(bool _b) {
		mState = 0;
		mScore.SetVisible(_b);
		if (_b) {
			mScore.SetScore((int)Record.GetScore());
		}
		mResult.gameObject.SetActive(_b);
		
		if (Record.IsNewRecord() && _b) {
			mNewRecord.gameObject.SetActive(true);
		} else {
			mNewRecord.gameObject.SetActive(false);
		}
		mNewRecord.localScale = new Vector3(2.0f, 2.0f, 1.0f);
		
		// The best score is capped at 999 because only three digit sprites exist; its digits fill
		// right to left as in Title.Init.
		int goal = (int)Record.GetBest();
		if (goal > 999) {
			goal = 999;
		}
		string _str = string.Empty + goal;
		int len = _str.Length;
		int cell = 0;
		for (int i = 0; i < 3; i++) {
			mBestScores[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < len; i++) {
			cell = goal % 10;
			mBestScores[2 - i].SetSprite("num_" + cell);
			mBestScores[2 - i].gameObject.SetActive(_b);
			goal /= 10;
		}
		
		mBtnGroup.gameObject.SetActive(_b);
		mBtnGameCenter.gameObject.SetActive(false);
		mBtnStart.gameObject.SetActive(false);
		// The start button now shows the main sprite instead of play.
		mBtnStart.GetComponent<tk2dSprite>().SetSprite("main");
	}
	
	public void SetVisibleRateKey(bool _b) {
		if (_b) {
			mBtnStart.GetComponent<tk2dSprite>().SetSprite("rate");
		} else {
			mBtnStart.GetComponent<tk2dSprite>().SetSprite("main");
		}
	}
	
	float mElapse = 0f;
	
	/// <summary>
	/// Step 0 plays the record sound only if the mark is visible. Steps 1 and 2 pop its scale, and
	/// then it waits more than 0.7 seconds of frame time. At that point it shows the buttons and
	/// returns true, before the scale write, which is already settled at 1.0.
	/// </summary>
	public bool UpdateResult() {
		float sz = mNewRecord.localScale.x;
		if (mState == 0) {
			mElapse = 0f;
			if (mNewRecord.gameObject.activeSelf) {
				Sound.Play(Sound.eSND.NEW_RECORD);
			}
			mState++;
		} else if (mState == 1) {
			sz -= 0.20f;
			if (sz < 0.8f) {
				sz = 0.8f;
				mState++;
			}
		} else if (mState == 2) {
			sz += 0.20f;
			if (sz > 1.0f) {
				sz = 1.0f;
				mState++;
			}
		} else {
			mElapse += Time.deltaTime;
			if (mElapse > 0.7f) {
				mBtnGameCenter.gameObject.SetActive(true);
				mBtnStart.gameObject.SetActive(true);
				return true;
			}
		}
			
		mNewRecord.localScale = new Vector3(sz, sz, 1.0f);
		return false;
	}
	
	public void InitScore() {
		mScore.Init();
	}
}
