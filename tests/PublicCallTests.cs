/*
 * Checks GameManager's, Sound's and Util's public calls directly rather than through play. Tests
 * that need the games service, sound or files call Start first so the scene and the data folder
 * exist. The pure helpers run without a scene, so nothing else reaches Log, which lets the last
 * test compare Log's text exactly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>GameManager's, Sound's and Util's public calls, grouped by kind.</summary>
public class PublicCallTests : SceneTest
{
    static Vector3 V(float x, float y) => new Vector3(x, y, 0.0f);

    /// <summary>
    /// A square centred on (x, y) with sides of the given size and no depth.
    /// </summary>
    static Bounds Box(float x, float y, float size) => new Bounds(V(x, y), new Vector3(size, size, 0.0f));

    [Fact]
    public void GameManagerSignsInOnceAndUsesTheServiceOnlyWhenSignedIn()
    {
        Start();
        GameManager gm = GameManager.Instance;
        // A second Authenticate while already signed in is refused with a log line, so "signed in"
        // appears only once.
        gm.Authenticate();
        Assert.Contains("Ignoring repeated call", Log.ToString());
        Assert.Single(Log.ToString().Split('\n'), l => l == "PlayGames: signed in");
        gm.ShowAchievementsUI();
        Assert.Contains("PlayGames: achievements", Log.ToString());

        // While signed out, the UI calls and Refresh must print nothing at all.
        gm.SignOut();
        Log.GetStringBuilder().Clear();
        gm.ShowLeaderboardUI();
        gm.ShowAchievementsUI();
        gm.Refresh();
        Assert.Equal("", Log.ToString());

        gm.Authenticate();
        Assert.True(gm.Authenticated);
        Assert.False(gm.Authenticating);
        // The saved-game callbacks must not leave a sign-in pending, and a conflict resolves to
        // null.
        gm.OnStateLoaded(true, 0, new byte[1]);
        gm.OnStateSaved(true, 0);
        Assert.False(gm.Authenticating);
        Assert.Null(gm.OnStateConflict(0, new byte[1], new byte[2]));
    }

    [Fact]
    public void SoundPlaysStopsOneAndStopsAll()
    {
        Start();
        Sound.Play(Sound.eSND.BUTTON);
        Sound.Play(Sound.eSND.SWORD2, 0.5f);
        // Stopping one sound leaves the others playing; StopAll ends the rest.
        Sound.Stop(Sound.eSND.BUTTON);
        Assert.False(Sound.IsPlaying(Sound.eSND.BUTTON));
        Assert.True(Sound.IsPlaying(Sound.eSND.SWORD2));
        Sound.StopAll();
        Assert.False(Sound.IsPlaying(Sound.eSND.SWORD2));
    }

    [Fact]
    public void UtilGeometry()
    {
        // The six-argument form tests a point against a rectangle, the eight-argument form two
        // rectangles against each other.
        Assert.True(Util.IsInRect(1, 1, 0, 0, 2, 2));
        Assert.False(Util.IsInRect(3, 1, 0, 0, 2, 2));
        Assert.True(Util.IsInRect(0, 0, 2, 2, 1, 1, 2, 2));
        Assert.False(Util.IsInRect(0, 0, 1, 1, 2, 0, 1, 1));

        Assert.True(Util.IsLineCross(V(0, 0), V(2, 2), V(0, 2), V(2, 0)));
        Assert.False(Util.IsLineCross(V(0, 0), V(1, 0), V(0, 1), V(1, 1)));
        // Extended, these two lines meet at (1, 1), the end of the first segment but outside the
        // second, so the segments do not cross.
        Assert.False(Util.IsLineCross(V(0, 0), V(1, 1), V(2, 0), V(3, -1)));
        Assert.True(Util.IsCollision(Box(0, 0, 1), Box(0, 0, 1), Box(0.5f, 0.5f, 1), Box(0.5f, 0.5f, 1)));
        // A small box lying wholly inside the large one still counts as a collision.
        Assert.True(Util.IsCollision(Box(0, 0, 1), Box(0, 0, 1), Box(0, 0, 0.2f), Box(0, 0, 0.2f)));
        Assert.False(Util.IsCollision(Box(0, 0, 1), Box(0, 0, 1), Box(5, 5, 1), Box(5, 5, 1)));
        float[] xs = { 0, 1, 1, 0 }, ys = { 0, 0, 1, 1 };
        Assert.True(Util.PointInPolygon(0.5f, 0.5f, xs, ys));
        Assert.False(Util.PointInPolygon(1.5f, 0.5f, xs, ys));

        // A turn of 90 about the origin must carry (0, 1) to (1, 0).
        Vector2 r = Util.RotateZ(0, 1, 0, 0, 90.0f);
        Assert.Equal((1.0f, 0.0f), ((float)Math.Round(r.x, 4), (float)Math.Round(r.y, 4)));
        // The pair 1, 0 must give the same quarter turn: (1, 2) about (1, 1) goes to (2, 1).
        Assert.Equal((2.0f, 1.0f), (Util.RotateZ(1, 2, 1, 1, 1.0f, 0.0f).x, Util.RotateZ(1, 2, 1, 1, 1.0f, 0.0f).y));
        // The step from (1, 1) to (4, 5) is (3, 4), of length 5, so the unit direction is (0.6,
        // 0.8).
        Vector2 look = Util.GetLookAt(new Vector2(1, 1), new Vector2(4, 5));
        Assert.Equal((0.6f, 0.8f), ((float)Math.Round(look.x, 4), (float)Math.Round(look.y, 4)));

        Vector3[] p = { V(0, 0), V(0, 4), V(4, 4), V(4, 0) };
        // At t = 0.5 the cubic weights are 1/8, 3/8, 3/8 and 1/8: x = 4·3/8 + 4/8 = 2 and y =
        // 4·3/8 + 4·3/8 = 3. The array overload must agree.
        Vector3 b = Util.CalcBezierPoint(0.5f, p[0], p[1], p[2], p[3]);
        Assert.Equal((2.0f, 3.0f), (b.x, b.y));
        Assert.Equal(b, Util.CalcBezierPoint(0.5f, p));
        Assert.Equal(2.5f, Util.CalcRate(2, 5));
        GameObject obj = new GameObject("sized");
        Util.Resize(obj, 12, 7, 5, 10);
        Assert.Equal(new Vector3(0.5f, 2.0f, 1.0f), obj.transform.localScale);
    }

    [Fact]
    public void UtilParsing()
    {
        // Text that is not a number, empty or null gives 0 instead of throwing.
        Assert.Equal(12, Util.ToInt("12"));
        Assert.Equal(0, Util.ToInt("non"));
        Assert.Equal(12345678901L, Util.ToLong("12345678901"));
        Assert.Equal(0L, Util.ToLong(""));
        Assert.Equal(0.0f, Util.ToFloat(null));
        Assert.Equal(0.0, Util.ToDouble("non"));
        // The data writes decimals with a dot, also on a device whose locale uses a comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(1.5f, Util.ToFloat("1.5"));
            Assert.Equal(2.25, Util.ToDouble("2.25"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void UtilFiles()
    {
        Start();
        // The file names are relative to the test's data folder.
        Assert.False(Util.IsExistFile("a.csv"));
        Util.FileWrite("a.csv", "a,b\nc");
        Assert.True(Util.IsExistFile("a.csv"));
        Assert.Equal("a,b\nc", Util.FileRead("a.csv"));
        string[][] csv = { new[] { "a", "b" }, new[] { "c" } };
        Assert.Equal(csv, Util.ParseCSV("a.csv"));
        // ParseCSV reads a file, while ParseCSV1 splits the given text; both split rows at
        // newlines and cells at commas.
        Assert.Equal(csv, Util.ParseCSV1("a,b\nc"));

        Util.BinarySerialize(new List<string> { "x", "y" }, "b.bin");
        Assert.Equal(new List<string> { "x", "y" }, Util.BinaryDeserialize("b.bin"));

        Assert.IsType<GameObject>(Util.LoadRes("Prefab/enemy"));
        Directory.CreateDirectory(Path.Combine(Dir, "texts"));
        File.WriteAllText(Path.Combine(Dir, "texts", "hello.txt"), "hello");
        // LoadTxt takes a path under resourcesPath without the extension, so "/texts/hello" reads
        // texts/hello.txt.
        Engine.resourcesPath = Dir;
        Assert.Equal("hello", Util.LoadTxt("/texts/hello"));
    }

    [Fact]
    public void UtilCrypto()
    {
        string sealedText = Util.EncryptData("1\n2\n");
        Assert.Equal("1\n2\n", Util.DecryptData(sealedText));
        // The sealed text must be valid Base64.
        Assert.NotEmpty(Convert.FromBase64String(sealedText));
        // The standard MD5 test value for "abc", in upper-case hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Util.MD5Hash("abc"));
        Assert.True(Util.CheckHash("AB", "AB"));
        Assert.False(Util.CheckHash("AB", "AC"));
        Assert.Equal(new byte[] { 65, 66 }, Util.StrToByteArray("AB"));
    }

    [Fact]
    public void UtilRandomVibrationAndLinks()
    {
        Util.RandSeed(3);
        int[] draws = Enumerable.Range(0, 60).Select(_ => Util.GetRand(1, 3)).ToArray();
        Util.RandSeed(3);
        // The same seed must give the same draws. With 60 draws, all of 1, 2 and 3 appear, so both
        // bounds of the integer range can be drawn.
        Assert.Equal(draws, Enumerable.Range(0, 60).Select(_ => Util.GetRand(1, 3)));
        Assert.Equal(new[] { 1, 2, 3 }, draws.Distinct().OrderBy(d => d));
        Assert.InRange(Util.GetRand(1.0f, 2.0f), 1.0f, 2.0f);

        Util.Vib();
        Util.OpenURL("market://details");
        Assert.Equal("Handheld.Vibrate\nApplication.OpenURL market://details\n", Log.ToString());
    }
}
