/*
 * Static store for deaths, the current score, the best score, the current kill total and the best
 * kill. Save writes everything except the score as newline-separated text, appends an MD5 hash and
 * encrypts the result. Load resets to zeros and saves when there are too few fields or the hash
 * does not match. Init must run first, because the LONG fields are null until Clear creates them.
 */
using UnityEngine;

public class Record
{
    const string mFile = "save.dat";
    private static LONG mDie;
    private static LONG mScore;
    private static LONG mBest;
    private static LONG mCurrKill;
    private static LONG mBestKill;
    private static bool mIsNew = false;

    public static void Init()
    {
        Clear();
        Load();
    }
    public static void Clear()
    {
        mIsNew = false;
        mDie = new LONG(0);
        mScore = new LONG(0);
        mBest = new LONG(0);
        mCurrKill = new LONG(0);
        mBestKill = new LONG(0);
    }
    public static void Load()
    {
        if (Util.IsExistFile(mFile) == true)
        {
            string str = Util.DecryptData(Util.FileRead(mFile));
            // ToStr ends with a newline, so the four values plus the hash split into five parts,
            // and the hash lands in vs[4].
            string[] vs = str.Split('\n');
            if (vs.Length >= 5)
            {
                mDie.Set(Util.ToLong(vs[0]));
                mBest.Set(Util.ToLong(vs[1]));
                mCurrKill.Set(Util.ToLong(vs[2]));
                mBestKill.Set(Util.ToLong(vs[3]));

                // The hash is recomputed from the values just loaded and compared with the stored
                // one.
                str = ToStr();
                if (Util.CheckHash(vs[4], Util.MD5Hash(str)) == false)
                {
                    Clear();
                    Save();
                }
            }
            else
            {
                Clear();
                Save();
            }
        }
        else
        {
            Save();
        }
    }
    public static void Save()
    {
        string str = ToStr();
        string hash = Util.MD5Hash(str);
        Util.FileWrite(mFile, Util.EncryptData(str + hash));
    }
    public static string ToStr()
    {
        return mDie.Get() + "\n" + mBest.Get() + "\n" + mCurrKill.Get() + "\n" + mBestKill.Get() + "\n";
    }
    public static void AddScore( int _a )
    {
        // Points count both toward the score and toward the running kill total. The score is cast
        // to int before adding.
        SetScore((int)GetScore() + _a);
        mCurrKill.Set(mCurrKill.Get() + _a);
    }
    public static void SetScore(int _a)
    {
        mScore.Set(_a);
        // mIsNew ends up true only when this call raised the best score.
        mIsNew = false;
        if (mScore.Get() > mBest.Get())
        {
            mIsNew = true;
            mBest.Set(mScore.Get());
        }
    }
    public static long GetScore()
    {
        return mScore.Get();
    }
    public static void AddDie( int _a )
    {
        mDie.Set(mDie.Get() + _a);
    }
    public static long GetDie()
    {
        return mDie.Get();
    }
    public static long GetBest()
    {
        return mBest.Get();
    }
    public static bool IsNewRecord()
    {
        return mIsNew;
    }
    public static void SetKill(long _a)
    {
        mCurrKill.Set(_a);
    }
    public static long GetKill()
    {
        return mCurrKill.Get();
    }
    public static void SetBestKill( long _a )
    {
        // Keeps only the larger value, so a lower run never lowers the best kill.
        if (_a > mBestKill.Get())
        {
            mBestKill.Set(_a);
        }
    }
    public static long GetBestKill()
    {
        return mBestKill.Get();
    }
    public static bool IsRateKey()
    {
        // True only when deaths mod 300 is 12, for example at 12, 312 or 612 deaths.
        int r = (int)(GetDie() % 300);
        if ((300 - r) == 288) return true;
        return false;
    }
}
