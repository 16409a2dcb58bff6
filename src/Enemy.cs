/*
 * Runs one enemy through waiting, running across the screen, and being knocked away or killed,
 * with estate as the state. Init and Respawn place it at x ±5.2 on the side given by the sign of
 * localScale.x. Update moves READY to MOVE once mDelay has passed, and recycles it through Respawn
 * when it leaves the screen. Init leaves the state at INIT, so the enemy stays idle until another
 * object sets READY. ApplyDie switches to FLY or DIE, and SetVisible hides or shows it by moving
 * it along z.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public enum eSTATE
    {
        INIT = 0,
        READY,
        MOVE,
        FLY,
        DIE,
    }
    public eSTATE estate = eSTATE.READY;
    /// <summary>
    /// The run type picks the run animation, the collider offset, the shadow offset and the die
    /// animation.
    /// </summary>
    public int mRunType;
    float mDelay;
    float mTime;
    float mSpd;
    /// <summary>
    /// Degrees of rotation applied each frame in FLY. It grows by 0.5 every frame, so the spin
    /// speeds up.
    /// </summary>
    float mAngle;

    Animator mAnim;
    Animator mAnimDie;
    Animator mAnimBlood;
    BoxCollider2D mBox2D;
    Transform mShadow;
    Transform mTrans;

    void Awake()
    {
        mTrans = transform;
        mBox2D = GetComponent<BoxCollider2D>();
        mAnim = GetComponent<Animator>();
        mAnimDie = mTrans.Find("Die").GetComponent<Animator>();
        mAnimBlood = mTrans.Find("blood").GetComponent<Animator>();
        mShadow = mTrans.Find("shadow");
        // Awake forces INIT so the enemy does nothing in Update until it is placed and released.
        estate = eSTATE.INIT;
    }

    void Start()
	{}

    void OnCollisionEnter2D(Collision2D _other)
    {
        if (_other.gameObject.tag == "PLAYER")
        {
        }
    }

	void Update()
	{
        if (estate == eSTATE.READY)
        {
            mTime += Time.deltaTime;
            if (mTime >= mDelay)
            {
                mAnim.enabled = true;
                estate = eSTATE.MOVE;
                // The direction is -1 times the facing. With localScale.x -1 and mSpd 4, the
                // velocity is (4, 0), so an enemy placed at x -5.2 runs right.
                rigidbody2D.velocity = new Vector2(-1.0f, 0.0f) * mTrans.localScale.x * mSpd;
            }
        }
        else if (estate == eSTATE.MOVE)
        {
            // The bound is checked only on the side the enemy is heading toward. This keeps its
            // start point, just past the opposite bound, from triggering a respawn.
            if (rigidbody2D.velocity.x < 0.0f)
            {
                if (mTrans.position.x < -5.0f)
                {
                    Respawn();
                    return;
                }
            }
            if (rigidbody2D.velocity.x > 0.0f)
            {
                if (mTrans.position.x > 5.0f)
                {
                    Respawn();
                }
            }
        }
        else if (estate == eSTATE.FLY)
        {
            mTrans.Rotate(Vector3.back, mAngle * mTrans.localScale.x);
            mAngle += 0.5f;
            // Recycles the enemy once it leaves the box x ±5, y ±2.4.
            if (mTrans.position.x < -5.0f || mTrans.position.x > 5.0f || mTrans.position.y < -2.4f || mTrans.position.y > 2.4f)
            {
                Respawn();
            }
        }
	}

    public void Init( int _idx )
    {
        mTrans.rotation = Quaternion.identity;
        mRunType = Util.GetRand( 1, 3 );
        mSpd = 4.0f;
        mAnim.speed = 0.8f;
        mAnim.SetInteger( "run_type", mRunType );
        estate = eSTATE.INIT;
        mTime = 0.0f;
        // The first delay equals the index in seconds, so enemies set up together start one after
        // another.
        mDelay = _idx * 1.0f;
        if ( mTrans.localScale.x < 0.0f )
        {
            mTrans.position = new Vector3(-5.2f, -0.84f, 5.0f);
        }
        else
        {
            mTrans.position = new Vector3(5.2f, -0.84f, 5.0f);
        }
        rigidbody2D.velocity = Vector2.zero;
        InitRunType(mRunType);
        // The animator stays off until the READY delay runs out in Update.
        mAnim.enabled = false;
    }
    public void Respawn()
    {
        float sc = Record.GetScore();
        mTrans.rotation = Quaternion.identity;
        mRunType = Util.GetRand( 1, 3 );
        int rspd = Util.GetRand( 4, 6 );
        mSpd = rspd + sc * 0.02f;
        mAnim.speed = 0.8f + 0.8f * ( mSpd / 4.0f );
        mAnim.SetInteger( "run_type", mRunType );
        // Unlike Init, this goes straight to READY, so the enemy runs again after 1 to 3 seconds
        // with no outside call.
        estate = eSTATE.READY;
        mTime = 0.0f;
        mDelay = Util.GetRand(1.0f, 3.0f);
        if ( mTrans.localScale.x < 0.0f )
        {
            mTrans.position = new Vector3(-5.2f, -0.84f, 5.0f);
        }
        else
        {
            mTrans.position = new Vector3(5.2f, -0.84f, 5.0f);
        }
        rigidbody2D.velocity = Vector2.zero;
        InitRunType(mRunType);
        mAnim.enabled = false;
    }
    private void InitRunType( int _run )
    {
        // Size and center are reset first, so a previous run type's offset does not carry over.
        mBox2D.size = new Vector2(1.0f, 1.38f);
        mBox2D.center = Vector2.zero;
        if (_run == 2)
        {
            mBox2D.center = new Vector2(0.1f, 0.0f);
        }
        else if (_run == 3)
        {
            mBox2D.center = new Vector2(0.3f, 0.0f);
        }

        mShadow.gameObject.SetActive(true);
        // The shadow's x is 0.2 × (run − 1): 0 for run 1 and 0.4 for run 3. It is re-enabled
        // because ApplyDie hides it.
        mShadow.localPosition = new Vector3(0.0f + 0.2f * (_run - 1), mShadow.localPosition.y, mShadow.localPosition.z);
    }

    private void ApplyFly(bool _up)
    {
        Vector2 v = Util.RotateZ(0, 1, 0, 0, Util.GetRand(75.0f, 105.0f));
        if (_up)
        {
            v = Util.RotateZ(0, 1, 0, 0, Util.GetRand(45.0f, 60.0f));
        }
        // The horizontal part is flipped by the facing sign, so the enemy is thrown the same way
        // it was running.
        v.x *= mTrans.localScale.x;
        rigidbody2D.velocity = v * Util.GetRand(40.0f, 50.0f);
        mAngle = 1.0f;
        mAnim.enabled = false;
        estate = eSTATE.FLY;
    }
    /// <summary>
    /// Types 1 and 2 throw the enemy, with 2 using the shallower 45–60 range. Types 3 to 6 stop it
    /// and push it back to z 30. For run type r the die animation is 2r−1 for type 3 and 2r for
    /// types 4 to 6, so r = 2 gives 3 or 4. Any other type only stops the animator and hides the
    /// shadow.
    /// </summary>
    public void ApplyDie( int _type )
    {
        mAnim.enabled = false;
        mShadow.gameObject.SetActive(false);
        if (_type == 1)
        {
            ApplyFly(false);
        }
        else if (_type == 2)
        {
            ApplyFly(true);
        }
        else if (_type == 3)
        {
            mAnim.enabled = false;
            estate = eSTATE.DIE;
            rigidbody2D.velocity = Vector2.zero;
            mTrans.position = new Vector3(mTrans.position.x, mTrans.position.y, 30.0f);
            mAnimDie.SetInteger("die_type", mRunType * 2 - 1);
            mAnimBlood.SetInteger("blood_type", 1);
        }
        else if (_type == 4 || _type == 5 || _type == 6)
        {
            mAnim.enabled = false;
            estate = eSTATE.DIE;
            rigidbody2D.velocity = Vector2.zero;
            mTrans.position = new Vector3(mTrans.position.x, mTrans.position.y, 30.0f);
            mAnimDie.SetInteger("die_type", mRunType * 2);
            mAnimBlood.SetInteger("blood_type", 2);
        }
    }
    public void SetVisible( bool _b )
    {
        // A dead enemy stays at z 30 even when asked to show, because z 5 is the visible depth.
        if (_b == false || estate == eSTATE.DIE)
        {
            mTrans.position = new Vector3(mTrans.position.x, mTrans.position.y, 30.0f);
            mShadow.gameObject.SetActive(false);
        }
        else
        {
            mTrans.position = new Vector3(mTrans.position.x, mTrans.position.y, 5.0f);
            mShadow.gameObject.SetActive(true);
        }
    }
}
