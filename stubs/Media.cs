// Stand-in for the Unity engine's rendering, audio and UI (UnityEngine, UnityEngine.Audio,
// UnityEngine.UI, UnityEngine.Events): plain values that the scripts set and read; audio keeps a play
// position and gives the spectrum of its samples. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Texture : Object { }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : default;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Texture GetTexture(string name) => values.TryGetValue(name, out var v) ? (Texture)v : null;
        internal MaterialPropertyBlock Copy() => new MaterialPropertyBlock { values = new Dictionary<string, object>(values) };
    }

    public class Material : Object
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        public Material() { }
        public Material(Material source) => block = source.block.Copy();
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => block.SetColor(name, value);
        public Color GetColor(string name) => block.GetColor(name);
        public void SetTexture(string name, Texture value) => block.SetTexture(name, value);
        public Texture GetTexture(string name) => block.GetTexture(name);
    }

    public class Renderer : Component
    {
        internal Material own;
        MaterialPropertyBlock properties = new MaterialPropertyBlock();
        /// <summary>
        /// The first read makes an empty Material here. Unity's Renderer.material instead gives a
        /// copy of the shared material.
        /// </summary>
        public Material material { get => own ??= new Material(); set => own = value; }
        public void SetPropertyBlock(MaterialPropertyBlock block) => properties = block.Copy();
        public void GetPropertyBlock(MaterialPropertyBlock block) => block.values = properties.Copy().values;
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time = 5; }
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Camera : Component
    {
        /// <summary>A perspective view along the camera's forward, 800 by 600 pixels.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            var f = transform.forward;
            var right = Vector3.Cross(Vector3.up, f).normalized;
            float depth = Vector3.Dot(d, f);
            return new Vector3(400 + 500 * Vector3.Dot(d, right) / depth, 300 + 500 * Vector3.Dot(d, Vector3.Cross(f, right)) / depth, depth);
        }
    }

    /// <summary>
    /// SetEmissive does nothing in this stub. In Unity it updates the renderer's emissive colour
    /// for global illumination.
    /// </summary>
    public static class DynamicGI { public static void SetEmissive(Renderer renderer, Color color) { } }

    public class ParticleSystem : Component
    {
        public struct MainModule { public float duration; }
        public MainModule main = new MainModule { duration = 1 };
        public bool isPlaying;
        /// <summary>
        /// Play only raises isPlaying, and no step here lowers it again, so it stays true past
        /// main.duration. In Unity a system that does not loop stops playing.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animation : Component
    {
        public bool playAutomatically = true, isPlaying;
        /// <summary>
        /// isPlaying stays true once set here. Unity's Animation reports false after its clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animator : Component
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioClip : Object
    {
        internal float[] data;
        internal int channels, frequency;
        /// <summary>
        /// The stream argument is ignored and every clip keeps all its samples in data. In Unity, a
        /// true value makes a streamed clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, data = new float[lengthSamples * channels], channels = channels, frequency = frequency };
        public bool SetData(float[] samples, int offsetSamples)
        {
            Array.Copy(samples, 0, data, offsetSamples * channels, Math.Min(samples.Length, data.Length - offsetSamples * channels));
            return true;
        }
        public float length => (float)data.Length / channels / frequency;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float time, pitch = 1;
        public bool isPlaying;
        bool paused;
        public void Play() => isPlaying = true;
        public void Pause() { paused = isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
        public void Stop() { isPlaying = paused = false; time = 0; }

        /// <summary>Played time follows the frame times the pitch; at the clip's end the source stops.</summary>
        internal void Advance(float seconds)
        {
            if (!isPlaying) return;
            time += seconds * pitch;
            if (time >= clip.length) Stop();
        }

        /// <summary>Magnitudes of an FFT over twice samples.Length clip samples from the play position.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length * 2, start = (int)(time * clip.frequency);
            double[] w = window switch
            {
                FFTWindow.Triangle => Window.Triangular(n),
                FFTWindow.Hamming => Window.Hamming(n),
                FFTWindow.Hanning => Window.Hann(n),
                FFTWindow.Blackman => Window.Blackman(n),
                FFTWindow.BlackmanHarris => Window.BlackmanHarris(n),
                _ => Enumerable.Repeat(1.0, n).ToArray()
            };
            var x = new Complex[n];
            for (int i = 0; isPlaying && i < n && (start + i) * clip.channels < clip.data.Length; i++)
                x[i] = clip.data[(start + i) * clip.channels + channel] * w[i];
            Fourier.Forward(x, FourierOptions.NoScaling);
            for (int k = 0; k < samples.Length; k++) samples[k] = (float)(x[k].Magnitude * 2 / n);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }
    public class Image : Component { public float fillAmount = 1; }
    public class Outline : Component { public Color effectColor; }
    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public bool interactable = true;
    }
}
