/*
 * Base for timed offers shown as UI. Update counts OfferTime down while the timer isn't paused,
 * raises Timer each time the whole-second value changes, and reports Timeout at zero. Subclasses
 * call OnBeforeAccepting when a purchase or video starts, which blocks touch, locks the interface
 * and pauses the countdown. They later call OnOfferResult, which undoes that and raises
 * OfferResult. Lock, unlock and view updates are empty hooks for subclasses.
 */
using System;
using Alpha;
using UnityEngine;
using Vexe;

public abstract class GameOffer : KGUI
{
	/// <summary>
	/// Shared by all offers and built once, by the first Awake, from the localized label followed
	/// by hours, minutes and seconds placeholders.
	/// </summary>
	protected static string _timeLeftFormat;
	private float _offerTime;
	private int _offerITime;
	protected bool _offerTimerPaused;

	public event EventHandler BeforeAccepting;

	public event GameOfferResultDelegate OfferResult;

	public static string OfferAtlas = "Atlases/Gameplay/Gameplay";

	public string KeyName;

	public static bool IsAllForFree
	{
		get { return AppProfile.Instance.CheatMode; }
	}

	protected static Vector2 OfferDefaultSize
	{
		get
		{
			return new Vector2(DScreen.Size.x - 23f, 145f);
		}
	}

	public float OfferTime
	{
		get { return _offerTime; }
		set
		{
			_offerTime = value;
			if (_offerTime < 0f)
				_offerTime = 0f;
			// Setting 10.5 stores 11 here, one above the whole seconds, so the first Update tick
			// (10.48 gives 10) always differs and raises Timer.
			_offerITime = 1 + (int)_offerTime;
			UpdateView();
		}
	}

	public static string TimeLeftFormat
	{
		get { return _timeLeftFormat; }
	}

	public event GameOfferTimerDelegate Timer;

	protected virtual void Awake()
	{
		if (_timeLeftFormat == null)
			_timeLeftFormat = LangLibrary.GetText("Market.TimeLeft") + ": {0}:{1:00}:{2:00}";
	}

	protected virtual void Update()
	{
		if (!_offerTimerPaused && _offerTime > 0f)
		{
			_offerTime -= Time.deltaTime;

			if (_offerTime <= 0)
			{
				_offerTime = 0f;
				OnOfferResult(GameOfferResultCode.Timeout);
			}
			else if (_offerITime != (int) _offerTime)
			{
				_offerITime = (int) _offerTime;
				OnOfferTimer(_offerITime);
			}
		}
	}

	protected virtual void OnBeforeAccepting()
	{
		SceneController.Instance.TouchEnabled = false;
		LockInterface();
		_offerTimerPaused = true;

		if (BeforeAccepting != null)
			BeforeAccepting(this, null);
	}

	protected virtual void OnOfferResult(GameOfferResultCode result)
	{
		SceneController.Instance.TouchEnabled = true;
		_offerTimerPaused = false;

		if (result == GameOfferResultCode.Accepted)
		{
			_offerITime = 0;
			_offerTime = 0f;
		}

		// On timeout the interface is not unlocked; only the other results unlock it.
		if (result != GameOfferResultCode.Timeout)
			UnlockInterface();
		
		if (OfferResult != null)
			OfferResult(this, result);
	}

	protected virtual void OnOfferTimer(float seconds)
	{
		if (Timer != null)
			Timer(this, seconds);
	}

	public abstract void Accept();

	protected virtual void LockInterface()
	{
	} 

	protected virtual void UnlockInterface()
	{
	} 

	protected virtual void UpdateView()
	{
	}
}
