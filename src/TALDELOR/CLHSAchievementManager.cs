/*
 * Tracks achievement progress and persists it. Each achievement keeps its counters in
 * m_CurrentData and a snapshot in m_OldData, so CheckChanged can tell whether anything moved since
 * ApplyChanges. The manager registers achievements by name and forwards each event code, with up
 * to five parameters, to every achievement still reachable; it calls TargetReached on those whose
 * CheckAchievement returns true. Saving writes a count, then each name followed by that
 * achievement's fields, and loading resets all registered achievements before matching stored
 * entries by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
	Achievement implements intergeration version.
 */

namespace TALDELOR
{
	public abstract class CLHSAchievementBase : ILHSSerializable {
		public enum EResetReachedType {
			TYPE_NONE,
			TYPE_DAY,
			TYPE_WEEK,
			TYPE_MONTH,
		} ;

		/// <summary>
		/// Plain value holder, so two copies can be compared with IsSame and synced with
		/// CopyDataFrom.
		/// </summary>
		public class CData
		{
			public int				m_CurrentScore;			// Current score.
			public int				m_TargetReachedCount;			// Difficulties achieved.
			public int				m_RemainedAwardCount;	// Difficulties not reward.

			public DateTime			m_TargetReachedTime;		// Difficulty achievement time.
			public DateTime			m_CurrentScoreTime;		// Current score time.

			public CData()
			{
				Init();
			}

			public void Init()
			{
				m_CurrentScore = 0;			// Current score.
				m_CurrentScoreTime = DateTime.MinValue;		// Current score time.

				m_TargetReachedCount = 0;			// Difficulties achieved.
				m_RemainedAwardCount = 0;			// Difficulties not reward.

				m_TargetReachedTime = DateTime.MinValue;		// Difficulty achievement time.
			}

			public bool IsSame ( CData other )
			{
				return
					m_CurrentScore == other.m_CurrentScore &&
					m_TargetReachedCount == other.m_TargetReachedCount &&
					m_RemainedAwardCount == other.m_RemainedAwardCount &&
					m_TargetReachedTime == other.m_TargetReachedTime &&
					m_CurrentScoreTime == other.m_CurrentScoreTime;
			}

			public void CopyDataFrom ( CData other )
			{
				m_CurrentScore = other.m_CurrentScore;
				m_TargetReachedCount = other.m_TargetReachedCount;
				m_RemainedAwardCount = other.m_RemainedAwardCount;
				m_TargetReachedTime = other.m_TargetReachedTime;
				m_CurrentScoreTime = other.m_CurrentScoreTime;
			}
		}

		protected CLHSAchievementManager	m_Owner;

		public object m_MongoDBID;

		protected bool						m_ImmediatlyAward;
		
		/// <summary>
		/// m_OldData is the baseline from the last ApplyChanges; m_CurrentData is what events and
		/// loading change.
		/// </summary>
		public CData		m_OldData = new CData();
		public CData		m_CurrentData = new CData();

		public CLHSAchievementBase ( CLHSAchievementManager aman, string name, string title )
		{
			m_Owner = aman;


			m_Name = name;
			m_Title = title;
			m_ImmediatlyAward = false;
			m_TargetScore = 0;
			m_Hidden = false;
			m_RepeatableCount = 1;
			m_ResetReachedType = EResetReachedType.TYPE_NONE;
		}

		public string m_Name { get; private set; }
		public string m_Title { get; private set; }
		public int m_TargetScore { get; protected set; }
		public bool m_Hidden { get; protected set; }
		public int m_RepeatableCount { get; protected set; }						// Count of difficulties, 0 = Infinite.
		public EResetReachedType m_ResetReachedType { get; protected set; }

		public bool m_Changed { get; private set; }

		public string GetFullFileName ( string name )
		{
			return "";
		}
		
		public bool _Serialize_DontCall_ ( CLHSSerializerBase ser )
		{
			// Handles the three counters, then both dates through SerializeYMD, with the same ref
			// calls serving loading and saving. ApplyChanges afterwards makes the result the new
			// baseline, so m_Changed starts false.
			ser.Add( ref m_CurrentData.m_CurrentScore ).Add( ref m_CurrentData.m_TargetReachedCount ).Add( ref m_CurrentData.m_RemainedAwardCount );
			ser.SerializeYMD( ref m_CurrentData.m_TargetReachedTime );
			ser.SerializeYMD( ref m_CurrentData.m_CurrentScoreTime );

			ApplyChanges();
			return true;
		}

		public bool IsTargetReachable ()
		{
			// Any m_RepeatableCount of 0 or below means no limit. With 3, an achievement reached
			// twice is still reachable and one reached three times is not.
			return m_RepeatableCount <= 0 || m_CurrentData.m_TargetReachedCount < m_RepeatableCount;
		}

		public void CheckChanged ()
		{
			m_Changed = !m_CurrentData.IsSame( m_OldData );
		}

		public void ApplyChanges ()
		{
			m_OldData.CopyDataFrom( m_CurrentData );
			m_Changed = false;
		}

		public void TargetReached ()
		{
			// Progress restarts at zero and both times get today's date with the clock part
			// dropped, so stored dates carry only year, month and day.
			m_CurrentData.m_CurrentScore = 0;
			DateTime dt1 = CLHSTime.GetCurrentDateTime();
			m_CurrentData.m_CurrentScoreTime = new DateTime( dt1.Year, dt1.Month, dt1.Day );

			m_CurrentData.m_TargetReachedCount++;
			m_CurrentData.m_RemainedAwardCount++;
			m_CurrentData.m_TargetReachedTime = m_CurrentData.m_CurrentScoreTime;

			// Otherwise the pending award count keeps growing until GiveAllAwards is called.
			if ( m_ImmediatlyAward ) {
				GiveAllAwards();
			}
		}

		public void GiveAllAwards ()
		{
			// The subclass hands out the awards first; the pending count is zeroed only after it
			// returns.
			_GiveAllAwards();
			m_CurrentData.m_RemainedAwardCount = 0;
		}

		public void CheckResetReached ()
		{
			DateTime dt = CLHSTime.GetCurrentDateTime();
			// With a fresh CData the reached time is DateTime.MinValue, so the span is far above
			// 30 days and TYPE_MONTH resets at once.
			TimeSpan span = dt - m_CurrentData.m_TargetReachedTime;
			bool reset = false;

			switch ( m_ResetReachedType ) {
			case EResetReachedType.TYPE_DAY: reset =  !CLHSUtilFuncs.IsSameDay(m_CurrentData.m_TargetReachedTime, dt); break;
			case EResetReachedType.TYPE_WEEK: reset =  !CLHSUtilFuncs.IsSameWeek(m_CurrentData.m_TargetReachedTime, dt); break;
			// Month means 30 elapsed days, not a calendar month. An achievement reached on the 1st
			// keeps its count 29 days later and resets 30 days later; TYPE_NONE never resets.
			case EResetReachedType.TYPE_MONTH: reset =  span.Days >= 30; break;
			}

			// A reset clears score and reached count but keeps m_RemainedAwardCount, so awards
			// earned before the reset can still be given.
			if ( reset ) {
				m_CurrentData.m_CurrentScore = 0;
				m_CurrentData.m_CurrentScoreTime = new DateTime( dt.Year, dt.Month, dt.Day );
				m_CurrentData.m_TargetReachedCount = 0;
				m_CurrentData.m_TargetReachedTime = m_CurrentData.m_CurrentScoreTime;
			}
		}

		protected abstract void _GiveAllAwards();
		public abstract int GetCurrentProgress ();
		public abstract bool CheckAchievement ( int code, List<object> parameters );

		/// <summary>
		/// Writes five slots starting at index, so arr needs at least index+5 entries. With index
		/// 10 it fills 10 to 14 in the order score, reached count, pending awards, reached date,
		/// score date, which ImportFromIntArray reads back in the same order.
		/// </summary>
		public void ExportToIntArray ( int[] arr, int index )
		{
			arr[index] = m_CurrentData.m_CurrentScore;
			arr[index+1] = m_CurrentData.m_TargetReachedCount;
			arr[index+2] = m_CurrentData.m_RemainedAwardCount;
			arr[index+3] = CLHSUtilFuncs.EncodeYMD( m_CurrentData.m_TargetReachedTime );
			arr[index+4] = CLHSUtilFuncs.EncodeYMD( m_CurrentData.m_CurrentScoreTime );
		}

		public void ImportFromIntArray ( int[] arr, int index )
		{
			m_CurrentData.m_CurrentScore = arr[index];
			m_CurrentData.m_TargetReachedCount = arr[index+1];
			m_CurrentData.m_RemainedAwardCount = arr[index+2];
			m_CurrentData.m_TargetReachedTime = CLHSUtilFuncs.DecodeYMD(arr[index+3]);
			m_CurrentData.m_CurrentScoreTime = CLHSUtilFuncs.DecodeYMD(arr[index+4]);
		}
	}

	public class CLHSAchievementManager : IDisposable, ILHSSerializable
	{
		public const int c_MaxParams = 5;

		public List<CLHSAchievementBase>		m_Achievements = new List<CLHSAchievementBase>();
		Dictionary<string, CLHSAchievementBase>	m_AchievementMap = new Dictionary<string, CLHSAchievementBase>();

		/// <summary>
		/// Reused argument lists: entry i has i+1 slots, and each CheckAchievement overload
		/// overwrites the list for its count. Anything kept from a list changes at the next call
		/// with that many parameters.
		/// </summary>
		List<object>[]	m_aParameters = new List<object>[c_MaxParams];

		public CLHSAchievementManager ( string name )
		{
			m_Name = name;

			for ( int i = 0; i < c_MaxParams; i++ ) {
				m_aParameters[i] = new List<object>();
				for ( int j = 0; j < i+1; j++ ) m_aParameters[i].Add(null);
			}
		}

		public string m_Name { get; private set; }

		// ILHSSerializable
		public string GetFullFileName ( string name )
		{
			return "ARCHIEVEMENT/" + name + ".arc";
		}
		
		public bool _Serialize_DontCall_ ( CLHSSerializerBase ser )
		{
			if ( ser.m_IsLoading ) {
				// Resetting first means achievements missing from the file end with zeroed data
				// instead of keeping values from before the load.
				InitAllArchievements();

				int achCount = 0;
				ser.Add( ref achCount );

				for ( int i = 0; i < achCount; i++ ) {
					string name = string.Empty;
					ser.Add( ref name );

					// A stored name that is not registered gives null here, and Serialize is told
					// so through its second argument.
					CLHSAchievementBase ach = GetAchievement( name );
					if ( !ser.Serialize<CLHSAchievementBase>( ref ach, (ach == null) ) ) return false;
				}
			}
			else {
				int achCount = m_Achievements.Count;
				ser.Add( ref achCount );

				for ( int i = 0; i < achCount; i++ ) {
					CLHSAchievementBase ach = m_Achievements[i];
					string name = ach.m_Name;
					ser.Add( ref name );
					if ( !ser.Serialize<CLHSAchievementBase>( ref ach ) ) return false;
				}
			}

			return true;
		}

		static byte[]	s_FileHeader = { (byte)'A', (byte) 'R', (byte) 'C', (byte) 'V' };

		private static CLHSAchievementManager Load ( string name )
		{
			CLHSAchievementManager aman = new CLHSAchievementManager( name );
			// A failed load disposes the partly filled manager and returns null.
			if ( !CLHSLoadProcessor.Load( s_FileHeader, name, aman ) ) {
				aman.Dispose();
				return null;
			}

			return aman;
		}

		public bool Save ()
		{
			// Save passes m_Name as the target name, so an empty name reports an error and returns
			// false.
			if ( string.IsNullOrEmpty( m_Name ) ) {
				CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format("Name is null.") );
				return false;
			}

			return CLHSSaveProcessor.Save( s_FileHeader, 1 /*Version*/, m_Name, this );
		}

		public void Dispose ()
		{
		}

		public void Clear ()
		{
			// Drops all registrations; InitAllArchievements instead keeps them and only resets
			// their data.
			m_Achievements.Clear();
			m_AchievementMap.Clear();
		}

		public void InitAllArchievements ()
		{
			for ( int i = 0; i < m_Achievements.Count; i++ ) {
				CLHSAchievementBase ach = m_Achievements[i];

				// Each achievement loses its database id and data, and ApplyChanges makes the
				// zeroed data the baseline.
				ach.m_MongoDBID = null;
				ach.m_CurrentData.Init();
				ach.ApplyChanges();
			}
		}

		public CLHSAchievementBase GetAchievement ( string name )
		{
			CLHSAchievementBase ret;
			if ( m_AchievementMap.TryGetValue( name, out ret ) ) return ret;
			return null;
		}

		public void AddAchievement ( CLHSAchievementBase archievement )
		{
			// Period resets are applied as the achievement is registered. Names must be unique
			// because Dictionary.Add throws on a repeated key.
			archievement.CheckResetReached();

			m_Achievements.Add( archievement );
			m_AchievementMap.Add( archievement.m_Name, archievement );
		}
		
		private void _CheckAchievement ( int code, List<object> parameters )
		{
			for ( int i = 0; i < m_Achievements.Count; i++ ) {
				// Target reached ?
				CLHSAchievementBase ach = m_Achievements[i];
				// Achievements that have used up m_RepeatableCount are skipped, and several can
				// reach their target from one call.
				if ( ach.IsTargetReachable() ) {
					if ( ach.CheckAchievement( code, parameters ) ) ach.TargetReached();
				}
			}
		}

		public void CheckAchievement ( int code )
		{
			// With no parameters the subclasses receive null, not an empty list.
			_CheckAchievement( code, null );
		}

		public void CheckAchievement ( int code, object param1 )
		{
			List<object> objs = m_aParameters[0];
			objs[0] = param1;
			_CheckAchievement( code, objs );
		}

		public void CheckAchievement ( int code, object param1, object param2 )
		{
			List<object> objs = m_aParameters[1];
			objs[0] = param1;
			objs[1] = param2;
			_CheckAchievement( code, objs );
		}

		public void CheckAchievement ( int code, object param1, object param2, object param3 )
		{
			List<object> objs = m_aParameters[2];
			objs[0] = param1;
			objs[1] = param2;
			objs[2] = param3;
			_CheckAchievement( code, objs );
		}

		public void CheckAchievement ( int code, object param1, object param2, object param3, object param4 )
		{
			List<object> objs = m_aParameters[3];
			objs[0] = param1;
			objs[1] = param2;
			objs[2] = param3;
			objs[3] = param4;
			_CheckAchievement( code, objs );
		}

		public void CheckAchievement ( int code, object param1, object param2, object param3, object param4, object param5 )
		{
			List<object> objs = m_aParameters[4];
			objs[0] = param1;
			objs[1] = param2;
			objs[2] = param3;
			objs[3] = param4;
			objs[4] = param5;
			_CheckAchievement( code, objs );
		}
	}
}
