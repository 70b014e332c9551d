/*
 * Turns a distance that a subclass reports on each timer tick into whole roll steps along two
 * axes. It raises Roll when at least one axis moved. Start and Stop set the rolling state and
 * Paused suspends it, and the timer runs only while the roller is rolling and not paused. Smooth
 * mode carries each tick's leftover distance into the next tick, while non-smooth mode rounds each
 * tick's distance away from zero on its own. The timer is created on first use and disposed with
 * the roller.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    class Roller:IDisposable
    {
        private int _horizontalStepSpace = 1;
        private int _verticalStepSpace = 1;

        private bool _horizontalSmooth = true;
        private bool _verticalSmooth = true;

        private bool _verticalRollEnabled = true;
        private bool _horizontalRollEnabled = true;

        /// <summary>
        /// Stays null until the timer is first needed, so Dispose releases only a timer that
        /// exists.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Leftover distance carried between ticks in smooth mode; after each tick its size stays
        /// below the step space, with the sign of the movement.
        /// </summary>
        private int _horizontalDistanceBuffer;
        private int _verticalDistanceBuffer;
        private bool _isRolling;
        private bool _paused;

        private Timer Timer
        {
            get
            {
                if (_timer == null)
                {
                    _timer = new Timer();
                    // The default interval is 20 milliseconds; a Windows Forms timer raises Tick
                    // on the UI thread.
                    _timer.Interval = 20;
                    _timer.Tick += Timer_Tick;
                }
                return _timer;
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            OnTick();
        }

        public int Interval
        {
            get
            {
                return Timer.Interval;
            }
            set
            {
                Timer.Interval = value;
            }
        }

        protected virtual void OnTick()
        {
            int horizontalRollSteps = 0;
            if (HorizontalRollEnabled)
            {
                if (HorizontalSmooth)
                {
                    var distance = GetHorizontalDistance();
                    // A tick with no distance drops any leftover, so a partial step from an
                    // earlier movement is not applied later.
                    if (distance == 0)
                    {
                        _horizontalDistanceBuffer = 0;
                    }
                    else
                    {
                        _horizontalDistanceBuffer += distance;
                        // Integer division truncates toward zero and % keeps the dividend's sign.
                        // With step space 10, distances of 7 then 7 first give buffer 7 and no
                        // step, then 14, one step and buffer 4. A buffer of -14 gives -1 step and
                        // leaves -4.
                        horizontalRollSteps = _horizontalDistanceBuffer / HorizontalStepSpace;
                        _horizontalDistanceBuffer %= HorizontalStepSpace;
                    }
                }
                else
                {
                    // Any partial step counts as a whole one, away from zero. With space 10, a
                    // distance of 25 gives 2 + 1 = 3 steps, -25 gives -3, and 10 gives exactly 1.
                    horizontalRollSteps = GetHorizontalDistance() / HorizontalStepSpace + Math.Sign(GetHorizontalDistance() % HorizontalStepSpace);
                }
            }
            int verticalRollSteps = 0;
            if (VerticalRollEnabled)
            {
                if (VerticalSmooth)
                {
                    var distance = GetVerticalDistance();
                    if (distance == 0)
                    {
                        _verticalDistanceBuffer = 0;
                    }
                    else
                    {
                        _verticalDistanceBuffer += distance;
                        verticalRollSteps = _verticalDistanceBuffer / VerticalStepSpace;
                        _verticalDistanceBuffer %= VerticalStepSpace;
                    }
                }
                else
                {
                    verticalRollSteps = GetVerticalDistance() / VerticalStepSpace + Math.Sign(GetVerticalDistance() % VerticalStepSpace);
                }
            }
            // Ticks that move neither axis raise nothing; otherwise one event carries both counts,
            // one of which may be zero.
            if (horizontalRollSteps != 0 || verticalRollSteps != 0)
            {
                OnRoll(new RollEventArgs(horizontalRollSteps, verticalRollSteps));
            }
        }

        /// <summary>
        /// Returns 0, so a bare roller never moves; a subclass reports the distance for the current
        /// tick, and its sign sets the direction.
        /// </summary>
        protected virtual int GetHorizontalDistance()
        {
            return 0;
        }

        protected virtual int GetVerticalDistance()
        {
            return 0;
        }

        public int HorizontalStepSpace
        {
            get
            {
                return _horizontalStepSpace;
            }
            set
            {
                // Zero and negative spaces are rejected, which also keeps the division and
                // remainder in OnTick from dividing by zero.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("HorizontalStepSpace", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "HorizontalStepSpace", value.ToString(), 1));
                }
                _horizontalStepSpace = value;
            }
        }

        public int VerticalStepSpace
        {
            get
            {
                return _verticalStepSpace;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("VerticalStepSpace", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "VerticalStepSpace", value.ToString(), 1));
                }
                _verticalStepSpace = value;
            }
        }
        public bool HorizontalSmooth
        {
            get
            {
                return _horizontalSmooth;
            }
            set
            {
                _horizontalSmooth = value;
                // Leaving smooth mode discards the carried leftover so it cannot add to a later
                // smooth phase.
                if (!value)
                {
                    _horizontalDistanceBuffer = 0;
                }
            }
        }

        public bool VerticalSmooth
        {
            get
            {
                return _verticalSmooth;
            }
            set
            {
                _verticalSmooth = value;
                if (!value)
                {
                    _verticalDistanceBuffer = 0;
                }
            }
        }

        public bool IsRolling
        {
            get
            {
                return _isRolling;
            }
        }

        public void Start()
        {
            // Calling Start again while rolling, or Stop while stopped, does nothing.
            if (!_isRolling)
            {
                _isRolling = true;
                SwitchTimer();
            }
        }

        public void Stop()
        {
            if (_isRolling)
            {
                _isRolling = false;
                SwitchTimer();
            }
        }

        private void SwitchTimer()
        {
            // Start, Stop and Paused all come through here, so the timer always matches IsRolling
            // and Paused together.
            if (IsRolling && !Paused)
            {
                Timer.Start();
            }
            else
            {
                Timer.Stop();
            }
        }

        public bool Paused
        {
            get
            {
                return _paused;
            }
            set
            {
                // Setting the same value returns early and leaves the timer untouched.
                if (_paused == value)
                {
                    return;
                }
                _paused = value;
                SwitchTimer();
            }
        }

        public bool VerticalRollEnabled
        {
            get
            {
                return _verticalRollEnabled;
            }
            set
            {
                _verticalRollEnabled = value;
            }
        }

        public bool HorizontalRollEnabled
        {
            get
            {
                return _horizontalRollEnabled;
            }
            set
            {
                _horizontalRollEnabled = value;
            }
        }
        public event EventHandler<RollEventArgs> Roll;

        protected virtual void OnRoll(RollEventArgs e)
        {
            if (Roll != null)
            {
                Roll(this, e);
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the timer holds resources here; a roller that never created one has nothing to
            // release.
            if (disposing && _timer != null)
            {
                _timer.Dispose();
            }
        }
    }
}
