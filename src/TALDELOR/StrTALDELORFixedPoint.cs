/*
 * Fixed-point arithmetic with 2D and 3D vectors and a rectangle built on it. A value is an int
 * counted in steps of 2^-s_ShiftValue. The static constructor fills the constants and the integer
 * squares table for the default shift; SetShiftValue refills them and has CLHSFixedPointMath load
 * or build PI, G and its tables. Add and Sub work on raw ints, while Mul and Div widen to long and
 * round through _Round, and the vector and rect types apply these per component. The shift is
 * shared by every value, so raw numbers kept from before a SetShiftValue call are read at the new
 * scale.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace TALDELOR
{
	/// <summary>
	/// 고정소수점 값: m_RawData / 2^s_ShiftValue. The raw int is the same on every machine and goes into packets and files.
	/// double -> raw, * and / all round to the nearest raw value, halves away from zero (* and / through long); / never rounds across a whole number.
	/// </summary>
	public struct StrTALDELORFixedPoint
	{
		/// <summary>
		/// At 20 one whole is raw 1048576, and the int holds wholes up to int.MaxValue &gt;&gt; 20,
		/// which is 2047.
		/// </summary>
		public static int s_ShiftValue = 20;
		/// <summary>
		/// Filled by _SetupConstants; SetShiftValue may then replace s_PI and s_G with loaded
		/// values.
		/// </summary>
		public static StrTALDELORFixedPoint s_Zero, s_One, s_PI, s_2PI, s_PIDiv2, s_G;
		public static StrTALDELORFixedPoint[] s_SqrIntTable; // 1, 4, 9, ... while the square fits in the raw int

		/// <summary>
		/// A default struct has raw 0, so it equals s_Zero.
		/// </summary>
		private int m_RawData;

		static StrTALDELORFixedPoint()
		{
			_SetupConstants();
		}

		public StrTALDELORFixedPoint(double data)
		{
			// The field is assigned before the instance method SetData runs, so the struct is
			// fully assigned first.
			m_RawData = 0;
			SetData(data);
		}

		/// <summary>
		/// PI, G and the math tables then come from GAMEDATA ETC/Math{shift}.dat; without that file the tables are built here.
		/// </summary>
		public static void SetShiftValue(int shift)
		{
			// The shift is set first because every constant built below is scaled by it.
			s_ShiftValue = shift;
			_SetupConstants();
			if(!CLHSFixedPointMath.LoadMathTables(ref s_PI, ref s_G))
			{
				CLHSFixedPointMath.MakeMathTables();
			}
			// Recomputed after loading because the loaded s_PI can differ from the one
			// _SetupConstants rounded.
			s_2PI = s_PI * 2;
			s_PIDiv2 = s_PI / 2;
		}

		private static void _SetupConstants()
		{
			s_Zero = new StrTALDELORFixedPoint(0);
			s_One = new StrTALDELORFixedPoint(1);
			s_PI = new StrTALDELORFixedPoint(Math.PI);
			s_2PI = s_PI * 2;
			s_PIDiv2 = s_PI / 2;
			s_G = new StrTALDELORFixedPoint(9.8);
			// At shift 20, int.MaxValue >> 20 is 2047, whose square root truncates to 45, so the
			// table holds 1 up to 2025.
			s_SqrIntTable = new StrTALDELORFixedPoint[(int)Math.Sqrt(int.MaxValue >> s_ShiftValue)];
			for(int iter = 0; iter < s_SqrIntTable.Length; ++iter)
			{
				s_SqrIntTable[iter] = new StrTALDELORFixedPoint((iter + 1) * (iter + 1));
			}
		}

		// n / d to the nearest int, halves away from zero (so π/2 / 2π is exactly 0.25 and the trig tables hit their exact entries)
		private static int _Round(long n, long d)
		{
			// Example: 7 / 2 gives q 3, r 1, and 2 >= 2 makes q 4; for -7 / 2, q is -3, r -1, the
			// signs differ, so q becomes -4.
			long q = n / d, r = n % d;
			if(2 * Math.Abs(r) >= Math.Abs(d)) q += ((n < 0) != (d < 0)) ? -1 : 1;
			return (int)q;
		}

		/// <summary>
		/// Sets the raw int with no scaling, unlike the double constructor; negation uses it.
		/// </summary>
		private static StrTALDELORFixedPoint _Raw(int raw)
		{
			StrTALDELORFixedPoint ret = new StrTALDELORFixedPoint();
			ret.m_RawData = raw;
			return ret;
		}

		public void SetData(double data)
		{
			// Example at shift 20: 1.5 becomes 1572864, and a value halfway between two steps
			// rounds away from zero.
			m_RawData = (int)(long)Math.Round(data * (1L << s_ShiftValue), MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Raw access with no scaling, for values read from or written to packets and files.
		/// </summary>
		public void SetRawData(int data) { m_RawData = data; }
		public int GetRawData() { return m_RawData; }
		public float GetFloat() { return (float)(double)this; }

		/// <summary>
		/// Both operands share the scale, so raw sums need no rounding.
		/// </summary>
		public void Add(StrTALDELORFixedPoint data) { m_RawData += data.m_RawData; }
		public void Sub(StrTALDELORFixedPoint data) { m_RawData -= data.m_RawData; }
		/// <summary>
		/// Example: 1.5 * 2.0 is 1572864 * 2097152 = 3298534883328 in long, and dividing by 1048576
		/// gives 3145728, which is 3.0.
		/// </summary>
		public void Mul(StrTALDELORFixedPoint data) { m_RawData = _Round((long)m_RawData * data.m_RawData, 1L << s_ShiftValue); }
		public void Div(StrTALDELORFixedPoint data)
		{
			// Rounding stays inside the quotient's whole part: a fraction of a whole (an angle over 2π) stays below it.
			long n = (long)m_RawData << s_ShiftValue, whole = 1L << s_ShiftValue;
			// Example: raw 2097151 / raw 2097152 is 1048575.5 steps, which rounds to 1048576, a
			// whole 1, while the truncated quotient's whole part is 0, so the truncated 1048575 is
			// kept. A raw zero divisor throws DivideByZeroException from the long division.
			int q = _Round(n, data.m_RawData);
			m_RawData = (q / whole == n / data.m_RawData / whole) ? q : (int)(n / data.m_RawData);
		}
		/// <summary>
		/// The raw remainder is already at the shared scale: 5.5 mod 2 gives raw 1572864, which is
		/// 1.5, and its sign follows the left operand.
		/// </summary>
		public void Mod(StrTALDELORFixedPoint data) { m_RawData %= data.m_RawData; }

		/// <summary>
		/// Each operator changes its own copy of the struct a, so the caller's operands stay as
		/// they were.
		/// </summary>
		public static StrTALDELORFixedPoint operator +(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { a.Add(b); return a; }
		public static StrTALDELORFixedPoint operator -(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { a.Sub(b); return a; }
		public static StrTALDELORFixedPoint operator *(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { a.Mul(b); return a; }
		public static StrTALDELORFixedPoint operator /(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { a.Div(b); return a; }
		public static StrTALDELORFixedPoint operator -(StrTALDELORFixedPoint a) { return _Raw(-a.m_RawData); }
		/// <summary>
		/// Raw order matches value order because every value shares one scale.
		/// </summary>
		public static bool operator <(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { return a.m_RawData < b.m_RawData; }
		public static bool operator <=(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { return a.m_RawData <= b.m_RawData; }
		public static bool operator >(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { return a.m_RawData > b.m_RawData; }
		public static bool operator >=(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { return a.m_RawData >= b.m_RawData; }
		public static bool operator ==(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { return a.m_RawData == b.m_RawData; }
		public static bool operator !=(StrTALDELORFixedPoint a, StrTALDELORFixedPoint b) { return a.m_RawData != b.m_RawData; }

		// int and float reach this through double, so every mixed operand is rounded into fixed point first.
		public static implicit operator StrTALDELORFixedPoint(double data) { return new StrTALDELORFixedPoint(data); }
		/// <summary>
		/// Exact, since any int fits a double's mantissa.
		/// </summary>
		public static implicit operator double(StrTALDELORFixedPoint data) { return data.m_RawData / (double)(1L << s_ShiftValue); }
		/// <summary>
		/// A float keeps 24 bits of mantissa, so large raw values lose their lowest steps.
		/// </summary>
		public static implicit operator float(StrTALDELORFixedPoint data) { return (float)(double)data; }

		/// <summary>
		/// Invariant culture keeps the decimal point a period whatever the machine's locale.
		/// </summary>
		public override string ToString() { return ((double)this).ToString(CultureInfo.InvariantCulture); }
	}

	public struct StrTALDELORFixedVector2
	{
		public StrTALDELORFixedPoint x, y;

		public static StrTALDELORFixedVector2 zero { get { return new StrTALDELORFixedVector2(); } }

		public StrTALDELORFixedVector2(StrTALDELORFixedPoint x, StrTALDELORFixedPoint y) { this.x = x; this.y = y; }
		/// <summary>
		/// Each float goes through the double conversion and is rounded to the nearest step.
		/// </summary>
		public StrTALDELORFixedVector2(Vector2 v) { x = v.x; y = v.y; }

		public void Set(StrTALDELORFixedPoint x, StrTALDELORFixedPoint y) { this.x = x; this.y = y; }
		public void SetData(Vector2 v) { x = v.x; y = v.y; }
		public void SetData(StrTALDELORFixedVector2 v) { this = v; }
		// A sum of squares past the largest square Sqrt knows (45², near the raw int's end) would wrap below zero or miss the
		// tables: such a vector is measured at a 16th of its size.
		internal static bool _TooLong(double sqr) { return sqr > (double)StrTALDELORFixedPoint.s_SqrIntTable[StrTALDELORFixedPoint.s_SqrIntTable.Length - 1]; }

		/// <summary>
		/// Example: x = y = 40 gives 3200, past 2025, so 2.5 and 2.5 are measured instead, about
		/// 3.54, which times 16 is about 56.57; a vector still too long after one scaling is scaled
		/// again by the recursion.
		/// </summary>
		public StrTALDELORFixedPoint Magnitude()
		{
			// The sum of squares is taken in double so the check itself cannot wrap.
			double dx = x, dy = y;
			if(_TooLong(dx * dx + dy * dy)) return (this * (StrTALDELORFixedPoint.s_One / 16)).Magnitude() * 16;
			return CLHSFixedPointMath.Sqrt(x * x + y * y);
		}
		public void Mul(StrTALDELORFixedPoint d) { x.Mul(d); y.Mul(d); }
		public void Div(StrTALDELORFixedPoint d) { x.Div(d); y.Div(d); }

		public static StrTALDELORFixedVector2 operator +(StrTALDELORFixedVector2 a, StrTALDELORFixedVector2 b) { return new StrTALDELORFixedVector2(a.x + b.x, a.y + b.y); }
		public static StrTALDELORFixedVector2 operator -(StrTALDELORFixedVector2 a, StrTALDELORFixedVector2 b) { return new StrTALDELORFixedVector2(a.x - b.x, a.y - b.y); }
		public static StrTALDELORFixedVector2 operator *(StrTALDELORFixedVector2 a, StrTALDELORFixedPoint d) { a.Mul(d); return a; }

		public static explicit operator Vector2(StrTALDELORFixedVector2 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(StrTALDELORFixedVector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public struct StrTALDELORFixedVector3
	{
		public StrTALDELORFixedPoint x, y, z;

		public static StrTALDELORFixedVector3 zero { get { return new StrTALDELORFixedVector3(); } }

		public StrTALDELORFixedVector3(StrTALDELORFixedPoint x, StrTALDELORFixedPoint y, StrTALDELORFixedPoint z) { this.x = x; this.y = y; this.z = z; }
		public StrTALDELORFixedVector3(Vector3 v) { x = v.x; y = v.y; z = v.z; }

		public void Set(StrTALDELORFixedPoint x, StrTALDELORFixedPoint y, StrTALDELORFixedPoint z) { this.x = x; this.y = y; this.z = z; }
		public void SetData(Vector3 v) { x = v.x; y = v.y; z = v.z; }
		public void SetData(StrTALDELORFixedVector3 v) { this = v; }
		public Vector3 GetVector3() { return new Vector3(x, y, z); }
		public StrTALDELORFixedPoint Magnitude()
		{
			double dx = x, dy = y, dz = z;
			// The same bound as the 2D Magnitude; 16 is converted to fixed point before the
			// division.
			if(StrTALDELORFixedVector2._TooLong(dx * dx + dy * dy + dz * dz)) return (this / 16).Magnitude() * 16;
			return CLHSFixedPointMath.Sqrt(Dot(this, this));
		}

		public void Normalize()
		{
			// A zero vector stays zero.
			StrTALDELORFixedPoint mag = Magnitude();
			// Comparing with 0 converts 0 to fixed point; a nonzero magnitude divides each
			// component, each quotient rounded on its own.
			if(mag != 0) Div(mag);
		}

		public void Add(StrTALDELORFixedVector3 v) { x.Add(v.x); y.Add(v.y); z.Add(v.z); }
		public void Sub(StrTALDELORFixedVector3 v) { x.Sub(v.x); y.Sub(v.y); z.Sub(v.z); }
		public void Mul(StrTALDELORFixedPoint d) { x.Mul(d); y.Mul(d); z.Mul(d); }
		public void Div(StrTALDELORFixedPoint d) { x.Div(d); y.Div(d); z.Div(d); }
		/// <summary>
		/// Each product is rounded before the sum, so the result can differ by a few steps from an
		/// exact dot product.
		/// </summary>
		public static StrTALDELORFixedPoint Dot(StrTALDELORFixedVector3 a, StrTALDELORFixedVector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static StrTALDELORFixedVector3 operator +(StrTALDELORFixedVector3 a, StrTALDELORFixedVector3 b) { a.Add(b); return a; }
		public static StrTALDELORFixedVector3 operator -(StrTALDELORFixedVector3 a, StrTALDELORFixedVector3 b) { a.Sub(b); return a; }
		public static StrTALDELORFixedVector3 operator -(StrTALDELORFixedVector3 a) { return new StrTALDELORFixedVector3(-a.x, -a.y, -a.z); }
		public static StrTALDELORFixedVector3 operator *(StrTALDELORFixedVector3 a, StrTALDELORFixedPoint d) { a.Mul(d); return a; }
		public static StrTALDELORFixedVector3 operator /(StrTALDELORFixedVector3 a, StrTALDELORFixedPoint d) { a.Div(d); return a; }

		public static implicit operator Vector3(StrTALDELORFixedVector3 v) { return v.GetVector3(); }
	}

	public struct StrTALDELORFixedRect
	{
		public StrTALDELORFixedPoint x, y, width, height;

		public StrTALDELORFixedRect(StrTALDELORFixedPoint x, StrTALDELORFixedPoint y, StrTALDELORFixedPoint width, StrTALDELORFixedPoint height)
		{
			this.x = x; this.y = y; this.width = width; this.height = height;
		}

		public StrTALDELORFixedPoint xMin { get { return x; } }
		public StrTALDELORFixedPoint yMin { get { return y; } }
		public StrTALDELORFixedPoint xMax { get { return x + width; } }
		public StrTALDELORFixedPoint yMax { get { return y + height; } }
		/// <summary>
		/// width / 2 rounds through Div, so an odd raw width puts the center half a step away from
		/// zero.
		/// </summary>
		public StrTALDELORFixedVector2 center { get { return new StrTALDELORFixedVector2(x + width / 2, y + height / 2); } }

		public void Set(StrTALDELORFixedPoint x, StrTALDELORFixedPoint y, StrTALDELORFixedPoint width, StrTALDELORFixedPoint height)
		{
			this.x = x; this.y = y; this.width = width; this.height = height;
		}

		// As UnityEngine.Rect: x and y of the point, min edges inside, max edges outside.
		public bool Contains(StrTALDELORFixedVector3 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

		public static StrTALDELORFixedRect MinMaxRect(StrTALDELORFixedPoint xmin, StrTALDELORFixedPoint ymin, StrTALDELORFixedPoint xmax, StrTALDELORFixedPoint ymax)
		{
			// Nothing orders the arguments: xmax below xmin gives a negative width, and Contains
			// is then false for every point.
			return new StrTALDELORFixedRect(xmin, ymin, xmax - xmin, ymax - ymin);
		}
	}
}
