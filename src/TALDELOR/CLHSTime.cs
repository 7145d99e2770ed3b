/*
 * Tracks per-frame timing in statics: a delta scaled by s_TimeFactor, an optional frame-rate cap
 * applied by sleeping the thread in Update, and a measured frame rate.
 */
using UnityEngine;
using System;
using System.Threading;

namespace TALDELOR
{
	public class CLHSTime 
	{
		public static float	s_DeltaTime = 0;
		public static float 	s_FixedFrameRate = -1;
		private static float s_LastSleepTime = 0;

		public static float	s_TimeFactor = 1;
		public static float	s_CurrentFrameRate = 0;

		private static DateTime	s_LastFrameRateTime = DateTime.MinValue;
		private static int s_FrameCount = 0;
		public static float	s_DateTimeOffset = 0;
		
		public static DateTime GetCurrentDateTime()
		{
			// Offset is in hours and may be fractional.
			return System.DateTime.UtcNow.AddHours(s_DateTimeOffset);
		}
		
		public static void FixedUpdate()
		{
			s_DeltaTime = Time.deltaTime * s_TimeFactor;
		}
		
		public static void Update()
		{
			if (s_FixedFrameRate > 0)
			{
				// Example with s_FixedFrameRate 30: target 0.0333 s, deltaTime 0.02 and no earlier
				// sleep gives a sleep of 0.0133 s (13 ms); the next deltaTime includes that sleep,
				// which is why s_LastSleepTime is subtracted before comparing.
				if (Time.deltaTime - s_LastSleepTime < 1 / s_FixedFrameRate)
				{
					s_LastSleepTime = 1 / s_FixedFrameRate - Time.deltaTime + s_LastSleepTime;
					System.Threading.Thread.Sleep((int)(s_LastSleepTime * 1000));
				}
				else
				{
					s_LastSleepTime = 0;	
				}
			}
			else
			{
				s_LastSleepTime = 0;	
			}
			
			s_DeltaTime = Time.deltaTime * s_TimeFactor;
			
			s_FrameCount += 1;
			// The first call only starts the timing window.
			if (s_LastFrameRateTime == DateTime.MinValue)
			{
				s_LastFrameRateTime = CLHSTime.GetCurrentDateTime();
				s_FrameCount = 0;
			}
			else
			{
				TimeSpan ts = CLHSTime.GetCurrentDateTime() - s_LastFrameRateTime;
				double fTotalMilTimeTick = ts.TotalMilliseconds;
				
				// Recomputed about once a second, for example 60 frames over 1000 ms gives 60.
				if (fTotalMilTimeTick >= 1000 && s_FrameCount > 0)
				{
					s_CurrentFrameRate = (float)s_FrameCount / (float)fTotalMilTimeTick * 1000;
					s_LastFrameRateTime = CLHSTime.GetCurrentDateTime();
					s_FrameCount = 0;
				}
			}
		}
	}
}
