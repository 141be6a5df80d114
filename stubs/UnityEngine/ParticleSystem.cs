// Stands in for UnityEngine.ParticleSystem: holds its settings and whether it plays; shows no particles (plain stand-in, engine).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public class MainModule
		{
			public MinMaxGradient startColor { get; set; } = Color.white;
			public MinMaxCurve startDelay { get; set; }
			public bool loop { get; set; } = true;
		}

		public class EmissionModule
		{
			public MinMaxCurve rateOverTime { get; set; } = 10f;
		}

		public struct MinMaxGradient
		{
			public Color color { get; set; }

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient { color = color };
			}
		}

		public struct MinMaxCurve
		{
			public float constantMax { get; set; }

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve { constantMax = constant };
			}
		}

		// Unity's default duration of one cycle; a system that does not loop stops after it.
		const float Duration = 5f;
		bool _playing = true;
		float _start = Time.time;

		public MainModule main { get; } = new MainModule();
		public EmissionModule emission { get; } = new EmissionModule();
		public bool isPlaying { get { return _playing && (main.loop || Time.time < _start + main.startDelay.constantMax + Duration); } }
		public bool isStopped { get { return !isPlaying; } }
		public int particleCount { get { return 0; } }

		public void Play()
		{
			_playing = true;
			_start = Time.time;
		}

		public void Stop()
		{
			_playing = false;
		}

		public bool IsAlive()
		{
			return isPlaying;
		}
	}
}
