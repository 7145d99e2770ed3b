/*
 * Keeps the live effects of one owner framework in two linked lists, one for ordinary effects and
 * one for framework effects. AppendEffect adds effects at the end, and the two update passes run
 * each list in that order. Any effect that is disabled, or whose Update returns false, is stopped,
 * passed to ToAvlList and unlinked during the pass. Clear disposes both lists and also empties
 * static template pools that every manager shares.
 */
using System.Collections.Generic;


namespace TALDELOR
{
	public class CLHSEffectManager
	{
		private CLHSFrameworkBase m_Owner;

		/// <summary>
		/// Ordinary effects in append order, which is also the order UpdateAllEffects visits them.
		/// </summary>
		private LinkedList<CLHSEffectBase> m_Effects=new LinkedList<CLHSEffectBase>();
		private LinkedList<CLHSFrameworkEffectBase> m_FrameworkEffects=new LinkedList<CLHSFrameworkEffectBase>();

		public CLHSEffectManager(CLHSFrameworkBase owner)
		{
			m_Owner=owner;
		}
			
		public CLHSSpriteManager GetSpriteManager()
		{
			return m_Owner.m_SpriteManager;
		}
			
		public void Clear()
		{	
			foreach(CLHSEffectBase it in m_Effects)
				it.Dispose();
			m_Effects.Clear();
			foreach(CLHSFrameworkEffectBase it in m_FrameworkEffects)
				it.Dispose();
			m_FrameworkEffects.Clear();
			
			// These ClearAll calls are static, so they affect template data beyond this manager's
			// own lists.
			CLHSAnimInfoTemplateBase<CLHSMeshAnimEventTemplate,CLHSMeshAnimEventTemplateList>.ClearAll();
			CLHSAnimInfoTemplateBase<CLHS2DAnimEventTemplate,CLHS2DAnimEventTemplateList>.ClearAll();
			CLHSEffectTemplateBase.ClearAllAvlObjects();
		}

		public void AppendEffect(CLHSEffectBase effect)
		{
			// Contains scans the whole list, so the duplicate check runs only while the global
			// flag is on; with it off, a duplicate is appended twice.
			if(CLHSCommonDatum.s_ListContainCheck==true)
			{	
				if(m_Effects.Contains(effect)==true)
					throw new CLHSThrowCommon("Append Effect");
			}
			m_Effects.AddLast(effect);
		}
		public void AppendEffect(CLHSFrameworkEffectBase effect)
		{
			if(CLHSCommonDatum.s_ListContainCheck==true)
			{	
				if(m_FrameworkEffects.Contains(effect)==true)
					throw new CLHSThrowCommon("Append FrameworkEffect");
			}
			m_FrameworkEffects.AddLast(effect);
		}
		
		/// <summary>
		/// Removing by value only unlinks the first match and does nothing if the effect is absent;
		/// unlike _RemoveEffect it does not call Stop or ToAvlList.
		/// </summary>
		public void RemoveEffect(CLHSEffectBase effect)
		{
			m_Effects.Remove(effect);
		}

		public void RemoveEffect(CLHSFrameworkEffectBase effect)
		{
			m_FrameworkEffects.Remove(effect);
		}

		private void _RemoveEffect(LinkedListNode<CLHSEffectBase> node)
		{
			CLHSEffectBase effect=node.Value;
			effect.Stop();
			effect.ToAvlList();
			m_Effects.Remove(node);
		}
		
		public void RemoveAllEffectsUsingGameObject(UnityEngine.GameObject gobj)
		{
			LinkedListNode<CLHSEffectBase> it=m_Effects.First;
			while(it!=null)
			{
				// The next node is saved before a possible removal, because Remove(node) detaches
				// the node and clears its Next.
				LinkedListNode<CLHSEffectBase> it2=it.Next;
				CLHSEffectBase effect=it.Value;
				// Only effects whose parent is exactly this transform are removed, not effects
				// under its children.
				if(effect.m_ParentTransform==gobj.transform)
					_RemoveEffect(it);
				it=it2;
			}
		}
		
		public void UpdateAllEffects()
		{
			LinkedListNode<CLHSEffectBase> it=m_Effects.First;
			while(it!=null)
			{
				LinkedListNode<CLHSEffectBase> it2=it.Next;
				CLHSEffectBase effect=it.Value;
				// A disabled effect is removed without its Update being called, through
				// short-circuit evaluation.
				if(effect.m_Enabled==false || effect.Update()==false)
					_RemoveEffect(it);
				it=it2;
			}
		}
		
		public bool UpdateAllFrameworkEffects()
		{
			// The result is false if any effect in the list at the start of the pass has
			// m_DelayEffect set, even if it finishes and is removed in that same pass; for the
			// list [A(delay), B] it returns false.
			bool delayRemain=true;
			LinkedListNode<CLHSFrameworkEffectBase> it=m_FrameworkEffects.First;
			while(it!=null)
			{
				LinkedListNode<CLHSFrameworkEffectBase> it2=it.Next;
				CLHSFrameworkEffectBase effect=it.Value;
				if(effect.m_DelayEffect==true)
					delayRemain=false;
				if(effect.m_Enabled==false || effect.Update()==false)
				{
					effect.Stop();
					effect.ToAvlList();
					m_FrameworkEffects.Remove(it);
				}
				it=it2;
			}
			return delayRemain;
		}
	}
}
