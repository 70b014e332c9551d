using System;
using C1.Win.Touch;

/// <summary>
/// Replays a fling after release. Each axis follows its own deceleration curve, and the total
/// offset from launch is pushed to the gesture until every curve settles.
/// </summary>
internal class FlingScroller
{
    private TouchGesture gesture;
    private long startTime;

    /// <summary>
    /// Gets or sets the deceleration applied to the linear velocity.
    /// </summary>
    public float Friction;

    /// <summary>
    /// Gets or sets the launching velocity along the x-axis.
    /// </summary>
    public float VelocityX;

    /// <summary>
    /// Gets or sets the launching velocity along the y-axis.
    /// </summary>
    public float VelocityY;

    /// <summary>
    /// Gets or sets the deceleration applied to the angular motion.
    /// </summary>
    public float AngularVelocity;

    /// <summary>
    /// Gets or sets the launching angular value.
    /// </summary>
    public float Angle;

    private DecelerationCurve curveX;
    private DecelerationCurve curveY;
    private DecelerationCurve curveAngle;

    /// <summary>
    /// The value indicating whether the deceleration curves have been prepared or not.
    /// </summary>
    private bool prepared;

    /// <summary>
    /// The value that indicates whether the processing is finished or not.
    /// </summary>
    private bool finished = true;

    /// <summary>
    /// Initializes a new instance of the FlingScroller class.
    /// </summary>
    /// <param name="processor">The inertial processing side.</param>
    public FlingScroller(TouchGesture processor)
    {
        // The gesture receives intermediate offsets through TranslateBy and the final offset
        // through MoveAndRotate.
        gesture = processor;
    }

    #region Functions

    /// <summary>
    /// Gets a value indicating whether it is active or not.
    /// </summary>
    public bool IsRunning
    {
        get
        {
            return !this.finished;
        }
    }

    /// <summary>
    /// Starts the processing.
    /// </summary>
    /// <param name="time">The start time.</param>
    public void Start(long time)
    {
        // Start times and Update times must use the same clock. Elapsed time is their difference
        // divided by 10000.
        startTime = time;

        this.curveX = null;
        this.curveY = null;
        this.curveAngle = null;

        // Curves are rebuilt lazily on the first Update, so velocities and friction can be set
        // after Start.
        this.prepared = false;
        this.finished = false;
    }

    /// <summary>
    /// Proceeds the processing.
    /// </summary>
    /// <param name="time">The absolute time.</param>
    /// <param name="finish">True if the processing should be finished soon; othterwize, false.</param>
    public void Update(long time, bool finish)
    {
        if (!this.prepared)
        {
            // The velocity fields are read only here. Changing them after the first Update has no
            // effect until Start is called again.
            this.RestoreLaunchDisplacement();
            this.prepared = true;
        }

        if (!this.finished)
        {
            // Updates with a time earlier than the start give a negative elapsed time, and those
            // are ignored.
            var elapsedTimeMicro = (time - startTime) / 10000;
            // A zero elapsed time is processed only when finishing, so a final update can still be
            // sent immediately after Start.
            if (elapsedTimeMicro > 0 || (elapsedTimeMicro == 0 & finish))
            {
                // Converts from long to int. Saturates overflow.
                if (elapsedTimeMicro > int.MaxValue)
                {
                    // Clamping to int.MaxValue also forces finish, since no curve can still be
                    // moving that late.
                    elapsedTimeMicro = int.MaxValue;
                    finish = true;
                }

                // The elapsed time is measured from Start, not from the last Update, so each curve
                // returns the total offset since launch.
                this.Calculate((int)elapsedTimeMicro, finish);
            }
        }
    }

    /// <summary>
    /// Evaluates the Launching displacement.
    /// </summary>
    private void RestoreLaunchDisplacement()
    {
        // Restores the launching displacement if the velocity has been calculated.
        if (!float.IsNaN(Friction))
        {
            var vx = VelocityX;
            var vy = VelocityY;
            // The total friction is split between the axes in proportion to each axis's share of
            // the speed, so the motion stays on a straight line. For example, v = (3,4) with
            // friction 1 gives decelerations 0.6 and 0.8.
            var v = (float)Math.Sqrt(vx * vx + vy * vy);

            // Near-zero speed leaves the linear curves null, so no linear fling happens and
            // Calculate reports 0 offset.
            if (v > 0.00000001f)
            {
                this.curveX = new DecelerationCurve(vx, Math.Abs(Friction * vx / v));
                this.curveY = new DecelerationCurve(vy, Math.Abs(Friction * vy / v));
            }
        }

        // Restores the angular displacement if the velocity has been calculated.
        if (!float.IsNaN(AngularVelocity))
        {
            // The first argument is the launch velocity and the second is the deceleration. Angle
            // and AngularVelocity are used in those roles despite their names.
            this.curveAngle = new DecelerationCurve(this.Angle, this.AngularVelocity);
        }
    }

    /// <summary>
    /// Calculates the offset.
    /// </summary>
    /// <param name="elapsedTimeMicro">The elapsed time.</param>
    /// <param name="finish">True if the processing should be finished soon; othterwize, false.</param>
    private void Calculate(int elapsedTimeMicro, bool finish)
    {
        // Each axis defaults to 0 when no curve exists for it.
        float compensationx = 0f, compensationy = 0f;
        // This becomes true once every existing curve has settled, and that ends the fling.
        bool allSettled = true;

        // Applies a friction force to the velocity component on the x-y plane.
        if (curveX != null)
        {
            compensationx = curveX.Evaluate(elapsedTimeMicro);
            // curveY is created together with curveX, so a non-null curveX means curveY exists
            // too.
            compensationy = curveY.Evaluate(elapsedTimeMicro);

            allSettled &= curveX.IsSettled & curveY.IsSettled;
        }

        // Applies a friction force to the angular velocity.
        float compensationy0 = 0;
        if (curveAngle != null)
        {
            compensationy0 = curveAngle.Evaluate(elapsedTimeMicro);
            allSettled &= curveAngle.IsSettled;
        }

        // The final position goes through MoveAndRotate and every earlier step through
        // TranslateBy. Both receive the cumulative offset since launch, not a per-step delta.
        if (allSettled || finish)
        {
            // Finishes inertial processing.
            this.finished = true;
            gesture.MoveAndRotate(compensationx, compensationy, compensationy0);
        }
        else
        {
            gesture.TranslateBy(compensationx, compensationy, compensationy0);
        }
    }

    #endregion

    /// <summary>
    /// Decelerates the gesture.
    /// </summary>
    private class DecelerationCurve
    {
        public float StartPosition;
        public float Acceleration;
        public int StopTime;
        public float LastValue;
        public float FinalDistance;
        public bool IsSettled;

        /// <summary>
        /// Initializes a new instance of the DecelerationCurve class.
        /// </summary>
        /// <param name="initialVelocity">The initial velocity.</param>
        /// <param name="dest">The deceleration.</param>
        public DecelerationCurve(float initialVelocity, float dest)
        {
            // Turns out we get better results if we handle the zero-velocity case as a special case.
            if (Math.Abs(initialVelocity) < 0.00000001f || dest < 0.000000000000001f)
            {
                // A settled curve with no state evaluates to LastValue, which is 0, so the axis
                // never moves.
                this.IsSettled = true;
                return;
            }

            // The stop time is velocity divided by deceleration. For example, v = 2 with
            // deceleration 0.01 gives 200 time units.
            var deceleration = Math.Abs(initialVelocity / dest);
            // Stop times above 1e8 are treated as "never stops" and the axis is settled at 0
            // instead.
            if (deceleration > 100000000f)
            {
                this.IsSettled = true;
                return;
            }

            this.StartPosition = initialVelocity;
            // Half the deceleration, opposed to the velocity, so x(t) = v·t − ½·a·t² takes the
            // form (Acceleration·t + v)·t.
            this.Acceleration = (initialVelocity > 0 ? -dest : dest) * 0.5f;
            this.StopTime = (int)deceleration;
            // The distance at the stop time is v·T/2. For v = 2 and T = 200 that is 200, which
            // equals x(200) from the formula.
            this.FinalDistance = initialVelocity * deceleration * 0.5f;
        }

        /// <summary>
        /// Calculates the offset.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <returns>The calculated offset.</returns>
        public float Evaluate(int elapsedTime)
        {
            if (this.IsSettled)
            {
                return this.LastValue;
            }

            float values;
            if (elapsedTime < this.StopTime)
            {
                // The curve peaks exactly at StopTime, so the offset grows monotonically up to
                // FinalDistance.
                values = (this.Acceleration * elapsedTime + this.StartPosition) * elapsedTime;
            }
            else
            {
                values = this.FinalDistance;
                // Once settled, later calls return FinalDistance through LastValue.
                this.IsSettled = true;
            }

            this.LastValue = values;

            return values;
        }
    }
}
