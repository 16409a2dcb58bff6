using UnityEngine;

/// <summary>
/// The ending window at each 300th death. PlayWnd sends it the kill count; a tap closes it and
/// returns to the title.
/// </summary>
public class EndingWnd : MonoBehaviour
{
    public tk2dSprite[] mNums = null;

    /// <summary>
    /// Fills the digit sprites from the right, as Title and Score do; a count wider than the
    /// sprites shows its lowest digits.
    /// </summary>
    void SetKill( long _kill )
    {
        int len = mNums.Length;
        string str = string.Empty + _kill;
        for (int i = 0; i < len; i++)
        {
            mNums[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < str.Length && i < len; i++)
        {
            mNums[len - 1 - i].SetSprite("num_" + (_kill % 10));
            mNums[len - 1 - i].gameObject.SetActive(true);
            _kill /= 10;
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) == true)
        {
            Destroy(gameObject);
            PlayWnd.mInst.SetState(PlayWnd.eSTATE.TITLE);
        }
    }
}
