// Stand-in for UnityEngine.Animator, AudioSource and ParticleSystem (Unity engine), written from the game's calls:
// plain state that can be read back.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0
	}

	public class Animator : Behaviour
	{
		internal RuntimeAnimatorController m_Controller;
		internal bool m_ApplyRootMotion;
		internal AnimatorCullingMode m_CullingMode;
		[NonSerialized] internal Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
		public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }

		T Get<T>(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void ResetTrigger(string name) { m_Parameters[name] = false; }

		public void Play(string stateName) { }
	}

	public class AudioSource : Behaviour
	{
		internal AudioClip m_Clip;
		internal bool m_Loop;
		internal float m_Pitch = 1f;
		internal bool m_Mute;
		internal bool m_PlayOnAwake = true;
		internal float m_SpatialBlend;
		internal AudioMixerGroup m_Output;
		[NonSerialized] internal bool m_Playing;
		[NonSerialized] internal float m_PlayStart;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_Output; } set { m_Output = value; } }

		// A looping source plays until stopped; a clip (of no length here) ends by the next frame.
		public bool isPlaying
		{
			get
			{
				if (!m_Playing) return false;
				if (m_Loop || m_Clip == null) return true;
				return Time.unscaledTime - m_PlayStart <= m_Clip.length;
			}
		}

		public void Play() { m_Playing = true; m_PlayStart = Time.unscaledTime; }
		public void Stop() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class ParticleSystem : Component
	{
		internal float m_StartLifetime = 5f;

		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }

		public void Play() { }
		public void Stop() { }
		public void Emit(int count) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		[NonSerialized] Dictionary<string, float> m_Values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
	}

	public class AudioMixerGroup : Object
	{
		internal AudioMixer m_Mixer;

		public AudioMixer audioMixer
		{
			get
			{
				if (m_Mixer == null) { m_Mixer = new AudioMixer(); m_Mixer.m_Name = m_Name + " Mixer"; }
				return m_Mixer;
			}
		}
	}
}
