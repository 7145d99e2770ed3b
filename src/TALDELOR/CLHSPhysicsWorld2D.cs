namespace TALDELOR
{
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// 물리 세계: steps its root objects (sons go with their parents) by one span of time and resolves the collisions between
	/// them, earliest first, through the objects' own collide functions.
	/// </summary>
	public class CLHSPhysicsWorld2D
	{
		private List<CLHSPhysicsObject2D> m_Objects = new List<CLHSPhysicsObject2D>();

		public void AddPhysicsObject(CLHSPhysicsObject2D obj)
		{
			m_Objects.Add(obj);
		}

		public void Clear()
		{
			m_Objects.Clear();
		}

		/// <summary>
		/// Moves every object by time (force also moves static and disabled ones; a zero time only links them). After the
		/// earliest real collision, its two objects stand just before the contact and the others are simulated to its
		/// elapsed time; the rest of the span is then run again. Virtual objects (triggers) only raise OnCollide.
		/// </summary>
		public void Update(StrTALDELORFixedPoint time, bool force)
		{
			for(int i = 0; i < m_Objects.Count; ++i)
			{
				m_Objects[i].InitBeforeUpdate();
			}
			while(true)
			{
				for(int i = 0; i < m_Objects.Count; ++i)
				{
					m_Objects[i].Update(time, force);
				}
				if(time <= 0)
				{
					return;
				}

				CLHSPhysicsObject2D.CCollisionInfo first = null;
				List<CLHSPhysicsObject2D.CCollisionInfo> virtuals = new List<CLHSPhysicsObject2D.CCollisionInfo>();
				for(int i = 0; i < m_Objects.Count; ++i)
				{
					for(int j = i + 1; j < m_Objects.Count; ++j)
					{
						CLHSPhysicsObject2D o1 = m_Objects[i], o2 = m_Objects[j];
						// 서로의 mask에 type이 있어야 충돌한다.
						if((o1.m_CollisionType & o2.m_CollisionMask) == 0 || (o2.m_CollisionType & o1.m_CollisionMask) == 0)
						{
							continue;
						}
						CLHSPhysicsObject2D.CCollisionInfo colinfo = new CLHSPhysicsObject2D.CCollisionInfo();
						colinfo.m_CollisionTime = -StrTALDELORFixedPoint.s_One;
						CLHSPhysicsObject2D.ProcessCollide(o1, o2, time, colinfo);
						if(colinfo.m_CollisionTime < 0)
						{
							continue;
						}
						if(colinfo.m_Object1.m_Virtual || colinfo.m_Object2.m_Virtual)
						{
							virtuals.Add(colinfo);
						}
						else if(first == null || colinfo.m_CollisionTime < first.m_CollisionTime)
						{
							first = colinfo;
						}
					}
				}
				// A trigger behind the first real contact is not reached in this pass.
				for(int i = 0; i < virtuals.Count; ++i)
				{
					if(first == null || virtuals[i].m_CollisionTime <= first.m_CollisionTime)
					{
						CLHSPhysicsObject2D.ProcessCollisionInfo(virtuals[i]);
					}
				}
				if(first == null)
				{
					return;
				}

				CLHSPhysicsObject2D.ProcessCollisionInfo(first);
				for(int i = 0; i < m_Objects.Count; ++i)
				{
					m_Objects[i].RollBackAndUpdateWithExcepts(first.m_ElapsedTime, first.m_Object1, first.m_Object2);
				}
				time = time - first.m_ElapsedTime;
				if(time <= 0)
				{
					return;
				}
			}
		}

		public void GetSnapShot(StringBuilder strbuilder)
		{
			for(int i = 0; i < m_Objects.Count; ++i)
			{
				m_Objects[i].GetSnapShot(strbuilder);
			}
		}
	}
}
