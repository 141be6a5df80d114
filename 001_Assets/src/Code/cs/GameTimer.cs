/*
 * Counts a float timer down each frame while it runs, stops itself and raises TimeReached when it
 * reaches zero, and can raise a TimerWarningEvent once per whole second below WarningStart. Run
 * and Pause only switch the running flag; Stop and Restart also refill the time from TimerMax and
 * reset the warning countdown.
 */
using System;
using UnityEngine;

    /// <summary>
    /// Таймер на игру
    /// </summary>
    public class GameTimer : MonoBehaviour
    {
        #region Variables

        private float _timerMax = 3f;
        private int _warningStart = 3;
        /// <summary>
        /// Starts at 0, so calling Run before setting TimerMax or calling Restart ends the timer on
        /// the first running frame.
        /// </summary>
        private float _timer;
        private bool _isRunning;
        public bool EnableWarnings;
        /// <summary>
        /// The next whole-second threshold that raises a warning; it drops by one per warning, and
        /// at most one warning is raised per frame.
        /// </summary>
        private int _lastWarning;
        public Action Action;

        #endregion

        #region Event

        public event EventHandler TimeReached;

        #endregion

        #region Properties

        public float TimeLeft
        {
            get { return _timer; }
            set { _timer = value; }
        }

        public float TimerMax
        {
            get { return _timerMax; }
            set
            {
                // Setting the maximum also refills the remaining time.
                _timer = value;
                _timerMax = value;
            }
        }

        public int WarningStart
        {
            get { return _warningStart; }
            set
            {
                // The warning countdown also restarts from the new value.
                _lastWarning = value;
                _warningStart = value;
            }
        }

        #endregion

        #region Methods


        public void Run()
        {
            _isRunning = true;
        }

        public void Stop()
        {
            _timer = TimerMax;
            _lastWarning = WarningStart;
            _isRunning = false;
        }

        public void Pause()
        {
            _isRunning = false;
        }

        public void Restart()
        {
            _timer = TimerMax;
            _lastWarning = WarningStart;
            _isRunning = true;
        }

        public void Update()
        {
            if (!_isRunning) return;
            _timer -= Time.deltaTime;
            // The zero case is checked first, so no warning is raised on the frame the timer runs
            // out.
            if (_timer <= 0)
            {
                _isRunning = false;
                TimeReached(this, EventArgs.Empty);
            }
            else if (EnableWarnings && _timer <= _lastWarning)
            {
                // Example: with WarningStart 3, warnings 3, 2 and 1 fire as the timer passes each
                // value; threshold 0 is never raised because the zero branch wins.
                Events.Instance.Raise(new TimerWarningEvent(_lastWarning));
                _lastWarning--;
            }

            // Runs on every frame the timer was running when Update began, including the frame it
            // reaches zero.
            if (Action != null)
                Action();
        }

        #endregion

    }
