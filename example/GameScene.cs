using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the objects and prefabs that the scripts look up, as the
/// engine's scene and inspector would, then runs frames on typed commands.
/// Screen (800x480 pixels, origin at the bottom left): start (280, 80), leaderboard (520, 80),
/// pause/resume (752, 432), exit dialog yes (320, 240) and no (480, 240).
/// </summary>
public class GameScene
{
    public Transform mCloud;
    Transform mUI;
    Transform mExit;
    Transform mEnding;
    tk2dSprite[] mTitleNums;
    tk2dSprite[] mScoreNums;
    tk2dSprite[] mBestNums;
    tk2dSprite[] mEndingNums;

    /// <summary>Builds the scene with its save file in _dataPath and runs its first frame.</summary>
    public static GameScene Build(string _dataPath)
    {
        Engine.Reset();
        Directory.CreateDirectory(_dataPath);
        Application.persistentDataPath = _dataPath;
        GameScene scene = new GameScene();
        scene.BuildScene();
        Engine.Frame();
        return scene;
    }

    void BuildScene()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<tk2dCamera>();

        GameObject sound = new GameObject("Sound");
        foreach (Sound.eSND s in Enum.GetValues(typeof(Sound.eSND)))
        {
            sound.AddComponent<AudioSource>();
        }
        sound.AddComponent<Sound>();

        mCloud = Node(null, "cloud", 0.0f, 2.0f);
        mCloud.gameObject.AddComponent<CloudBG>();

        Engine.AddPrefab("Prefab/enemy", BuildEnemy);
        Engine.AddPrefab("Prefab/EndingWnd", BuildEnding);

        Transform wnd = Node(null, "PlayWnd", 0.0f, 0.0f);
        Transform player = Node(wnd, "player", 0.0f, -0.84f);
        player.gameObject.tag = "PLAYER";
        player.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.0f, 1.38f);
        player.gameObject.AddComponent<CPlayer>();
        Transform playerDie = Node(wnd, "player_die", 0.0f, -0.84f);
        playerDie.gameObject.AddComponent<Animator>();
        playerDie.gameObject.AddComponent<PlayerDie>();

        mUI = Node(wnd, "UI", 0.0f, 0.0f);
        Transform btns = Node(mUI, "btns", 0.0f, 0.0f);
        Sprite(btns, "touch_left", -3.0f, 0.0f);
        Sprite(btns, "touch_right", 3.0f, 0.0f);
        Button(btns, "gamecenter", 1.5f, -2.0f, 2.0f, 1.0f);
        Button(btns, "start", -1.5f, -2.0f, 2.0f, 1.0f).gameObject.AddComponent<tk2dSprite>();
        Sprite(mUI, "fight", 0.0f, 0.0f);
        Sprite(mUI, "miss", 0.0f, 0.0f);

        Transform score = Node(mUI, "score", 0.0f, 1.5f);
        Node(score, "num_blood_ef", 0.0f, 0.0f).gameObject.AddComponent<Animator>();
        mScoreNums = Digits(score, 3);
        score.gameObject.AddComponent<Score>().mSprites = mScoreNums;

        Button(mUI, "stop", 4.4f, 2.4f, 1.0f, 1.0f);
        Button(mUI, "restart", 4.4f, 2.4f, 1.0f, 1.0f);

        Transform title = Node(mUI, "title", 0.0f, 0.5f);
        Transform number = Node(title, "number", 0.0f, 0.0f);
        mTitleNums = Digits(number, 3);
        Title t = title.gameObject.AddComponent<Title>();
        t.mNumber = number;
        t.mNums = mTitleNums;

        Transform result = Node(mUI, "result_record", 0.0f, 0.0f);
        Node(result, "new_record", 0.0f, 1.0f);
        mBestNums = Digits(Node(Node(result, "best", 0.0f, -0.5f), "score", 0.0f, 0.0f), 3);
        Transform resultAni = Node(mUI, "result_ani", 0.0f, 0.0f);
        resultAni.gameObject.AddComponent<Animator>();
        resultAni.gameObject.AddComponent<ResultAni>();
        Node(mUI, "gamma", 0.0f, 0.0f);
        mUI.gameObject.AddComponent<UI>().mBestScores = mBestNums;

        mExit = Node(wnd, "exit", 0.0f, 0.0f);
        Button(mExit, "yes", -1.0f, 0.0f, 1.6f, 0.8f);
        Button(mExit, "no", 1.0f, 0.0f, 1.6f, 0.8f);

        wnd.gameObject.AddComponent<PlayWnd>();
    }

    GameObject BuildEnemy()
    {
        Transform enemy = Node(null, "enemy", 0.0f, 0.0f);
        GameObject go = enemy.gameObject;
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        Transform die = Node(enemy, "Die", 0.0f, 0.0f);
        die.gameObject.AddComponent<Animator>();
        die.gameObject.AddComponent<EnemyDie>();
        Node(enemy, "blood", 0.0f, 0.0f).gameObject.AddComponent<Animator>();
        Node(enemy, "shadow", 0.0f, -0.7f);
        go.AddComponent<Enemy>();
        return go;
    }

    GameObject BuildEnding()
    {
        mEnding = Node(null, "EndingWnd", 0.0f, 0.0f);
        mEndingNums = Digits(mEnding, 6);
        mEnding.gameObject.AddComponent<EndingWnd>().mNums = mEndingNums;
        return mEnding.gameObject;
    }

    static Transform Node(Transform _parent, string _name, float _x, float _y)
    {
        Transform t = new GameObject(_name).transform;
        t.parent = _parent;
        t.localPosition = new Vector3(_x, _y, 0.0f);
        return t;
    }

    static Transform Sprite(Transform _parent, string _name, float _x, float _y)
    {
        Transform t = Node(_parent, _name, _x, _y);
        t.gameObject.AddComponent<tk2dSprite>();
        return t;
    }

    static Transform Button(Transform _parent, string _name, float _x, float _y, float _w, float _h)
    {
        Transform t = Node(_parent, _name, _x, _y);
        t.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(_w, _h);
        return t;
    }

    // Digit sprites named 0, 1, 2, ... in a row.
    static tk2dSprite[] Digits(Transform _parent, int _count)
    {
        return Enumerable.Range(0, _count).Select(i => Sprite(_parent, "" + i, i * 0.75f, 0.0f).GetComponent<tk2dSprite>()).ToArray();
    }

    /// <summary>
    /// tap X Y (screen pixels), back, or wait SECONDS; answers with Status().
    /// </summary>
    public string Run(string _command)
    {
        string[] w = _command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string cmd = w.Length > 0 ? w[0] : "";
        if (cmd == "tap" && w.Length == 3)
        {
            Engine.Frame(new Vector3(Number(w[1]), Number(w[2]), 0.0f));
        }
        else if (cmd == "back")
        {
            Engine.Frame(null, true);
        }
        else if (cmd == "wait" && w.Length == 2)
        {
            for (int i = (int)Math.Round(Number(w[1]) / Engine.FRAME_TIME); i > 0 && Engine.quit == false; i--)
            {
                Engine.Frame();
            }
        }
        else
        {
            return "commands: tap X Y | back | wait SECONDS | quit";
        }
        return Status();
    }

    static float Number(string _s)
    {
        return float.Parse(_s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// PlayWnd's state, Record's numbers, then what the screen shows: the active objects, their
    /// digits and the x of each running enemy.
    /// </summary>
    public string Status()
    {
        List<string> shown = new List<string>();
        Transform btns = mUI.Find("btns");
        Transform result = mUI.Find("result_record");
        Show(shown, mUI.Find("title"), Read(mTitleNums));
        Show(shown, btns.Find("start"), btns.Find("start").GetComponent<tk2dSprite>().spriteName);
        Show(shown, btns.Find("gamecenter"), "");
        Show(shown, btns.Find("touch_left"), "");
        Show(shown, btns.Find("touch_right"), "");
        foreach (string name in new[] { "fight", "miss", "stop", "restart", "gamma" })
        {
            Show(shown, mUI.Find(name), "");
        }
        Show(shown, mUI.Find("score"), Read(mScoreNums));
        Show(shown, result, "best " + Read(mBestNums));
        Show(shown, result.Find("new_record"), "");
        Show(shown, mUI.Find("result_ani"), "");
        Show(shown, mUI.parent.Find("player"), "");
        Show(shown, mUI.parent.Find("player_die"), "");
        Show(shown, mExit, "yes/no");
        if (mEnding != null)
        {
            Show(shown, mEnding, Read(mEndingNums));
        }
        string runners = string.Join(" ", mUI.parent.Cast<Transform>()
            .Where(t => t.GetComponent<Enemy>()?.estate == Enemy.eSTATE.MOVE)
            .Select(t => t.position.x.ToString("0.0", CultureInfo.InvariantCulture)));
        if (runners != "")
        {
            shown.Add("runners at x " + runners);
        }
        return string.Format("{0} | score {1} best {2} deaths {3} kills {4} bestkill {5} | {6}",
            PlayWnd.mInst.mState, Record.GetScore(), Record.GetBest(), Record.GetDie(),
            Record.GetKill(), Record.GetBestKill(), string.Join(", ", shown));
    }

    static void Show(List<string> _shown, Transform _t, string _what)
    {
        if (_t.gameObject.activeInHierarchy)
        {
            _shown.Add((_t.gameObject.name + " " + _what).Trim());
        }
    }

    // The digits that the active sprites show, left to right.
    static string Read(tk2dSprite[] _nums)
    {
        return string.Concat(_nums.Where(n => n.gameObject.activeInHierarchy).Select(n => n.spriteName.Substring(4)));
    }
}
