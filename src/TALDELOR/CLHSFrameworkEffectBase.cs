namespace TALDELOR
{
    /// <summary>
    /// CLHSFrameworkEffectBase class.
    /// 해당 Effect에서 애니메이션 동작 이펙트의 base
    /// </summary>
    public abstract class CLHSFrameworkEffectBase : CLHSEffectBase
    {
        public bool m_DelayEffect = false;	//	super Activated effect..

        public CLHSFrameworkEffectBase(CLHSEffectTypeBase type, CLHSEffectManager effman) : base(type, effman) { }

        public override bool Update()
        {
            if (m_Template == null) return false;
            // While disabled or paused, time does not advance and the effect stays alive.
            if (!m_Enabled || m_Paused) return true;

            m_CurrentTime += CLHSTime.s_DeltaTime;
            // Once the template time has passed, the effect keeps returning true without calling
            // _Update. A time of 0 or less never reaches this branch.
            if (m_Template.m_Time > 0f && m_CurrentTime >= m_Template.m_Time)
            {
                m_DelayEffect = false;
                return true;            //  just delay... dont finish
            }

            return _Update();
        }
    };   //  class CLHSFrameworkEffectBase
}   //  namespace TALDELOR
