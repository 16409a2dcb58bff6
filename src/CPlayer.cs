using UnityEngine;

/// <summary>
/// The fighter in the middle. A tap slashes the tapped side and kills the nearest running enemy
/// in reach; an enemy whose box meets the player's box ends the round.
/// </summary>
public class CPlayer : MonoBehaviour
{
    // Reach of the sword from the player's x to an enemy's x. A box meets the player's near 1.0,
    // so a tap up to 1 unit before contact still kills.
    const float REACH = 2.0f;

    bool mIsLive;
    BoxCollider2D mBox2D;
    Transform mTrans;

    void Awake()
    {
        mTrans = transform;
        mBox2D = GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Alive and facing left, its start side. Scale +1 faces left, as for the enemies.
    /// </summary>
    public void Init()
    {
        SetLive(true);
        mTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void SetLive( bool _b )
    {
        mIsLive = _b;
        gameObject.SetActive(_b);
    }

    public void UpdateKey( Vector3 _pos )
    {
        if (mIsLive == false)
        {
            return;
        }
        // -1 slashes left, +1 right; the player turns to that side.
        float side = (_pos.x < mTrans.position.x) ? -1.0f : 1.0f;
        mTrans.localScale = new Vector3(-side, 1.0f, 1.0f);
        Sound.Play(Util.GetRand(0, 1) == 0 ? Sound.eSND.SWORD1 : Sound.eSND.SWORD2);

        Enemy target = null;
        float near = REACH;
        foreach (Transform child in mTrans.parent)
        {
            Enemy enemy = Running(child);
            if (enemy == null)
            {
                continue;
            }
            float dist = (child.position.x - mTrans.position.x) * side;
            if (dist >= 0.0f && dist <= near)
            {
                near = dist;
                target = enemy;
            }
        }

        if (target != null)
        {
            target.ApplyDie(Util.GetRand(1, 6));
            Sound.Play(Sound.eSND.ENEMY_DIE1 + Util.GetRand(0, 2));
            Record.AddScore(1);
            Score.mInst.Plus(1);
        }
        else
        {
            UI.mInst.PlayMiss();
            Sound.Play(Sound.eSND.MISS);
        }
    }

    /// <summary>
    /// True once a running enemy's box, shifted by its run type's centre, meets the player's box.
    /// </summary>
    public bool CheckDie()
    {
        if (mIsLive == false)
        {
            return false;
        }
        float px = mTrans.position.x + mBox2D.center.x - mBox2D.size.x * 0.5f;
        float py = mTrans.position.y + mBox2D.center.y - mBox2D.size.y * 0.5f;
        foreach (Transform child in mTrans.parent)
        {
            Enemy enemy = Running(child);
            if (enemy == null)
            {
                continue;
            }
            BoxCollider2D box = child.GetComponent<BoxCollider2D>();
            float ex = child.position.x + box.center.x * child.localScale.x - box.size.x * 0.5f;
            float ey = child.position.y + box.center.y - box.size.y * 0.5f;
            if (Util.IsInRect(px, py, mBox2D.size.x, mBox2D.size.y, ex, ey, box.size.x, box.size.y) == true)
            {
                return true;
            }
        }
        return false;
    }

    // The enemy on this child of the scene while it runs in, else null.
    static Enemy Running( Transform _child )
    {
        Enemy enemy = _child.GetComponent<Enemy>();
        return (enemy != null && enemy.estate == Enemy.eSTATE.MOVE) ? enemy : null;
    }
}
