/*
 * Provides static helpers for the rest of the game. They cover 2D hit tests and segment-crossing
 * collision, rotation, Bézier curves, and number parsing with fallbacks. They also cover text, CSV
 * and binary files under the persistent data path, loading resources, and random numbers. The rest
 * handle encryption, hashing and device calls. IsCollision builds its answer from IsLineCross and
 * PointInPolygon, and the file helpers build on FileRead and FileWrite.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

public static class Util {

	/// <summary>
	/// Even-odd ray test: for each edge that spans y, the crossing's x is found by interpolation,
	/// and the result flips when it lies left of the point. An odd number of flips means inside.
	/// </summary>
	static public bool PointInPolygon(float x, float y, float[] arrX, float[] arrY) {
		int num = arrX.Length;
		int j = num - 1;
		bool ret = false;
		for (int i = 0; i < num; i++) {
			if ((arrY[i] < y) && ((arrY[j] >= y))||((arrY[j] < y) && (arrY[i] >= y))) {
				if ((arrX[i] <= x) || (arrX[j] <= x)) {
					ret ^= ((arrX[i] + ((y - arrY[i]) / (arrY[j] - arrY[i])) * (arrX[j] - arrX[i])) < x);
				}
			}
			j = i;
		}
		return ret;
	}
	
	/// <summary>
	/// Point-in-rectangle test with x, y as the lower corner; points on the edges count as inside.
	/// </summary>
	static public bool IsInRect(float tx, float ty, float x, float y, float w, float h) {
		if (tx >= x && tx <= (x + w) && ty >= y && ty <= (y + h)) { return true; }
		return false;
	}

	/// <summary>
	/// Two rectangles overlap when the span covering both is no larger than their summed sizes on
	/// each axis. For x 0 to 2 and x 2 to 3, the span is 3 and the sum 3, so touching counts.
	/// </summary>
	static public bool IsInRect(float x1, float y1, float w1, float h1, float x2, float y2, float w2, float h2) {
		float x = Mathf.Min(x1, x2);
		float x_ = Mathf.Max(x1 + w1, x2 + w2);
		float y = Mathf.Min(y1, y2);
		float y_ = Mathf.Max(y1 + h1, y2 + h2);
		
		if ((x_ - x) <= (w1 + w2) && (y_ - y) <= (h1 + h2)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Solves both segments' parameters with cross products. A zero denominator means parallel or
	/// collinear and gives false. A crossing needs both parameters in 0 to 1, ends included.
	/// </summary>
	static public bool IsLineCross(Vector3 ap1, Vector3 ap2, Vector3 bp1, Vector3 bp2) {
		double x;
		double y;
		double vectorSynX = (bp2.y - bp1.y) * (ap2.x - ap1.x) - (bp2.x - bp1.x) * (ap2.y - ap1.y);
		if (vectorSynX == 0) {
			return false;
		}
		double vectorQpX = (bp2.x - bp1.x) * (ap1.y - bp1.y) - (bp2.y - bp1.y) * (ap1.x - bp1.x);
		double vectorQpY = (ap2.x - ap1.x) * (ap1.y - bp1.y) - (ap2.y - ap1.y) * (ap1.x - bp1.x);
		x = vectorQpX / vectorSynX;
		y = vectorQpY / vectorSynX;
		if (x < 0 || x > 1 || y < 0 || y > 1) {
			return false;
		}
		// Both numerators being zero means the crossing is exactly at a1 = b1, which is rejected.
		if (vectorQpX == 0 && vectorQpY == 0) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Builds a quadrilateral from each pair of bounds. The bottom edge is taken from whichever box
	/// has the lower min y and the top edge from the other box's max corners. The two shapes
	/// collide if any of their 16 edge pairs cross or a corner of the second lies inside the first.
	/// </summary>
	static public bool IsCollision(Bounds a1, Bounds a2, Bounds b1, Bounds b2) {
		Vector3 a, b, c, d;
		if (a1.min.y <= a2.min.y) {
			a = new Vector3(a1.min.x, a1.min.y, 0.0f);
			b = new Vector3(a1.max.x, a1.min.y, 0.0f);
			c = new Vector3(a2.max.x, a2.max.y, 0.0f);
			d = new Vector3(a2.min.x, a2.max.y, 0.0f);
		} else {
			a = new Vector3(a2.min.x, a2.min.y, 0.0f);
			b = new Vector3(a2.max.x, a2.min.y, 0.0f);
			c = new Vector3(a1.max.x, a1.max.y, 0.0f);
			d = new Vector3(a1.min.x, a1.max.y, 0.0f);
		}

		Vector3 e, g, h, r;
		if (b1.min.y <= b2.min.y) {
			e = new Vector3(b1.min.x, b1.min.y, 0.0f);
			g = new Vector3(b1.max.x, b1.min.y, 0.0f);
			h = new Vector3(b2.max.x, b2.max.y, 0.0f);
			r = new Vector3(b2.min.x, b2.max.y, 0.0f);
		} else {
			e = new Vector3(b2.min.x, b2.min.y, 0.0f);
			g = new Vector3(b2.max.x, b2.min.y, 0.0f);
			h = new Vector3(b1.max.x, b1.max.y, 0.0f);
			r = new Vector3(b1.min.x, b1.max.y, 0.0f);
		}
		
		if (IsLineCross(a, b, e, g)) {
			return true;
		}
		if (IsLineCross(a, b, g, h)) {
			return true;
		}
		if (IsLineCross(a, b, h, r)) {
			return true;
		}
		if (IsLineCross(a, b, r, e)) {
			return true;
		}
		
		if (IsLineCross(b, c, e, g)) {
			return true;
		}
		if (IsLineCross(b, c, g, h)) {
			return true;
		}
		if (IsLineCross(b, c, h, r)) {
			return true;
		}
		if (IsLineCross(b, c, r, e)) {
			return true;
		}
		
		if (IsLineCross(c, d, e, g)) {
			return true;
		}
		if (IsLineCross(c, d, g, h)) {
			return true;
		}
		if (IsLineCross(c, d, h, r)) {
			return true;
		}
		if (IsLineCross(c, d, r, e)) {
			return true;
		}
		
		if (IsLineCross(d, a, e, g)) {
			return true;
		}
		if (IsLineCross(d, a, g, h)) {
			return true;
		}
		if (IsLineCross(d, a, h, r)) {
			return true;
		}
		if (IsLineCross(d, a, r, e)) {
			return true;
		}
		
		float[] arrX = new float[]{a.x, b.x, c.x, d.x};
		float[] arrY = new float[]{a.y, b.y, c.y, d.y};
		if (PointInPolygon(e.x, e.y, arrX, arrY)) {
			return true;
		}
		if (PointInPolygon(g.x, g.y, arrX, arrY)) {
			return true;
		}
		if (PointInPolygon(h.x, h.y, arrX, arrY)) {
			return true;
		}
		if (PointInPolygon(r.x, r.y, arrX, arrY)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Rotates a point about a center by degrees, clockwise for positive angles with y up: (1, 0)
	/// around the origin by 90 gives (0, -1).
	/// </summary>
	static public Vector2 RotateZ(float tx, float ty, float cx, float cy, float angle) {
		float r = Mathf.Deg2Rad * angle;
		float cosq = Mathf.Cos(r);
		float sinq = Mathf.Sin(r);
		tx -= cx;
		ty -= cy;
		float p1 = tx * cosq + ty * sinq;
		float p2 = ty * cosq - tx * sinq;
		p1 += cx;
		p2 += cy;
		return new Vector2(p1, p2);
	}
	
	/// <summary>
	/// Same rotation with sine and cosine supplied, to avoid recomputing them for many points.
	/// </summary>
	static public Vector2 RotateZ(float tx, float ty, float cx, float cy, float sinq, float cosq) {
		tx -= cx;
		ty -= cy;
		float p1 = tx * cosq + ty * sinq;
		float p2 = ty * cosq - tx * sinq;
		p1 += cx;
		p2 += cy;
		return new Vector2(p1, p2);
	}
	
	/// <summary>
	/// Returns the unit direction from v1 to v2; Unity's Normalize leaves a zero vector when the
	/// points coincide.
	/// </summary>
	static public Vector2 GetLookAt(Vector2 v1, Vector2 v2) {
		Vector2 v = v2 - v1;
		v.Normalize();
		return v;
	}
	
	/// <summary>
	/// Null, empty and "non" give 0; any other text that isn't a valid integer makes Parse throw.
	/// </summary>
	static public int ToInt(string _str) {		
		if (_str == null || _str == string.Empty || _str == "non")
			return 0;
		
		return int.Parse(_str);
	}

	static public long ToLong(string _str) {		
		if (_str == null || _str == string.Empty || _str == "non")
			return 0;
		
		return long.Parse(_str);
	}
	
	/// <summary>
	/// Parsed with the invariant culture so a dot is always the decimal separator.
	/// </summary>
	static public float ToFloat(string _str) {		
		if (_str == null || _str == string.Empty || _str == "non")
			return 0.0f;
		
		return float.Parse(_str, System.Globalization.CultureInfo.InvariantCulture);
	}
	
	static public double ToDouble(string _str) {		
		if (_str == null || _str == string.Empty || _str == "non")
			return 0.0f;
		
		return double.Parse(_str, System.Globalization.CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Each file helper resolves names under Application.persistentDataPath.
	/// </summary>
	static public bool IsExistFile(string filename) {
		FileInfo f = new FileInfo(Application.persistentDataPath + "/" + filename);
		if (f.Exists) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Overwrites any existing file rather than appending.
	/// </summary>
	static public void FileWrite(string filename, string data) {
		StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/" + filename, false, Encoding.GetEncoding("UTF-8"));
		sw.Write(data);
		sw.Close();
	}	
	
	static public string FileRead(string filename) {
		StreamReader sr = new StreamReader(Application.persistentDataPath + "/" + filename, Encoding.GetEncoding("UTF-8"));
		string data = sr.ReadToEnd();
		sr.Close();
		return data;
	}	
	
	/// <summary>
	/// Splits only on newlines and commas, with no quoting. A CRLF file leaves '\r' on each line's
	/// last field, and a trailing newline yields a final row with one empty field.
	/// </summary>
	static public string[][] ParseCSV(string filename) {
		string data = FileRead(filename);
		string[] lines = data.Split ('\n');
		string[] lineValues;
		string[][] array = new string[lines.Length][];
		for (int i = 0; i < lines.Length; i ++)
		{
			lineValues = lines[i].Split(','); 
			array[i] = new string[lineValues.Length];
			for (int j = 0; j < lineValues.Length; j++) array[i][j] = lineValues[j];
		}
		return array;
	}	
	
	/// <summary>
	/// Same splitting as ParseCSV, applied to text already in memory.
	/// </summary>
	static public string[][] ParseCSV1(string data) {
		string[] lines = data.Split ('\n');
		string[] lineValues;
		string[][] array = new string[lines.Length][];
		for (int i = 0; i < lines.Length; i ++)
		{
			lineValues = lines[i].Split(','); 
			array[i] = new string[lineValues.Length];
			for (int j = 0; j < lineValues.Length; j++) array[i][j] = lineValues[j];
		}
		return array;
	}	
	
	/// <summary>
	/// Drops one leading slash so the path suits Resources.Load; an empty name makes Substring
	/// throw.
	/// </summary>
	static public UnityEngine.Object LoadRes(string _filename) {
		string _str = _filename;
		if (_filename.Substring(0, 1) == "/") {
			_str = _filename.Substring(1);
		}
		return Resources.Load(_str);
	}
	
	static public string LoadTxt(string filename) {
		TextAsset txtAsset = (TextAsset)LoadRes(filename);
		return txtAsset.text;
	}
	
	/// <summary>
	/// Ratio of the second size to the first: 200 and 100 give 0.5.
	/// </summary>
	public static float CalcRate(float _size1, float _size2) {
		return _size2 / _size1;
	}
	
	/// <summary>
	/// Cubic Bernstein form; t = 0 gives p0 and t = 1 gives p3.
	/// </summary>
	public static Vector3 CalcBezierPoint(float _t, Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3) {
		float u = 1 - _t;
		float uu = u * u;
		float uuu = uu * u;
		
		float tt = _t * _t;
		float ttt = tt * _t;
		
		Vector3 p = uuu * _p0;
		p += 3 * uu * _t * _p1;
		p += 3 * u * tt * _p2;
		p += ttt * _p3;
		
		return p;
	}
	
	/// <summary>
	/// General Bézier of any degree, with binomial coefficients built step by step. For four
	/// points, n = 3 gives coefficients 3 and 3 inside the loop.
	/// </summary>
	public static Vector3 CalcBezierPoint(float _t, Vector3[] _arr) {
		float u = 1 - _t;
		int n = _arr.Length - 1;
		Vector3 ret = Mathf.Pow(u, n) * _arr[0];
		float coef = 1f;
		for (int i = 1; i < n; i++) {
			coef = coef * (n - i + 1) / i;
			ret += coef * Mathf.Pow(_t, i) * (Mathf.Pow(u, n - i) * (_arr[i]));
		}
		ret += Mathf.Pow(_t, n) * _arr[n];
		return ret;
	}
	
	public static void Vib() {
		if (Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer) {
			Handheld.Vibrate ();
		}
	}
	
	public static void RandSeed(int _seed) {
		UnityEngine.Random.seed = _seed;
	}
	
	/// <summary>
	/// Adds 1 to max because Unity's integer Range excludes its upper bound, so both ends can be
	/// returned.
	/// </summary>
	public static int GetRand(int _min, int _max) {
		return UnityEngine.Random.Range(_min, _max + 1);
	}
	
	public static float GetRand(float _min, float _max) {
		return UnityEngine.Random.Range(_min, _max);
	}
	
	/// <summary>
	/// Scales each axis by dst / (src - 2): a source of 102 and target of 50 give 0.5. The z scale
	/// is left unchanged.
	/// </summary>
	public static void Resize(GameObject obj, float srcW, float srcH, float dstW, float dstH) {
		obj.transform.localScale = new Vector3(dstW / (srcW - 2.0f), dstH / (srcH - 2.0f), obj.transform.localScale.z);
	}

	/// <summary>
	/// UTF-8 text is encrypted with RC2 in CBC mode under a fixed key and IV and returned as
	/// Base64; DecryptData reverses each step.
	/// </summary>
	public static string EncryptData(string str) {
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		
		byte[] key = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_");
        byte[] iv = Encoding.UTF8.GetBytes("IV_PLACEHOLDER__");
				
		RC2 cryptoServiceProvider = new RC2CryptoServiceProvider();
		
        cryptoServiceProvider.Mode = CipherMode.CBC;
        ICryptoTransform transform = cryptoServiceProvider.CreateEncryptor(key, iv);
		
		byte[] returnArray = transform.TransformFinalBlock(bytes, 0, bytes.Length);
		
		return Convert.ToBase64String(returnArray);
	}
	
	public static string DecryptData(string str) {
		byte[] bytes = Convert.FromBase64String(str);
		
		byte[] key = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_");
        byte[] iv = Encoding.UTF8.GetBytes("IV_PLACEHOLDER__");
		
		RC2 cryptoServiceProvider = new RC2CryptoServiceProvider();
		
        cryptoServiceProvider.Mode = CipherMode.CBC;
        ICryptoTransform transform = cryptoServiceProvider.CreateDecryptor(key, iv);
		
		byte[] returnArray = transform.TransformFinalBlock(bytes, 0, bytes.Length);
		
		return Encoding.UTF8.GetString(returnArray);
	}

	/// <summary>
	/// FileMode.Create replaces any existing file; BinaryDeserialize throws if the file is absent.
	/// </summary>
	public static void BinarySerialize(System.Object _obj, string _filename) {
		string _path = Application.persistentDataPath + "/" + _filename;
		BinaryFormatter s = new BinaryFormatter();
		FileStream _fs = new FileStream(_path, FileMode.Create);
		s.Serialize(_fs, _obj);
		_fs.Close();
	}
	
	public static System.Object BinaryDeserialize(string _filename) {
		string _path = Application.persistentDataPath + "/" + _filename;
		BinaryFormatter s = new BinaryFormatter();
		using (FileStream _fs = new FileStream(_path, FileMode.Open)) {
			return s.Deserialize(_fs);
		}
	}
	
	public static byte[] StrToByteArray(string _str) {
		System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
		return encoding.GetBytes(_str);
	}
	
	/// <summary>
	/// Returns the MD5 digest as 32 uppercase hex characters. CheckHash compares strings exactly,
	/// so case must match.
	/// </summary>
	public static string MD5Hash(string str) {
		StringBuilder sb = new StringBuilder();
		byte[] bytes = Encoding.ASCII.GetBytes(str);
		byte[] hash = new MD5CryptoServiceProvider().ComputeHash(bytes);
		for (int i = 0; i < hash.Length; i++) {
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}
	
	public static bool CheckHash(string _src, string _dst) {
		if (_src != _dst) {
			return false;
		}
		return true;
	}
	
	public static void OpenURL(string _url) {
		Application.OpenURL(_url);
	}
}
