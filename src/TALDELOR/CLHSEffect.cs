/*
 * Effects come in three layers: types registered by name, templates read from files and tied to
 * one type, and running instances made by a type and bound to a template. GetEffectType registers
 * the built-in types on its first call; each type's constructor adds itself to a static map keyed
 * by its name's index. GetOrLoadEffectTemplate returns a registered template or loads one through
 * CLHSLoadProcessor. A load uses a shared placeholder to read the type name, then has that type
 * create the real template. CLHSEffectBase.CreateEffect fetches a template, asks its type for an
 * instance and attaches the template, and Start hands the instance to its CLHSEffectManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////	
	public abstract class CLHSEffectTypeBase : IDisposable, ILHSIDObject
	{		
		protected CLHSIndexedString _Name;
		public CLHSIndexedString m_Name{ get { return _Name; } }
		
		static CEffectTypeCreator s_EffectTypeCreator;
		/// <summary>
		/// Creating a type makes it findable. m_AvlList is already set by its field initializer,
		/// and its create function is pointed at CreateInstanceFunc.
		/// </summary>
		public CLHSEffectTypeBase(CLHSIndexedString name)
		{
			_Name = name;
			s_EffectTypes.Add(name.GetIndex(), this);
			m_AvlList.SetCreateFunction(CreateInstanceFunc);
		}
		
		private static CLHSIDMap<CLHSEffectTypeBase> s_EffectTypes
			= new CLHSIDMap<CLHSEffectTypeBase>();	
		public static CLHSEffectTypeBase GetEffectType(CLHSIndexedString name)
		{
			// The creator is built once, on the first lookup; its constructor instantiates the ten
			// built-in types so that they register themselves.
			if (s_EffectTypeCreator == null) 
				s_EffectTypeCreator = new CEffectTypeCreator();
			
			// A null or empty name returns null, as does a name with no registered type.
			if (CLHSIndexedString.IsNullOrEmpty(name)) return null;
			
			CLHSEffectTypeBase ret;
			if (s_EffectTypes.TryGetValue(name.GetIndex(), out ret))
			{
				return ret;
			}
			
			return null;
		}
		
		public static void ClearAll()
		{
			while (true)
			{
				// A fresh enumerator is taken on each pass because Dispose removes the entry,
				// which would invalidate one in progress. The loop ends only when the map is
				// empty, so an override of Dispose must still call this base version.
				Dictionary<uint, CLHSEffectTypeBase>.Enumerator e = s_EffectTypes.GetEnumerator();
				if (!e.MoveNext()) break;
				e.Current.Value.Dispose();
			}
		}
		
		public virtual void Dispose() 
		{
			m_AvlList.Clear();
			
			// Remove receives the object itself; GetID returns the same name index used as its
			// key.
			s_EffectTypes.Remove(this);
		}
		
		private class CEffectTypeCreator
		{
			public CEffectTypeCreator()
			{
				new CLHSProgressBarType(new CLHSIndexedString("ProgressBar"));
				new CLHSParticleEffectType(new CLHSIndexedString("Particle"));
				new CLHSMeshEffectType(new CLHSIndexedString("Mesh"));
				new CLHSTextureChangeEffectType(new CLHSIndexedString("TextureChange"));
				new CLHSFrameworkEffectUIType(new CLHSIndexedString("FrameworkUI"));
				new CLHSFrameworkEffectUIMoveType(new CLHSIndexedString("FrameworkUIMove"));
				new CLHSSpriteComponentTypePositioning(new CLHSIndexedString("SpritePositioning"));
				new CLHSSpriteComponentTypeColor(new CLHSIndexedString("SpriteColor"));
				new CLHSSpriteComponentTypeSign(new CLHSIndexedString("SpriteSign"));
				new CLHSSpriteComponentTypeScreenChange(new CLHSIndexedString("SpriteScreenChange"));
			}
		}
		
		
		public uint GetID() { return _Name.GetIndex(); }
		
		
		public CLHSEffectTemplateBase CreateTemplate(CLHSIndexedString name)
		{
			CLHSEffectTemplateBase ret = _CreateTemplate(name);
			return ret;
		}
		public abstract CLHSEffectTemplateBase _CreateTemplate(CLHSIndexedString name);
	
	
		protected CLHSAvlList<CLHSEffectBase> m_AvlList = new CLHSAvlList<CLHSEffectBase>();
		/// <summary>
		/// effman travels through the list to CreateInstanceFunc, which casts it back to
		/// CLHSEffectManager and marks a newly built effect enabled.
		/// </summary>
		public CLHSEffectBase CreateInstance(CLHSEffectManager effman)
		{
			return m_AvlList.CreateObject(effman);
		}
		
		private CLHSEffectBase CreateInstanceFunc(object effman)
		{
			CLHSEffectBase effect = _CreateInstance((CLHSEffectManager)effman);
			if (effect != null) effect.m_Enabled = true;
			return effect;
		}
		
		public void AddToAvlList(CLHSEffectBase effect)
		{
			// Only effects of this very type may be added; a mismatch throws with both type names.
			if (effect.m_Type != this)
			{
				throw new CLHSThrowCommon(string.Format("Invalid effect: (this: {0}, effect: {1})", m_Name.GetString(), effect.m_Type.m_Name.GetString()));
			}
			m_AvlList.AddObject(effect);
		}
		
		public abstract CLHSEffectBase _CreateInstance(CLHSEffectManager effman);
	
 
		public abstract CLHSTunableParameter[] CreateEventParameters();
		public abstract bool SetToEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams);
		public abstract bool GetFromEventParameters(CLHSEffectBase effect, CLHSTunableParameter[] eventparams);
	}
	
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
	public abstract class CLHSEffectTemplateBase : IDisposable, ILHSIDObject, ILHSSerializable
	{
		/// <summary>
		/// Registers nothing; CLHSEffectTemplateLoading gets this constructor implicitly, so the
		/// shared placeholder never enters the registry.
		/// </summary>
		protected CLHSEffectTemplateBase() {}
		public CLHSEffectTemplateBase(CLHSEffectTypeBase type, CLHSIndexedString name)
		{			
			_Type = type;
			_Name = name;
			// Constructing a template registers it under its name's index.
			s_EffectTemplates[name.GetIndex()] = this;
		}
		
		private static CLHSIDMap<CLHSEffectTemplateBase> s_EffectTemplates
			= new CLHSIDMap<CLHSEffectTemplateBase>();
	

		protected CLHSIndexedString _Name;
		public CLHSIndexedString m_Name{ get { return _Name; } }
		
		protected CLHSEffectTypeBase _Type;
		public CLHSEffectTypeBase m_Type{ get { return _Type; } }
		
		/// <summary>
		/// Duration compared against CLHSEffectBase.m_CurrentTime, in CLHSTime.s_DeltaTime units;
		/// zero or less means no limit.
		/// </summary>
		public float m_Time;
		
		
		private static byte[] s_FileHeader = {0x45, 0x46, 0x46, 0x54}; // EFFT
		/// <summary>
		/// Shared placeholder that receives the loader's callback; it holds one load's name and
		/// result at a time.
		/// </summary>
		private static CLHSEffectTemplateLoading s_LoadingEffectTemplate = new CLHSEffectTemplateLoading();
		public static CLHSEffectTemplateBase GetOrLoadEffectTemplate(CLHSIndexedString name)
		{
			// Registered templates are returned directly; only unknown names reach the file
			// loader.
			if (CLHSIndexedString.IsNullOrEmpty(name)) return null;
			
			CLHSEffectTemplateBase effect;
			if (s_EffectTemplates.TryGetValue(name.GetIndex(), out effect))
			{
				return effect;
			}
			
			return Load(name);
		}
		
		public static void ClearAll()
		{
			while (true)
			{
				Dictionary<uint, CLHSEffectTemplateBase>.Enumerator e = s_EffectTemplates.GetEnumerator();
				if (!e.MoveNext()) break;
				e.Current.Value.Dispose();
			}
		}
		
		public static void ClearAllAvlObjects()
		{
			// Unlike ClearAll, entries stay registered; each template only runs its
			// ClearAvlObjects hook, which is empty unless overridden.
			Dictionary<uint, CLHSEffectTemplateBase>.Enumerator e = s_EffectTemplates.GetEnumerator();
			while (e.MoveNext())
			{
				KeyValuePair<uint, CLHSEffectTemplateBase> pair = e.Current;
				CLHSEffectTemplateBase value = pair.Value;
				value.ClearAvlObjects();
			}
		}
		
		public string GetFullFileName(string name)
		{
			// For name "Fire" this yields "EFFECT/Fire.eff".
			return "EFFECT/" + name + ".eff";
		}
		
		// This function shall be called only by the load/save processors.
		public bool _Serialize_DontCall_(CLHSSerializerBase ser)
		{
			// Loading reads fields in the order saving writes them: type name, m_Time, then the
			// type-specific body.
			if (ser.m_IsLoading)
			{
				CLHSIndexedString typeName = null;
				ser.Add(ref typeName);
				
				// An unknown type name aborts the load with an error message before anything
				// further is read.
				CLHSEffectTypeBase effectType = CLHSEffectTypeBase.GetEffectType(typeName);
				if (effectType == null)
				{
					CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Effect type {0} not found.", typeName.GetString()));
					return false;
				}
				// On the loading path this runs on the placeholder, so m_Time lands there first
				// and is copied to the real template once its body has loaded.
				ser.Add(ref m_Time);
				
				// The type creates the real template under the placeholder's _Name set in Load. If
				// its body fails, m_LoadedEffectTemplate stays null and Load returns null.
				CLHSEffectTemplateBase loadedEffect = effectType.CreateTemplate(_Name);
				if (!loadedEffect._SerializeBody(ser)) return false;
				loadedEffect.m_Time = m_Time;
				
				s_LoadingEffectTemplate.m_LoadedEffectTemplate = loadedEffect;
			
				return true;
			}
			else
			{
				CLHSIndexedString typeName = m_Type.m_Name;
				ser.Add(ref typeName);
				
				ser.Add(ref m_Time);
				
				return _SerializeBody(ser);
			}
		}

		
		private static CLHSEffectTemplateBase Load(CLHSIndexedString name)
		{
			// Name and result are reset first so a failed load cannot hand back a previous result.
			s_LoadingEffectTemplate._Name = name;
			s_LoadingEffectTemplate.m_LoadedEffectTemplate = null;
			if (!CLHSLoadProcessor.Load(s_FileHeader, name.GetString(), s_LoadingEffectTemplate))
			{
				return null;
			}
			
			CLHSEffectTemplateBase ret = s_LoadingEffectTemplate.m_LoadedEffectTemplate;
			// The placeholder drops its reference once the result has been taken.
			s_LoadingEffectTemplate.m_LoadedEffectTemplate = null;
			return ret;
		}
		
		public bool Save()
		{
			if (CLHSIndexedString.IsNullOrEmpty(_Name))
			{
				CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("Name is null.", new object[0]));
				return false;
			}
			// Written under the template's name with the shared header and format version 1.
			return CLHSSaveProcessor.Save(s_FileHeader, 1, _Name.GetString(), this);
		}
		
		protected abstract bool _SerializeBody(CLHSSerializerBase ser);
		
		
		public virtual void Dispose() 
		{
			// Subclass cleanup runs through ClearAvlObjects before the template leaves the
			// registry.
			ClearAvlObjects();
			
			s_EffectTemplates.Remove(this);
		}
		
		public uint GetID() { return _Name.GetIndex(); }
		
		public virtual void ClearAvlObjects() {}
		
	}
	
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
	public class CLHSEffectTemplateLoading : CLHSEffectTemplateBase
	{
		public CLHSEffectTemplateBase m_LoadedEffectTemplate;
		
		protected override bool _SerializeBody (CLHSSerializerBase ser)
		{
			// The placeholder has no body of its own: loading reads the body into the template the
			// type created, and saving a placeholder fails here.
			return false;
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
	public abstract class CLHSEffectBase : IDisposable, ILHSAvlObject
	{
		public CLHSEffectBase(CLHSEffectTypeBase type, CLHSEffectManager effman)
		{
			_Type = type;
			m_Owner = effman;
		}
		
		public static CLHSEffectBase CreateEffect(CLHSIndexedString templname, CLHSEffectManager effman)
		{
			CLHSEffectTemplateBase templ = CLHSEffectTemplateBase.GetOrLoadEffectTemplate(templname);
			if (templ == null)
			{
				return null;
			}
			
			// The instance comes from the template's own type, so SetTemplate's type check passes.
			CLHSEffectBase ret = templ.m_Type.CreateInstance(effman);
			ret.SetTemplate(templ);
			return ret;
		}
		
		
		private CLHSEffectTypeBase _Type;
		public CLHSEffectTypeBase m_Type{ get { return _Type; } }
		
		private CLHSEffectTemplateBase _Template;
		public CLHSEffectTemplateBase m_Template{ get { return _Template; } }

		
		public void ToAvlList()
		{
			_Type.AddToAvlList(this);
		}
		public virtual void Dispose() {}
		
		
		protected CLHSEffectManager m_Owner;
		
		public Transform m_ParentTransform;
		
		public bool m_Started;
		public bool m_Enabled;
		public bool m_Paused;
		
		public float m_CurrentTime;
		
		public virtual void SetTemplate(CLHSEffectTemplateBase templ)
		{
			if (templ == null) return ;
			// A null template is ignored; one of another type throws instead of being attached.
			if (templ.m_Type != _Type)
			{
				throw new CLHSThrowCommon(string.Format("Invalid tepmlate (this: {0}, templ: {1}", _Type.m_Name.GetString(), templ.m_Type.m_Name.GetString()));
			}
			_Template = templ;
		}
		public virtual void Reset()
		{
			// m_Paused and m_CurrentTime are left untouched; Start resets both.
			_Template = null;
			m_ParentTransform = null;
			m_Started = false;
			m_Enabled = false;
		}
		
		public virtual void Start()
		{
			m_Enabled = true;
			m_Started = true;
			m_Paused = false;
			m_CurrentTime = 0;
			// m_Owner must be set, because every call to Start registers the effect with it.
			m_Owner.AppendEffect(this);
		}
		
		/// <summary>
		/// Returns false when the effect is finished, either disabled or past its duration, and
		/// true to keep it. Time and _Update are skipped while the effect is not started, is paused
		/// or has no template.
		/// </summary>
		public virtual bool Update()
		{
			if (!m_Enabled) return false;
			if (!m_Started || m_Paused) return true;
			if (_Template == null) return true;
			
			m_CurrentTime += CLHSTime.s_DeltaTime;
			// Time advances before the check: with m_Time 2 and a delta of 0.5, the fourth call
			// reaches 2.0 and returns false without calling _Update.
			if (m_Template.m_Time > 0.0f && m_CurrentTime >= m_Template.m_Time) return false;
			return _Update();
		}
		
		public virtual void Stop()
		{
			// The next Update then returns false.
			m_Enabled = false;
			m_ParentTransform = null;
		}
		
		public virtual void Pause()
		{
			m_Paused = true;
		}
		
		public virtual void Resume()
		{
			m_Paused = false;
		}

		
		public abstract void Show();
		public abstract void Hide();
		public abstract bool IsVisible();
		
		protected abstract bool _Update();
	}
}
