using System;
using System.Collections.Generic;
using System.Linq;
using C1.Win.Touch;

/// <summary>
/// The manipulation processor.
/// </summary>
internal class ManipulationProcessor
{
    /// <summary>
    /// The period of time over which to keep motion events for velocity computation.
    /// Larger values means there's more smoothing of velocities but more latency is introduced.
    /// </summary>
    private const int IntervalTime = 200;

    /// <summary>
    /// Up to how many motion events can be stored.
    /// </summary>
    private const int TapeSize = 12;

    /// <summary>
    /// The maximum velocity which a fling can start with.
    /// </summary>
    private const float MaxVelocity = 3f;

    /// <summary>
    /// The minimum velocity which a fling can start with.
    /// </summary>
    private const float MinVelocity = -3f;

    /// <summary>
    /// The processor.
    /// </summary>
    private TouchGesture gesture;

    /// <summary>
    /// The collection of the current contacts.
    /// </summary>
    private List<ContactState> contacts;

    /// <summary>
    /// Ring buffer of recent motions.
    /// </summary>
    private Queue<MotionSample> motions;

    /// <summary>
    /// The time of the last update.
    /// </summary>
    private int lastUpdateTime;

    /// <summary>
    /// The time of the last stored motion event.
    /// </summary>
    private int lastSampleTime;

    /// <summary>
    /// Whether the last movement was extrapolated from the velocities.
    /// </summary>
    private bool extrapolated;

    /// <summary>
    /// Whether the stored motions should be discarded at the next movement.
    /// </summary>
    private bool resetPending;

    /// <summary>
    /// The current center point.
    /// </summary>
    private float centerX;

    /// <summary>
    /// The current center point.
    /// </summary>
    private float centerY;

    /// <summary>
    /// The starting point of the manipulation.
    /// </summary>
    private float originX;

    /// <summary>
    /// The starting point of the manipulation.
    /// </summary>
    private float originY;

    /// <summary>
    /// Whether the last horizontal movement was negative.
    /// </summary>
    private bool lastNegativeX;

    /// <summary>
    /// Whether the last vertical movement was negative.
    /// </summary>
    private bool lastNegativeY;

    /// <summary>
    /// Whether the last rotation was negative.
    /// </summary>
    private bool lastNegativeAngle;

    /// <summary>
    /// The accumulated horizontal translation.
    /// </summary>
    private float translationX;

    /// <summary>
    /// The accumulated vertical translation.
    /// </summary>
    private float translationY;

    /// <summary>
    /// Gets or sets the rotate center
    /// </summary>
    internal float PivotX = float.NaN;

    /// <summary>
    /// Gets or sets the rotate center
    /// </summary>
    internal float PivotY = float.NaN;

    /// <summary>
    /// Scale multiplier
    /// </summary>
    private float scale;

    /// <summary>
    /// Accumulated expansion
    /// </summary>
    private float expansion;

    /// <summary>
    /// Angular portion of manipulation in radians
    /// </summary>
    private float rotation;

    /// <summary>
    /// Bits 1–8 (masked by ModeMask) are the caller-selectable mode. Higher bits are internal state
    /// that SetMode leaves untouched.
    /// </summary>
    private const int TranslateXBit = 1;
    private const int TranslateYBit = 2;
    private const int ScaleBit = 4;
    private const int RotateBit = 8;
    private const int ModeMask = 15;
    private const int RailsBit = 16;
    private const int RailsDecidedBit = 32;
    private const int ActiveBit = 256;
    private const int PivotBit = 512;
    private const int PivotRotationBit = 1024;

    /// <summary>
    /// state flags
    /// </summary>
    private int flags;

    /// <summary>
    /// Gets the current manipulation mode.
    /// </summary>
    /// <returns>The manipulation mode.</returns>
    internal int GetMode()
    {
        // Returns only the mode bits, without the internal state bits.
        return this.flags & ModeMask;
    }

    /// <summary>
    /// Sets the manipulation mode.
    /// </summary>
    /// <param name="bits">The mode bits.</param>
    internal void SetMode(int bits)
    {
        // Any bits outside ModeMask in the argument are ORed in unchanged, so callers should pass
        // mode bits only.
        this.flags = (this.flags & ~ModeMask) | bits;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the horizontal translation is enabled or not.
    /// </summary>
    private bool CanTranslateX
    {
        get { return this.GetBitState(TranslateXBit); }
        set { this.SetBitState(TranslateXBit, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the vertical translation is enabled or not.
    /// </summary>
    private bool CanTranslateY
    {
        get { return this.GetBitState(TranslateYBit); }
        set { this.SetBitState(TranslateYBit, value); }
    }

    /// <summary>
    /// Gets a value indicating whether the translation is enabled by either of x or y axis.
    /// </summary>
    internal bool IsTranslating
    {
        get { return (this.flags & (TranslateXBit | TranslateYBit)) != 0; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the scaling is enabled or not.
    /// </summary>
    private bool CanScale
    {
        get { return this.GetBitState(ScaleBit); }
        set { this.SetBitState(ScaleBit, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the rotation is enabled or not.
    /// </summary>
    internal bool CanRotate
    {
        get { return this.GetBitState(RotateBit); }
        set { this.SetBitState(RotateBit, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the translation is locked to one axis once the movement is large enough.
    /// </summary>
    internal bool RailsEnabled
    {
        get { return this.GetBitState(RailsBit); }
        set { this.SetBitState(RailsBit, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the rails axis has been decided or not.
    /// </summary>
    private bool RailsDecided
    {
        get { return this.GetBitState(RailsDecidedBit); }
        set { this.SetBitState(RailsDecidedBit, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a manipulation is in progress or not.
    /// </summary>
    internal bool IsActive
    {
        get { return this.GetBitState(ActiveBit); }
        set { this.SetBitState(ActiveBit, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the rotate center is set or not.
    /// </summary>
    private bool HasPivot
    {
        get { return this.GetBitState(PivotBit); }
        set { this.SetBitState(PivotBit, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the rotation is computed around the rotate center or not.
    /// </summary>
    private bool PivotRotation
    {
        get { return this.GetBitState(PivotRotationBit); }
        set { this.SetBitState(PivotRotationBit, value); }
    }

    /// <summary>
    /// Gets the bit state.
    /// </summary>
    /// <param name="bit">The bit.</param>
    /// <returns>False or ture.</returns>
    private bool GetBitState(int bit)
    {
        // When the argument has more than one bit, this is true only if all of them are set.
        return (this.flags & bit) == bit;
    }

    /// <summary>
    /// Sets the bit state
    /// </summary>
    /// <param name="bit">The bit.</param>
    /// <param name="set">Set bit or no.</param>
    private void SetBitState(int bit, bool set)
    {
        if (set)
        {
            if ((this.flags & bit) != bit)
            {
                this.flags |= bit;
            }
        }
        else
        {
            if ((this.flags & bit) != 0)
            {
                this.flags &= ~bit;
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the ManipulationProcessor class.
    /// </summary>
    /// <param name="processor">The processor.</param>
    public ManipulationProcessor(TouchGesture processor)
    {
        this.gesture = processor;
        this.contacts = new List<ContactState>();
        // The capacity is only an initial size. The TapeSize limit is enforced in AddMovement.
        this.motions = new Queue<MotionSample>(TapeSize);
    }

    #region Functions

    /// <summary>
    /// Processes the contact points.
    /// </summary>
    /// <param name="time">The time.</param>
    /// <param name="points">The points.</param>
    public void ProcessContacts(int time, IEnumerable<TouchPoint> points)
    {
        // Times must not decrease during an active gesture, and stale batches are dropped.
        if (this.IsActive && (time < this.lastUpdateTime))
        {
            return; // Skip history before the gesture starts being recognized
        }

        List<ContactState> addPoints;
        List<ContactState> delPoints;
        int pointCount, movedCount;
        this.SearchPoints(points, out addPoints, out delPoints, out pointCount, out movedCount);
        // An unchanged batch still drives extrapolation, so motion continues smoothly while the
        // fingers rest between input events.
        if (movedCount == 0 && addPoints == null && delPoints == null)
        {
            if (this.IsActive && pointCount > 0 && this.motions.Count > 0)
            {
                // Samples older than IntervalTime are dropped before extrapolating, so
                // extrapolation uses only recent motion.
                this.RemoveObsoleteMovements(time);

                // Extrapolates the movement from the velocities to keep the moving direction.
                if (!this.resetPending && (time > this.lastUpdateTime) && (this.motions.Count > 6))
                {
                    // Extrapolation needs more than 6 samples and no pending reset, so a short or
                    // freshly reversed motion is not extrapolated.
                    this.ComputeMovement(time);
                }
            }

            return;
        }

        // Outside a gesture, only new contacts matter. Moves and removals of unknown points are
        // ignored.
        if (!this.IsActive)
        {
            if (addPoints != null)
            {
                this.UpdatePointCollectionList(addPoints, delPoints);
                this.StartManipulation(time);
            }

            return;
        }

        if (!this.CanRotate)
        {
            this.HasPivot = false;
            this.PivotRotation = false;
        }
        else
        {
            // A pivot counts only when both coordinates are set. Rotation around the pivot is used
            // only when translation is off.
            this.HasPivot = !float.IsNaN(this.PivotX) && !float.IsNaN(this.PivotY);
            this.PivotRotation = this.HasPivot && !this.IsTranslating;
        }

        // Movement is applied before the contact set changes, so deltas are measured against the
        // old set of fingers.
        if (movedCount > 0)
        {
            // Updates the movement if motion events arrived since the last update.
            this.UpdateMovement(time);
        }

        if (addPoints != null || delPoints != null)
        {
            this.UpdatePointCollectionList(addPoints, delPoints);

            // Lifting the last finger ends the gesture. EndManipulation reports the final
            // transform.
            if (this.contacts.Count == 0)
            {
                this.EndManipulation();
                return;
            }

            if (addPoints != null)
            {
                // Only added fingers reset the update time. Removal alone keeps the previous time
                // so the next delta spans the real interval.
                this.lastUpdateTime = time;
            }

            // Updates the current logical center point if points are changed after the last update.
            this.ComputeCenteralPoints();
        }

        // The gesture receives an update for every processed batch that changed something.
        this.Proceed();
    }

    /// <summary>
    /// Finishes the processing.
    /// </summary>
    public void EndManipulation()
    {
        //Finishes the task in the processor.
        gesture.EndManipulation(centerX, centerY, new ManipulationTransform(translationX, translationY, this.scale, this.expansion, this.rotation));
        // Clearing IsActive makes the next finger start a fresh manipulation. The pivot fields are
        // left unchanged.
        this.IsActive = false;
        this.contacts.Clear();
        this.extrapolated = false;
        this.resetPending = false;
    }

    /// <summary>
    /// Updates the moving and scaling properties in the the processor.
    /// </summary>
    private void Proceed()
    {
        // The transform passed is cumulative since StartManipulation, not the change since the
        // last update.
        this.gesture.UpdateManipulation(centerX, centerY, new ManipulationTransform(translationX, translationY, this.scale, this.expansion, this.rotation));
    }

    /// <summary>
    /// Extrapolates the movement from the recent velocities.
    /// </summary>
    /// <param name="time">The time.</param>
    private void ComputeMovement(int time)
    {
        float x = 0f, y = 0f, w = 0f;

        // Checks for the linear velocities.
        bool doFling = false;
        if (this.gesture.HasTranslationInertia)
        {
            this.ComputeAverageVelocity(out x, out y);
            // Velocities below 0.01 per time unit are treated as zero, so a resting finger
            // produces no extrapolation.
            if (Math.Abs(x) < 0.01)
            {
                x = 0f;
            }
            else
            {
                doFling = true;
            }

            if (Math.Abs(y) < 0.01)
            {
                y = 0f;
            }
            else
            {
                doFling = true;
            }
        }

        // Checks for the angular velocity.
        if (this.gesture.HasRotationInertia)
        {
            w = this.ComputeAngularVelocity();
            if (Math.Abs(w) < 0.001)
            {
                w = 0f;
            }
            else
            {
                doFling = true;
            }
        }

        if (doFling)
        {
            // Interpolates the velocities by the moving time.
            float movetime = time - lastUpdateTime;
            // Converts velocity into a displacement over the time since the last update. For
            // example, 0.5 over 20 units moves 10.
            x = x * movetime;
            y = y * movetime;
            w = w * movetime;

            // Updates the center point.
            centerX += x;
            centerY += y;

            // Updates the rotation.
            this.rotation += w;

            // Updates the translation.
            translationX += x;
            translationY += y;

            // The extrapolated step is recorded like a real one. The flag makes the next real
            // movement reset the tape instead of mixing the two kinds of sample.
            this.extrapolated = true;
            this.AddMovement(new MotionSample(x, y, w, time));
            this.lastUpdateTime = time;

            this.Proceed();
        }
    }

    /// <summary>
    /// Computes the average linear velocity from the stored motions.
    /// </summary>
    /// <param name="vx">The horizontal velocity.</param>
    /// <param name="vy">The vertical velocity.</param>
    internal void ComputeAverageVelocity(out float vx, out float vy)
    {
        vx = 0f;
        vy = 0f;

        // One sample gives no interval, so the result is 0. It is still clamped below.
        if (this.motions.Count > 1)
        {
            int index = 0;
            int previousTime = 0;
            foreach (MotionSample sample in this.motions)
            {
                if (index > 0)
                {
                    // Later samples weigh more. Sample k (k = 1..n−1) gets weight k divided by its
                    // time gap, so its delta becomes a velocity scaled by k. Equal times would
                    // divide by zero, but AddMovement refuses equal or earlier times.
                    float weight = (float)index / (float)(sample.Time - previousTime);
                    vx = vx + sample.DeltaX * weight;
                    vy = vy + sample.DeltaY * weight;
                }

                previousTime = sample.Time;
                index++;
            }

            // The weights 1..n−1 sum to n(n−1)/2, so this turns the sum into a weighted average.
            // For n = 4 the divisor is 6.
            float normalization = 2f / (index * (index - 1));
            vx = vx * normalization;
            vy = vy * normalization;
        }

        // Each axis is clamped separately to ±3, so a diagonal fling can exceed 3 in total speed.
        if (vy < MinVelocity)
        {
            vy = MinVelocity;
        }
        else if (vy > MaxVelocity)
        {
            vy = MaxVelocity;
        }

        if (vx < MinVelocity)
        {
            vx = MinVelocity;
        }
        else if (vx > MaxVelocity)
        {
            vx = MaxVelocity;
        }
    }

    /// <summary>
    /// Computes the average angular velocity from the stored motions.
    /// </summary>
    /// <returns>The angular velocity.</returns>
    internal float ComputeAngularVelocity()
    {
        if (this.motions.Count > 1)
        {
            // Every angle is unwrapped towards the first sample's angle, so a jump across ±π is
            // not averaged as a nearly full turn.
            float firstAngle = this.motions.Peek().DeltaAngle;
            int index = 0;
            int previousTime = 0;
            float sum = 0f;
            foreach (MotionSample sample in this.motions)
            {
                if (index > 0)
                {
                    sum += NormalizeAngle(sample.DeltaAngle, firstAngle) * index / (sample.Time - previousTime);
                }

                previousTime = sample.Time;
                index++;
            }

            // The same weighted average as the linear velocity, with divisor n(n−1)/2.
            return sum * 2f / (index * (index - 1));
        }

        return 0f;
    }

    /// <summary>
    /// Gets the angle, shifted by a full turn, which is nearest to the reference angle.
    /// </summary>
    /// <param name="angle">The angle.</param>
    /// <param name="reference">The reference angle.</param>
    /// <returns>The nearest angle.</returns>
    private static float NormalizeAngle(float angle, float reference)
    {
        // 6.2831855 is 2π as a float. One full turn either way is tried and the nearest candidate
        // kept.
        float upper = angle + 6.2831855f;
        float lower = angle - 6.2831855f;
        float distance = Math.Abs(reference - angle);
        if (Math.Abs(reference - upper) < distance)
        {
            angle = upper;
        }
        else if (Math.Abs(reference - lower) < distance)
        {
            angle = lower;
        }

        return angle;
    }

    /// <summary>
    /// Search the delete and add point collection list through the original and inputting point list.
    /// </summary>
    /// <param name="points">The primitive point list.</param>
    /// <param name="addList">The collection list to add.</param>
    /// <param name="delList">The collection list to delete.</param>
    /// <param name="pointCount">The point count.</param>
    /// <param name="movedCount">The count of the points that moved.</param>
    private void SearchPoints(
        IEnumerable<TouchPoint> points,
        out List<ContactState> addList,
        out List<ContactState> delList,
        out int pointCount,
        out int movedCount)
    {
        movedCount = 0;
        pointCount = 0;
        addList = null;

        // Copy the current collection to find until removed.
        delList = this.contacts.Count > 0 ? new List<ContactState>(this.contacts) : null;

        foreach (TouchPoint point in points)
        {
            var id = point.Id;

            if (delList != null)
            {
                for (int i = delList.Count - 1; i >= 0; i--)
                {
                    if (delList[i].Id == id)
                    {
                        delList.RemoveAt(i);
                        break;
                    }
                }
            }

            // Searches the primitive one which is different from the one in the current point collction list.
            pointCount++;
            var isFounded = false;
            foreach (ContactState tmp in this.contacts)
            {
                if (tmp.Id == id)
                {
                    // Only a changed position counts as a move, so repeated identical points leave
                    // movedCount at 0.
                    if (tmp.Point.X != point.X || tmp.Point.Y != point.Y)
                    {
                        tmp.Point = point;
                        movedCount++;
                    }

                    isFounded = true;
                    break;
                }
            }

            // A new Id becomes an addition. It joins contacts only later, through
            // UpdatePointCollectionList.
            if (!isFounded)
            {
                var newPoint = new ContactState(id);
                newPoint.Point = point;

                if (addList == null)
                {
                    addList = new List<ContactState>(10);
                }

                addList.Add(newPoint);
            }
        }

        // Returning null for "nothing" lets the caller test both lists with simple null checks.
        if (delList != null && delList.Count == 0)
        {
            delList = null;
        }
    }

    /// <summary>
    /// Updates the Added and Removed list.
    /// </summary>
    /// <param name="addList">The list to be added.</param>
    /// <param name="delList">The list to be deleted.</param>
    private void UpdatePointCollectionList(List<ContactState> addList, List<ContactState> delList)
    {
        List<ContactState> orginalList = this.contacts;

        if (delList != null)
        {
            //Removes from the collection matching with the ID in the structure array.
            for (int i = orginalList.Count - 1; i >= 0; i--)
            {
                int idp = orginalList[i].Id;
                bool isFounded = false;
                for (int j = 0; j < delList.Count; j++)
                {
                    if (delList[j].Id == idp)
                    {
                        isFounded = true;
                        break;
                    }
                }

                if (isFounded)
                {
                    orginalList.RemoveAt(i);
                }
            }
        }

        // Adds elements to the list.
        if (addList != null)
        {
            // Adds the elements.
            for (int i = 0; i < addList.Count; i++)
            {
                orginalList.Add(addList[i]);
            }
        }
    }

    /// <summary>
    /// Starts a new manipulation.
    /// </summary>
    /// <param name="time">The time.</param>
    private void StartManipulation(int time)
    {
        float tempX, tempY;
        this.ComputePoint(out tempX, out tempY);

        // The origin is the anchor for the rails decision. The centre is the reference for the
        // next delta.
        this.originX = this.centerX = tempX;
        this.originY = this.centerY = tempY;
        this.lastUpdateTime = time;

        this.IsActive = true;

        // Sets the processing info to the defaults.
        this.gesture.BeginManipulation(this.centerX, this.centerY);

        // Clears the tape, All previous motion now becomes obsolete.
        this.motions.Clear();

        this.translationX = 0f;
        this.translationY = 0f;
        this.scale = 1f;
        this.expansion = 0f;
        this.rotation = 0f;

        // The rails start with both axes allowed. UpdateMovement closes one axis once the movement
        // passes the threshold.
        if (this.RailsEnabled)
        {
            this.RailsDecided = false;
            this.CanTranslateX = true;
            this.CanTranslateY = true;
        }
    }

    /// <summary>
    /// Computes the point.
    /// </summary>
    /// <param name="x">The output x point.</param>
    /// <param name="y">The output y point.</param>
    private void ComputePoint(out float x, out float y)
    {
        x = 0f;
        y = 0f;

        // Averages x and y values of the points
        // (x1+x2+...+xn)/n and (y1+y2+...+yn)/n
        for (int i = 0; i < this.contacts.Count; i++)
        {
            TouchPoint lastPoint = contacts[i].Point;
            x += lastPoint.X;
            y += lastPoint.Y;
        }

        int count = this.contacts.Count;
        // With no contacts this divides by zero and gives NaN. The callers invoke it only while
        // contacts exist.
        x /= count;
        y /= count;
    }

    /// <summary>
    /// Applies the movement of the points since the last update.
    /// </summary>
    /// <param name="time">The time.</param>
    private void UpdateMovement(int time)
    {
        float x, y;
        this.ComputePoint(out x, out y);

        if (!this.RailsDecided)
        {
            if (!this.RailsEnabled)
            {
                this.RailsDecided = true;
            }
            else
            {
                // Distance is measured from the origin, the centre at start or at the last change
                // of contacts, not from the previous position.
                float distanceX = Math.Abs(x - this.originX);
                float distanceY = Math.Abs(y - this.originY);
                float railsDisplacement = this.gesture.configuration.RailsDisplacement;
                // Until either axis passes RailsDisplacement, both axes move freely.
                if (distanceX > railsDisplacement || distanceY > railsDisplacement)
                {
                    // Locks the translation to the axis of the larger movement.
                    if (distanceX > distanceY)
                    {
                        this.CanTranslateY = false;
                        // Snapping the centre back onto the axis and zeroing the translation
                        // undoes any drift on the closed axis.
                        y = this.originY;
                        this.translationY = 0f;
                    }
                    else
                    {
                        this.CanTranslateX = false;
                        x = this.originX;
                        this.translationX = 0f;
                    }

                    this.RailsDecided = true;
                }
            }
        }

        // The deltas are relative to the previous centre, so the translation fields accumulate to
        // the total since start.
        float dx = x - this.centerX;
        float dy = y - this.centerY;
        float dAngle = 0f;
        // Several fingers scale and rotate around their centroid. A single finger can only rotate
        // around the pivot.
        if (this.contacts.Count > 1 && (this.flags & (ScaleBit | RotateBit)) != 0)
        {
            dAngle = this.ComputeScaleAndRotation(x, y);
        }
        else if (this.contacts.Count == 1 && this.HasPivot)
        {
            dAngle = this.ComputePivotRotation(x, y, ref dx, ref dy);
        }

        // Rotation is applied even when translation is disabled on an axis.
        this.rotation += dAngle;

        if (!this.CanTranslateX)
        {
            dx = 0f;
        }

        if (!this.CanTranslateY)
        {
            dy = 0f;
        }

        this.translationX += dx;
        this.translationY += dy;

        // The first real move after an extrapolated one is not recorded. It may partly repeat the
        // guessed motion, so the tape is reset on the next move instead.
        if (this.extrapolated)
        {
            this.extrapolated = false;
            this.resetPending = true;
        }
        else
        {
            bool negativeX = dx < 0f;
            bool negativeY = dy < 0f;
            bool negativeAngle = dAngle < 0f;

            // Discards the stored motions when the direction changes.
            if (this.resetPending
                || (this.lastNegativeX != negativeX && dx != 0f)
                || (this.lastNegativeY != negativeY && dy != 0f)
                || (this.lastNegativeAngle != negativeAngle && dAngle != 0f))
            {
                this.lastNegativeX = negativeX;
                this.lastNegativeY = negativeY;
                this.lastNegativeAngle = negativeAngle;
                this.resetPending = false;
                this.motions.Clear();
            }

            if (this.motions.Count == 0)
            {
                // A zero-delta sample at the last update time gives the first real sample an
                // interval to divide by.
                this.AddMovement(new MotionSample(this.lastUpdateTime));
            }

            this.AddMovement(new MotionSample(dx, dy, dAngle, time));
        }

        // The centre follows the rail-adjusted point, not the raw centroid.
        this.lastUpdateTime = time;
        this.centerX = x;
        this.centerY = y;
    }

    /// <summary>
    /// Calculates the distance from the touch-point's center and stores it.
    /// </summary>
    private void ComputeCenteralPoints()
    {
        float tempX, tempY;
        this.ComputePoint(out tempX, out tempY);

        // Changing the fingers resets the origin, so the rails distance is measured again from the
        // new centroid.
        this.originX = this.centerX = tempX;
        this.originY = this.centerY = tempY;

        foreach (ContactState collection in this.contacts)
        {
            float diffX = collection.Point.X - tempX;
            float diffY = collection.Point.Y - tempY;
            collection.DeltaX = diffX;
            collection.DeltaY = diffY;
            // These offsets are the baseline that ComputeScaleAndRotation compares against on the
            // next move.
            collection.Distance = (float)Math.Sqrt(diffX * diffX + diffY * diffY);

            if (this.PivotRotation)
            {
                diffX = collection.Point.X - this.PivotX;
                diffY = collection.Point.Y - this.PivotY;
                collection.PivotDeltaX = diffX;
                collection.PivotDeltaY = diffY;
                collection.PivotDistance = (float)Math.Sqrt(diffX * diffX + diffY * diffY);
            }
            else
            {
                collection.PivotDeltaX = 0f;
                collection.PivotDeltaY = 0f;
                collection.PivotDistance = 0f;
            }
        }
    }

    /// <summary>
    /// Removes the obsolete motion events 
    /// </summary>
    /// <param name="currentTime">The current time.</param>
    private void RemoveObsoleteMovements(int currentTime)
    {
        if (currentTime > this.lastSampleTime)
        {
            Queue<MotionSample> tape = this.motions;
            while (tape.Count > 0)
            {
                int datatime = tape.Peek().Time;

                // Samples within IntervalTime of the current time are kept. The queue is oldest
                // first, so the scan stops at the first recent one.
                if (currentTime - datatime <= IntervalTime)
                {
                    break;
                }

                tape.Dequeue();
            }
        }
    }

    /// <summary>
    /// Adds a motion event to the tape.
    /// </summary>
    /// <param name="datapoint">The motion event to add.</param>
    private void AddMovement(MotionSample datapoint)
    {
        int dataTime = datapoint.Time;

        Queue<MotionSample> tape = this.motions;

        // Ignores the event if the times appear in non-chronological order.
        if (dataTime <= this.lastSampleTime && tape.Count != 0)
        {
            return;
        }

        // Discards the obsolete events.
        while (tape.Count > 0)
        {
            if (dataTime - tape.Peek().Time <= IntervalTime)
            {
                break;
            }

            tape.Dequeue();
        }

        // Discard the oldest value if the queue is full.
        if (tape.Count >= TapeSize)
        {
            // Capacity is enforced after the age trim, so at most TapeSize samples remain.
            tape.Dequeue();
        }

        tape.Enqueue(datapoint);
        // lastSampleTime is updated only for samples that were actually stored.
        lastSampleTime = dataTime;
    }

    /// <summary>
    /// Updates the scale and computes the rotation of several touch-points.
    /// </summary>
    /// <param name="currentX">The x point to be calculated.</param>
    /// <param name="currentY">The y point to be calculated.</param>
    /// <returns>The average rotation.</returns>
    private float ComputeScaleAndRotation(float currentX, float currentY)
    {
        float sumdAngle = 0f;
        int numSamples = 0;

        // Adds accumlated distances.
        float sumr0 = 0f;
        float sumr1 = 0f;
        int numZooms = 0;
        float minimumScaleRotateRadius = this.gesture.configuration.MinimumScaleRotateRadius;

        foreach (ContactState data in this.contacts)
        {
            var dxDiff = data.Point.X - currentX;
            var dyDiff = data.Point.Y - currentY;

            // The distance between the center and the last point.
            var dist = (float)Math.Sqrt(dxDiff * dxDiff + dyDiff * dyDiff);
            float rxDiff, ryDiff, r0;

            if (this.PivotRotation)
            {
                rxDiff = data.Point.X - this.PivotX;
                ryDiff = data.Point.Y - this.PivotY;
                r0 = (float)Math.Sqrt(rxDiff * rxDiff + ryDiff * ryDiff);
            }
            else
            {
                rxDiff = 0f;
                ryDiff = 0f;
                r0 = 0f;
            }

            // Calculates the angle if the points are not too close to the center.
            if ((data.Distance >= minimumScaleRotateRadius) && (dist >= minimumScaleRotateRadius))
            {
                if (!this.PivotRotation && this.CanRotate)
                {
                    sumdAngle += GetDirectionalAngle(data.DeltaX, data.DeltaY, dxDiff, dyDiff);
                    numSamples++;
                }

                if (this.CanScale)
                {
                    sumr0 += data.Distance;
                    sumr1 += dist;
                    numZooms++;
                }
            }

            // In pivot mode the angle is measured around the pivot instead of the centroid.
            if (this.PivotRotation && (data.PivotDistance >= minimumScaleRotateRadius) && (r0 >= minimumScaleRotateRadius))
            {
                sumdAngle += GetDirectionalAngle(data.PivotDeltaX, data.PivotDeltaY, rxDiff, ryDiff);
                numSamples++;
            }

            // The baseline is updated for every finger, even skipped ones, so the next call
            // compares against this call's positions.
            data.DeltaX = dxDiff;
            data.DeltaY = dyDiff;
            data.Distance = dist;
            data.PivotDeltaX = rxDiff;
            data.PivotDeltaY = ryDiff;
            data.PivotDistance = r0;
        }

        if (numZooms > 0 && sumr0 > 0f)
        {
            // The scale multiplies by the ratio of total radii. For example, radii summing 100
            // then 120 give ×1.2, and expansion grows by the average per-finger change.
            scale *= (sumr1 / sumr0);
            expansion += (sumr1 - sumr0) / numZooms;
        }

        // No average if there are no data.
        if (numSamples <= 0)
        {
            // Without a usable sample the rotation change is 0, not NaN.
            return 0f;
        }

        return sumdAngle / numSamples;
    }

    /// <summary>
    /// Computes the rotation of a single touch-point around the rotate center.
    /// </summary>
    /// <param name="currentX">The x axis's value.</param>
    /// <param name="currentY">The y axis's value.</param>
    /// <param name="dx">The horizontal movement.</param>
    /// <param name="dy">The vertical movement.</param>
    /// <returns>The rotation angle.</returns>
    private float ComputePivotRotation(float currentX, float currentY, ref float dx, ref float dy)
    {
        float cox = centerX - PivotX;
        float coy = centerY - PivotY;
        float r0 = (float)Math.Sqrt(cox * cox + coy * coy);
        float cx = currentX - PivotX;
        float cy = currentY - PivotY;
        float r1 = (float)Math.Sqrt(cx * cx + cy * cy);
        float threshold = this.gesture.configuration.MinimumScaleRotateRadius;

        // Does not calculate if either of the distance between the center point and
        // the starting point or the distance between the center point and the current point is too small.
        if (r0 >= threshold && r1 >= threshold)
        {
            // Keeps only the radial part of the movement.
            if (this.IsTranslating)
            {
                // The movement is projected onto the radius. When r1 equals r0 the ratio is 0, so
                // a pure arc around the pivot does not translate.
                float ratio = 1f - r0 / r1;
                dx = cx * ratio;
                dy = cy * ratio;
            }

            // Angle from the previous centre to the current point as seen from the pivot.
            return GetDirectionalAngle(cox, coy, cx, cy);
        }

        return 0;
    }

    /// <summary>
    /// Gets the angle between two vectors.
    /// </summary>
    /// <param name="ax">The ax value.</param>
    /// <param name="ay">The ay value.</param>
    /// <param name="bx">The bx value.</param>
    /// <param name="by">The by value.</param>
    /// <returns>The angle.</returns>
    private static float GetDirectionalAngle(float ax, float ay, float bx, float by)
    {
        // angle getting
        float dAngle = (float)(Math.Atan2(by, bx) - Math.Atan2(ay, ax));

        // Finds the shortest path between points.
        if (dAngle > (float)Math.PI)
        {
            // The difference of two Atan2 results lies in (−2π, 2π). Wrapping it into [−π, π]
            // keeps the shorter turn. For example, 3.5 becomes −2.78.
            dAngle -= (float)(2 * Math.PI);
        }

        if (dAngle < -(float)Math.PI)
        {
            dAngle += (float)(2 * Math.PI);
        }

        return dAngle;
    }

    #endregion

    /// <summary>
    /// Stores the state of a contact.
    /// </summary>
    private class ContactState
    {
        public readonly int Id;
        /// <summary>
        /// The last point.
        /// </summary>
        public TouchPoint Point;
        public float DeltaX;
        public float DeltaY;
        public float Distance;
        public float PivotDeltaX;
        public float PivotDeltaY;
        public float PivotDistance;

        /// <summary>
        /// Initializes a new instance of the ContactState class.
        /// </summary>
        /// <param name="pid">The point id.</param>
        public ContactState(int pid)
        {
            this.Id = pid;
        }
    }

    /// <summary>
    /// Stores a motion event.
    /// </summary>
    private struct MotionSample
    {
        /// <summary>
        /// The dx distance.
        /// </summary>
        public float DeltaX;

        /// <summary>
        /// The dy distance.
        /// </summary>
        public float DeltaY;

        /// <summary>
        /// The rotation angle.
        /// </summary>
        public float DeltaAngle;

        /// <summary>
        /// The time of the event.
        /// </summary>
        public int Time;

        /// <summary>
        /// Initializes a new instance of this struct with the time specified.
        /// </summary>
        /// <param name="time">The time to be set.</param>
        public MotionSample(int time)
            : this(0f, 0f, 0f, time)
        {
        }

        public MotionSample(float ddx, float ddy, float agl, int tim)
        {
            this.DeltaX = ddx;
            this.DeltaY = ddy;
            this.DeltaAngle = agl;
            this.Time = tim;
        }
    }
}
