/*
 * Provides fixed-point trigonometric, inverse-trigonometric and square-root functions by table
 * lookup, plus rectangle and circle overlap tests and axis rotations built on them. MakeMathTables
 * fills static arrays from double-precision Math results. LoadMathTables and SaveMathTables hand
 * an instance to CLHSLoadProcessor and CLHSSaveProcessor with a shared header, and
 * _Serialize_DontCall_ passes pi, g and every table through the serializer in a fixed order. Sin,
 * Cos and Tan reduce an angle to one of 4096 steps over a full turn, while ASin, ACos and ATan2
 * fold their inputs into [0, 1] and recover the rest by symmetry. The tables are shared static
 * state, so they must be filled before any lookup.
 */
using System;

namespace TALDELOR
{
	public class CLHSFixedPointMath : ILHSSerializable
	{
		/// <summary>
		/// Each 4096-entry trig table samples one full turn: entry i holds the function at
		/// 2π·i/4096 radians.
		/// </summary>
		private static StrTALDELORFixedPoint[] s_SinTables					= new StrTALDELORFixedPoint[c_ResolutionOf360];
		private static StrTALDELORFixedPoint[] s_CosTables					= new StrTALDELORFixedPoint[c_ResolutionOf360];
		private static StrTALDELORFixedPoint[] s_TanTables					= new StrTALDELORFixedPoint[c_ResolutionOf360];
		/// <summary>
		/// ASin and ACos send inputs at or above this value to the _1 tables. Those tables spend
		/// all 4096 entries on [0.97, 1], where the slope 1/√(1−x²) grows large.
		/// </summary>
		private static double __ASin_ACos_Near1							= 0.97;
		private static StrTALDELORFixedPoint s_ASin_ACos_Near1				= new StrTALDELORFixedPoint(__ASin_ACos_Near1);
		private static StrTALDELORFixedPoint[] s_ASinTables					= new StrTALDELORFixedPoint[c_ResolutionOf360];
		private static StrTALDELORFixedPoint[] s_ASinTables_1					= new StrTALDELORFixedPoint[c_ResolutionOf360];
		private static StrTALDELORFixedPoint[] s_ACosTables					= new StrTALDELORFixedPoint[c_ResolutionOf360];
		private static StrTALDELORFixedPoint[] s_ACosTables_1					= new StrTALDELORFixedPoint[c_ResolutionOf360];
		/// <summary>
		/// Holds atan(x) for x in [0, 1]. ATan2 only ever looks up a ratio no greater than 1.
		/// </summary>
		private static StrTALDELORFixedPoint[] s_ATan2Tables					= new StrTALDELORFixedPoint[c_ResolutionOf360];
		/// <summary>
		/// Holds sqrt(i/8192), covering [0, 1). Sqrt scales its input into that range first.
		/// </summary>
		private static StrTALDELORFixedPoint[] s_SqrtTables					= new StrTALDELORFixedPoint[c_ResolutionOfSqrt];
		private static StrTALDELORFixedPoint s_LoadedPI						= new StrTALDELORFixedPoint();
		private static StrTALDELORFixedPoint s_LoadedG						= new StrTALDELORFixedPoint();

		private static byte[] s_FileHeader								= {0x4d, 0x41, 0x54, 0x48};


		private const int c_ResolutionOf360Bits							= 12;                                 // 360도의 정수 한계 비트값
		private const int c_ResolutionOf360								= 1 << c_ResolutionOf360Bits;        // 360도의 정수 한계값
		private const int c_ResolutionOfSqrtBits						= 13;                                 // 제곱근 정수 한계 비트값
		private const int c_ResolutionOfSqrt							= 1 << c_ResolutionOfSqrtBits;        // 제곱근 정수 한계값


		/// <summary>
		/// Either this method or a successful LoadMathTables has to run before any lookup. It must
		/// also run before SaveMathTables, which serializes whatever the arrays hold.
		/// </summary>
		public static void MakeMathTables()
		{
			int tableCount;
			int iter;
			double data;

			tableCount = c_ResolutionOf360;
			for(iter = 0; iter < tableCount; ++iter)
			{
				s_SinTables[iter] = new StrTALDELORFixedPoint();
				s_SinTables[iter].SetData(Math.Sin(2 * Math.PI * ((double)iter) / (double)tableCount));
				s_CosTables[iter] = new StrTALDELORFixedPoint();
				s_CosTables[iter].SetData(Math.Cos(2 * Math.PI * ((double)iter) / (double)tableCount));
				s_TanTables[iter] = new StrTALDELORFixedPoint();
				// Indices 1024 and 3072 are a quarter and three quarters of a turn, that is π/2
				// and 3π/2, where the tangent is unbounded. Those two entries keep their freshly
				// constructed value.
				if(iter != 1024 && iter != 3072)
				{
					s_TanTables[iter].SetData(Math.Tan(2 * Math.PI * ((double)iter) / (double)tableCount));
				}
				// Dividing by 4095 rather than 4096 makes the last entry exactly 1. This matches
				// _GetArcAngleIndex, which maps an input of 1 to index 4095.
				data = ((double)iter) / (double)(tableCount - 1);
				// Spreads the same 4096 steps over [0.97, 1]: entry 0 is 0.97 and entry 4095 is 1,
				// a step of about 0.0000073.
				double value2 = __ASin_ACos_Near1 + data * (1 - __ASin_ACos_Near1);
				s_ASinTables[iter] = new StrTALDELORFixedPoint();
				s_ASinTables[iter].SetData(Math.Asin(data));
				s_ASinTables_1[iter] = new StrTALDELORFixedPoint();
				s_ASinTables_1[iter].SetData(Math.Asin(value2));

				s_ACosTables[iter] = new StrTALDELORFixedPoint();
				s_ACosTables[iter].SetData(Math.Acos(data));
				s_ACosTables_1[iter] = new StrTALDELORFixedPoint();
				s_ACosTables_1[iter].SetData(Math.Acos(value2));

				s_ATan2Tables[iter] = new StrTALDELORFixedPoint();
				// Atan2 with x fixed at 1 is atan(data), so this table runs from 0 to π/4.
				s_ATan2Tables[iter].SetData(Math.Atan2(data, 1));
			}

			tableCount = c_ResolutionOfSqrt;
			for(iter = 0; iter < tableCount; ++iter)
			{
				s_SqrtTables[iter] = new StrTALDELORFixedPoint();
				// Dividing by 8192 gives the range [0, 1). Sqrt only looks up quotients below 1,
				// which keeps the index under 8192.
				s_SqrtTables[iter].SetData(Math.Sqrt(((double)iter) / (double)tableCount));
			}
		}

		/// <summary>
		/// On success, pi and g receive the values held in s_LoadedPI and s_LoadedG after loading.
		/// On failure they are left untouched and false is returned.
		/// </summary>
		public static bool LoadMathTables(ref StrTALDELORFixedPoint pi, ref StrTALDELORFixedPoint g)
		{
			CLHSFixedPointMath obj = new CLHSFixedPointMath();
			bool ret = CLHSLoadProcessor.Load(s_FileHeader, "", obj);
			if(!ret)
			{
				return false;
			}
			pi = s_LoadedPI;
			g = s_LoadedG;
			return true;
		}

		public static bool SaveMathTables()
		{
			CLHSFixedPointMath obj = new CLHSFixedPointMath();
			return CLHSSaveProcessor.Save(s_FileHeader, 1, "", obj);
		}
		
		
		/// <summary>
		/// The file name includes the fixed-point shift because the stored raw integers depend on
		/// it, so each shift reads and writes its own file.
		/// </summary>
		public string GetFullFileName(string name)
		{
			return string.Format("ETC/Math{0}.dat", StrTALDELORFixedPoint.s_ShiftValue);
		}

		/// <summary>
		/// Passes each entry's raw integer to ser by ref, then stores whatever ser leaves in it
		/// back into the entry.
		/// </summary>
		private bool SerializeTable(CLHSSerializerBase ser, StrTALDELORFixedPoint[] table, int[] arr)
		{

			int count = table.Length;
			for(int iter = 0; iter < count; ++iter)
			{
				int value = table[iter].GetRawData();
				ser.Add(ref value);
				table[iter].SetRawData(value);
			}
			return true;
		}

		/// <summary>
		/// The call order fixes the layout: pi, g, the eight 4096-entry tables in the listed order,
		/// then the 8192-entry square-root table. Reordering these calls changes which data lands
		/// in which table.
		/// </summary>
		public bool _Serialize_DontCall_(CLHSSerializerBase ser)
		{
			// pi and g are set from Math.PI and 9.8 before being passed by ref. Whatever ser
			// leaves in them is what LoadMathTables hands back.
			s_LoadedPI.SetData(Math.PI);
			ser.Add(ref s_LoadedPI);
			
			s_LoadedG.SetData(9.8);
			ser.Add(ref s_LoadedG);
			
			int[] tabledata = new int[c_ResolutionOf360];

			if( SerializeTable( ser, s_SinTables,        tabledata ) == false) return false;
			if( SerializeTable( ser, s_CosTables,        tabledata ) == false) return false;
			if( SerializeTable( ser, s_TanTables,        tabledata ) == false) return false;
			if( SerializeTable( ser, s_ASinTables,        tabledata ) == false) return false;
			if( SerializeTable( ser, s_ASinTables_1,        tabledata ) == false) return false;
			if( SerializeTable( ser, s_ACosTables,        tabledata ) == false) return false;
			if( SerializeTable( ser, s_ACosTables_1,        tabledata ) == false) return false;
			if( SerializeTable( ser, s_ATan2Tables,        tabledata ) == false) return false;

			tabledata = new int[c_ResolutionOfSqrt];

			if( SerializeTable( ser, s_SqrtTables,      tabledata ) == false) return false;

			return true;
		}

		/// <summary>
		/// Reduces an angle to [0, 2π), turns it into a fraction of a turn and scales that to
		/// 0..4095 with truncation. Example: -π/2 gains 2π to become 3π/2, which is 0.75 of a turn
		/// and gives index 3072.
		/// </summary>
		private static int _GetAngleIndex(StrTALDELORFixedPoint val)
		{
			val.Mod(StrTALDELORFixedPoint.s_2PI); // 각도는 360도를 넘어가지 않는다.
			if(val.GetRawData() < 0)
			{
				val.Add(StrTALDELORFixedPoint.s_2PI); // 마이너스 각도면 360을 더해준다.
			}
			val.Div(StrTALDELORFixedPoint.s_2PI); // 하나의 각도 값으로 만든다.
			return (int)((val.GetRawData() * (long)c_ResolutionOf360) >> StrTALDELORFixedPoint.s_ShiftValue);
		}

		/// <summary>
		/// Angles are quantised to 2π/4096 steps, and the table entry is returned directly with no
		/// interpolation.
		/// </summary>
		public static StrTALDELORFixedPoint Sin(StrTALDELORFixedPoint val)
		{
			return s_SinTables[_GetAngleIndex(val)];
		}

		public static StrTALDELORFixedPoint Cos(StrTALDELORFixedPoint val)
		{
			return s_CosTables[_GetAngleIndex(val)];
		}

		public static StrTALDELORFixedPoint Tan(StrTALDELORFixedPoint val)
		{
			return s_TanTables[_GetAngleIndex(val)];
		}

		/// <summary>
		/// Maps an input in [0, 1] to 0..4095 by truncation. Example: 0.5 gives 2047, since 4095 ×
		/// 0.5 = 2047.5.
		/// </summary>
		private static int _GetArcAngleIndex(StrTALDELORFixedPoint val)
		{
			return (int)((val.GetRawData() * (long)(c_ResolutionOf360 - 1)) >> StrTALDELORFixedPoint.s_ShiftValue);
		}

		/// <summary>
		/// Rescales [0.97, 1] to [0, 1] before the same mapping. Example: 0.985 lies halfway and
		/// gives index 2047.
		/// </summary>
		private static int _GetArcAngleNear1Index(StrTALDELORFixedPoint val)
		{
			return (int)((((val - s_ASin_ACos_Near1) / (1 - s_ASin_ACos_Near1)).GetRawData() * (long)(c_ResolutionOf360 - 1)) >> StrTALDELORFixedPoint.s_ShiftValue);
		}

		/// <summary>
		/// Clamps the input to [-1, 1]. Negative inputs use asin(-x) = -asin(x), so only [0, 1]
		/// needs to be tabulated.
		/// </summary>
		public static StrTALDELORFixedPoint ASin(StrTALDELORFixedPoint val)
		{
			if(val > 1)
			{
				val.SetData(1);
			}
			if(val < -1)
			{
				val.SetData(-1);
			}
			if(val >= 0)
			{
				// From 0.97 upward, the fine table takes over, where asin changes fastest.
				if(val >= s_ASin_ACos_Near1)
				{
					return s_ASinTables_1[_GetArcAngleNear1Index(val)];
				}
				return s_ASinTables[_GetArcAngleIndex(val)];
			}
			val.Mul(-1);

			if(val >= s_ASin_ACos_Near1)
			{
				return -s_ASinTables_1[_GetArcAngleNear1Index(val)];
			}
			return -s_ASinTables[_GetArcAngleIndex(val)];
		}

		/// <summary>
		/// Uses the same clamping and table split as ASin. Negative inputs use acos(-x) = π −
		/// acos(x), so results run from 0 to π.
		/// </summary>
		public static StrTALDELORFixedPoint ACos(StrTALDELORFixedPoint val)
		{
			if(val > 1)
			{
				val.SetData(1);
			}
			if(val < -1)
			{
				val.SetData(-1);
			}
			if(val >= 0)
			{
				if(val >= s_ASin_ACos_Near1)
				{
					return s_ACosTables_1[_GetArcAngleNear1Index(val)];
				}
				return s_ACosTables[_GetArcAngleIndex(val)];
			}
			val.Mul(-1);
			if(val >= s_ASin_ACos_Near1)
			{
				return StrTALDELORFixedPoint.s_PI - s_ACosTables_1[_GetArcAngleNear1Index(val)];
			}
			return StrTALDELORFixedPoint.s_PI - s_ACosTables[_GetArcAngleIndex(val)];
		}

		/// <summary>
		/// Each quadrant is folded into the first, then the smaller coordinate is divided by the
		/// larger so the table index stays within [0, 1]. When y exceeds x, the identity atan(y/x)
		/// = π/2 − atan(x/y) applies. Results lie in [-π, π].
		/// </summary>
		public static StrTALDELORFixedPoint ATan2(StrTALDELORFixedPoint yval, StrTALDELORFixedPoint xval)
		{
			if(xval >= 0)
			{
				// 1사분면
				if(yval >= 0)
				{
					if(xval >= yval)
					{
						return s_ATan2Tables[_GetArcAngleIndex(yval/xval)];
					}
					return StrTALDELORFixedPoint.s_PIDiv2 - s_ATan2Tables[_GetArcAngleIndex(xval/yval)];
				}

				// 4사분면
				yval.Mul(-1);
				if(xval >= yval)
				{
					return -s_ATan2Tables[_GetArcAngleIndex(yval/xval)];
				}
				return -(StrTALDELORFixedPoint.s_PIDiv2 - s_ATan2Tables[_GetArcAngleIndex(xval/yval)]);
			}
			if(yval >= 0)
			{
				// 2사분면
				xval.Mul(-1);
				if(xval >= yval)
				{
					// Example: y = 1 and x = -1 land here with x negated to 1, giving π − atan(1)
					// = 3π/4.
					return StrTALDELORFixedPoint.s_PI - s_ATan2Tables[_GetArcAngleIndex(yval/xval)];
				}
				return StrTALDELORFixedPoint.s_PI - (StrTALDELORFixedPoint.s_PIDiv2 - s_ATan2Tables[_GetArcAngleIndex(xval/yval)]);
			}
			// 3사분면
			xval.Mul(-1);
			yval.Mul(-1);
			if(xval >= yval)
			{
				// Both coordinates were negated, so the first-quadrant angle is shifted down by π.
				// Example: y = -1 and x = -1 give π/4 − π = −3π/4.
				return s_ATan2Tables[_GetArcAngleIndex(yval/xval)] - StrTALDELORFixedPoint.s_PI;
			}
			return StrTALDELORFixedPoint.s_PIDiv2 - s_ATan2Tables[_GetArcAngleIndex(xval/yval)] - StrTALDELORFixedPoint.s_PI;
		}

		/// <summary>
		/// A negative input logs an error and returns zero. Otherwise the loop walks s_SqrIntTable
		/// with curSqrt = iter + 1 and stops at the first entry not below data. The result is
		/// sqrt(data ÷ entry) from s_SqrtTables times curSqrt, which equals sqrt(data) provided
		/// entry iter holds (iter + 1) squared.
		/// </summary>
		public static StrTALDELORFixedPoint Sqrt(StrTALDELORFixedPoint data)
		{
			if(data < 0)
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Sqrt of minus value:{0}", (double)data));
				return StrTALDELORFixedPoint.s_Zero;
			}
			if(data == 0)
			{
				return StrTALDELORFixedPoint.s_Zero;
			}
			if(data == 1)
			{
				return StrTALDELORFixedPoint.s_One;
			}

			int int_sqr_count = StrTALDELORFixedPoint.s_SqrIntTable.Length;

			StrTALDELORFixedPoint curSqrt = StrTALDELORFixedPoint.s_One;
			for(int iter = 0; iter < int_sqr_count; ++iter)
			{
				StrTALDELORFixedPoint curSqr = StrTALDELORFixedPoint.s_SqrIntTable[iter];
				if(data == curSqr) return curSqrt;
				if(data < curSqr)
				{
					data.Div(curSqr);
					// Example, with entry 4 and curSqrt 2: data 2 becomes 0.5, index 4096,
					// sqrt(0.5) ≈ 0.7071, and times 2 gives ≈ 1.414.
					int index = (int)((data.GetRawData() * (long)c_ResolutionOfSqrt) >> StrTALDELORFixedPoint.s_ShiftValue);
					return s_SqrtTables[index] * curSqrt;
				}
				curSqrt.Add(1);
			}
			// Reached only when data is larger than every entry of s_SqrIntTable.
			CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Unknown sqrt error:{0}", (double)data));
			return StrTALDELORFixedPoint.s_Zero;
		}

		public static StrTALDELORFixedPoint Abs(StrTALDELORFixedPoint data)
		{
			return data >= 0 ? data : -data;
		}

		/// <summary>
		/// On a tie, Min and Max return data1. The int and double overloads convert the second
		/// argument only when it is the one chosen.
		/// </summary>
		public static StrTALDELORFixedPoint Min(StrTALDELORFixedPoint data1, StrTALDELORFixedPoint data2)
		{
			return data1 <= data2 ? data1 : data2;
		}

		public static StrTALDELORFixedPoint Min(StrTALDELORFixedPoint data1, int data2)
		{
			return data1 <= data2 ? data1 : new StrTALDELORFixedPoint(data2);
		}

		public static StrTALDELORFixedPoint Min(StrTALDELORFixedPoint data1, double data2)
		{
			return data1 <= data2 ? data1 : new StrTALDELORFixedPoint(data2);
		}

		public static StrTALDELORFixedPoint Max(StrTALDELORFixedPoint data1, StrTALDELORFixedPoint data2)
		{
			return data1 >= data2 ? data1 : data2;
		}

		public static StrTALDELORFixedPoint Max(StrTALDELORFixedPoint data1, int data2)
		{
			return data1 >= data2 ? data1 : new StrTALDELORFixedPoint(data2);
		}

		public static StrTALDELORFixedPoint Max(StrTALDELORFixedPoint data1, double data2)
		{
			return data1 >= data2 ? data1 : new StrTALDELORFixedPoint(data2);
		}

		/// <summary>
		/// Zero counts as having no sign, so a zero on either side gives false. The rectangle tests
		/// rely on this to treat a point lying exactly on an edge as lying between the edges.
		/// </summary>
		public static bool IsSignSame(StrTALDELORFixedPoint data1, StrTALDELORFixedPoint data2)
		{
			return (data1 > 0 && data2 > 0) || (data1 < 0 && data2 < 0);
		}

		/// <summary>
		/// Edges that only touch count as overlapping. result is written only when the rectangles
		/// overlap and resultRequired is true, and it is then set to the centre of the overlap
		/// rectangle.
		/// </summary>
		public static bool IsIntersectRects(ref StrTALDELORFixedVector2 result, ref StrTALDELORFixedRect rect1, ref StrTALDELORFixedRect rect2, bool resultRequired)
		{
			bool isIntersect = rect1.xMin <= rect2.xMax && rect1.xMax >= rect2.xMin && rect1.yMin <= rect2.yMax && rect1.yMax >= rect2.yMin;
			if(!isIntersect) return false;
			if(!resultRequired) return true;
			StrTALDELORFixedPoint newXMin = Max(rect1.x, rect2.x);
			StrTALDELORFixedPoint newYMin = Max(rect1.y, rect2.y);
			StrTALDELORFixedPoint newXMax = Min(rect1.xMax, rect2.xMax);
			StrTALDELORFixedPoint newYMax = Min(rect1.yMax, rect2.yMax);
			StrTALDELORFixedRect intersectRect = StrTALDELORFixedRect.MinMaxRect(newXMin, newYMin, newXMax, newYMax);
			result = intersectRect.center;
			return true;
		}

		/// <summary>
		/// result becomes the circle centre when that centre lies inside rect. Otherwise, on each
		/// axis where the centre lies outside, result takes the midpoint of the overlap along that
		/// axis. circleRect is used only for the early rejection.
		/// </summary>
		public static bool IsIntersectRectAndCircle(ref StrTALDELORFixedVector2 result, ref StrTALDELORFixedRect rect, ref StrTALDELORFixedRect circleRect, ref StrTALDELORFixedVector2 center, StrTALDELORFixedPoint rad)
		{
			// The bounding-rectangle test rejects far-apart shapes first.
			if(!IsIntersectRects(ref result, ref rect, ref circleRect, false)) return false;
			// These are the centre's offsets from each edge. The centre lies between two opposite
			// edges, or on one of them, exactly when IsSignSame is false for that pair.
			StrTALDELORFixedPoint vxMin = center.x - rect.x;
			StrTALDELORFixedPoint vyMin = center.y - rect.y;
			StrTALDELORFixedPoint vxMax = center.x - rect.xMax;
			StrTALDELORFixedPoint vyMax = center.y - rect.yMax;
			// 사각형에 원이 한쪽에 완벽하게 잠겨있는 경우
			if(!IsSignSame(vyMin, vyMax))
			{
				if(!IsSignSame(vxMin, vxMax))
				{
					result = center;
					return true;
				}
				// Here the centre is level with the rectangle but beyond a vertical edge, and the
				// nearer edge decides the side. Example: centre x 0, rect.x 2 and rad 4 give
				// absxMin 2 and result x 3, the midpoint of the overlap [2, 4].
				StrTALDELORFixedPoint absxMin = Abs(vxMin);
				StrTALDELORFixedPoint absxMax = Abs(vxMax);
				if(absxMin <= absxMax)
				{
					if(absxMin > rad) return false;
					result.Set(center.x + (rad + absxMin) / 2, center.y);
				}
				else
				{
					if(absxMax > rad) return false;
					result.Set(center.x - (rad + absxMax) / 2, center.y);
				}
				return true;
			}
			// This is the same case with x and y swapped: the centre is within the x span and
			// beyond a horizontal edge.
			if(!IsSignSame(vxMin, vxMax))
			{
				StrTALDELORFixedPoint absyMin = Abs(vyMin);
				StrTALDELORFixedPoint absyMax = Abs(vyMax);
				if(absyMin <= absyMax)
				{
					if(absyMin > rad) return false;
					result.Set(center.x, center.y + (rad + absyMin) / 2);
				}
				else
				{
					if(absyMax > rad) return false;
					result.Set(center.x, center.y - (rad + absyMax) / 2);
				}
				return true;
			}

			// The centre is outside both spans, so the nearest rectangle point is a corner.
			// absxMin2 and absxMax2 hold the y distances, and absyMin2 and absyMax2 hold the x
			// distances.
			StrTALDELORFixedPoint absxMin2 = Abs(vyMin);
			StrTALDELORFixedPoint absxMax2 = Abs(vyMax);
			StrTALDELORFixedPoint absyMin2 = Abs(vxMin);
			StrTALDELORFixedPoint absyMax2 = Abs(vxMax);

			StrTALDELORFixedPoint minabsxyMin = Min(absxMin2, absxMax2);
			StrTALDELORFixedPoint minabsxyMax = Min(absyMin2, absyMax2);
			StrTALDELORFixedVector2 vector = StrTALDELORFixedVector2.zero;
			vector.Set(minabsxyMin, minabsxyMax);
			// The vector's length is the distance from the centre to the nearest corner, and a
			// corner farther than rad means no contact.
			if(vector.Magnitude() > rad)
			{
				return false;
			}
			// Each coordinate is placed at the midpoint of the overlap on its axis, toward the
			// nearer edge, as in the single-axis cases.
			if(absyMin2 <= absyMax2)
			{
				if(absxMin2 <= absxMax2)
				{
					result.Set(center.x + (rad + absyMin2) / 2, center.y + (rad + absxMin2) / 2);
				}
				else
				{
					result.Set(center.x + (rad + absyMin2) / 2, center.y - (rad + absxMax2) / 2);
				}
			}
			else
			{
				if(absxMin2 <= absxMax2)
				{
					result.Set(center.x - (rad + absyMax2) / 2, center.y + (rad + absxMin2) / 2);
				}
				else
				{
					result.Set(center.x - (rad + absyMax2) / 2, center.y - (rad + absxMax2) / 2);
				}
			}
			return true;
		}

		/// <summary>
		/// Touching circles count as intersecting. result lies on the line through both centres,
		/// inside the smaller circle, and circle 2 is used when the radii are equal. It sits at the
		/// midpoint of the overlapping segment, or half the smaller radius in from that circle's
		/// centre once the overlap reaches its radius.
		/// </summary>
		public static bool IsIntersectCircleAndCircle(ref StrTALDELORFixedVector2 result, ref StrTALDELORFixedVector2 center1, StrTALDELORFixedPoint rad1, ref StrTALDELORFixedVector2 center2, StrTALDELORFixedPoint rad2)
		{
			StrTALDELORFixedVector2 vec = center1 - center2;
			StrTALDELORFixedPoint dis = vec.Magnitude();
			if(dis > rad1 + rad2) return false;

			// Coincident centres give no direction, and dividing by dis would then divide by zero,
			// so center1 is returned.
			if(dis == 0)
			{
				result = center1;
				return true;
			}
			// vec is now a unit vector from center2 toward center1, so subtracting it from center1
			// moves toward center2.
			vec.Div(dis);
			StrTALDELORFixedPoint overlapLen = rad1 + rad2 - dis;
			if(rad1 < rad2)
			{
				if(overlapLen >= rad1)
				{
					result = center1 - vec * (rad1 / 2);
				}
				else
				{
					// Example: center1 (0,0) with rad1 1 and center2 (2,0) with rad2 1.5 give dis
					// 2, overlap 0.5 and vec (-1,0). The result is (0.75, 0), halfway between x
					// 0.5 and x 1.
					result = center1 - vec * (rad1 - overlapLen / 2);
				}
			}
			else
			{
				if(overlapLen >= rad2)
				{
					result = center2 + vec * (rad2 / 2);
				}
				else
				{
					result = center2 + vec * (rad2 - overlapLen / 2);
				}
			}
			return true;
		}

		public static void ComputeXRotation(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector3 vec, StrTALDELORFixedPoint val)
		{
			// 회전 행렬식
			//	-		  -
			//	| 1  0  0 |
			//	| 0  C -S |
			//	| 0  S  C |
			//	-		  -
			StrTALDELORFixedPoint Cos = CLHSFixedPointMath.Cos(val);
			// Sin and Cos come from the lookup tables, so the rotation angle is quantised to
			// 2π/4096 steps.
			StrTALDELORFixedPoint Sin = CLHSFixedPointMath.Sin(val);
			// Both new components are computed into locals before Set, so result and vec may refer
			// to the same vector. The x component is taken from vec.
			StrTALDELORFixedPoint z = vec.z * Cos - vec.y * Sin;
			StrTALDELORFixedPoint y = vec.z * Sin + vec.y * Cos;
			result.Set(vec.x, y, z);
		}
	
		public static void ComputeYRotation(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector3 vec, StrTALDELORFixedPoint val)
		{
			// 회전 행렬식
			//	-		  -
			//	| C  0  S |
			//	| 0  1  0 |
			//	|-S  0  C |
			//	-		  -
			StrTALDELORFixedPoint Cos = CLHSFixedPointMath.Cos(val);
			// As in ComputeXRotation, both new components go into locals first, so result and vec
			// may be the same vector.
			StrTALDELORFixedPoint Sin = CLHSFixedPointMath.Sin(val);
			// The y component is taken from vec.
			StrTALDELORFixedPoint x = vec.x * Cos - vec.z * Sin;
			StrTALDELORFixedPoint z = vec.x * Sin + vec.z * Cos;
			result.Set(x, vec.y, z);
		}
	
		public static void ComputeZRotation(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector3 vec, StrTALDELORFixedPoint val)
		{
			// 회전 행렬식
			//	-		  -
			//	| C -S  0 |
			//	| S  C  0 |
			//	| 0  0  1 |
			//	-		  -
			StrTALDELORFixedPoint Cos = CLHSFixedPointMath.Cos(val);
			// The same quantised table angle and the same locals-first order apply here as in the
			// other two rotations.
			StrTALDELORFixedPoint Sin = CLHSFixedPointMath.Sin(val);
			// The z component is taken from vec.
			StrTALDELORFixedPoint y = vec.y * Cos - vec.x * Sin;
			StrTALDELORFixedPoint x = vec.y * Sin + vec.x * Cos;
			result.Set(x, y, vec.z);
		}
	}
}
