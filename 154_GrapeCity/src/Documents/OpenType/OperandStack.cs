/*
 * A PostScript operand stack kept as a doubly linked list of PsTokenNode, with top and bottom
 * pointers and a running count. Index 0 is the top item, and counting runs downward from there.
 * Pushes, pops, peeks and the roll, copy and mark operations all relink nodes or swap tokens in
 * place, so no items are moved in memory. Every operation checks count first and reports
 * StackUnderflow, StackOverflow (above 1000 items), RangeCheck or UnmatchedMark through
 * ErrorThrower. When the last item is removed, top, bottom and count are reset together.
 */
using System;
using System.Text;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType;

internal class OperandStack
{
    /// <summary>
    /// The literal 1000 in the checks below matches this limit. Push, PushBottom and Dup refuse to
    /// grow the stack past it.
    /// </summary>
    private const int MaxDepth = 1000;
    private PsTokenNode top;
    private PsTokenNode bottom;
    private int count;

    internal OperandStack()
    {
    }

    public PsTokenNode Top => this.top;

    public PsTokenNode Bottom => this.bottom;

    public int Count => this.count;

    /// <summary>
    /// Links a new node above the current top. An empty stack makes the node both top and bottom.
    /// </summary>
    public void Push(PsObjectValue token)
    {
        if (token == null)
        {
            throw new ArgumentNullException("token");
        }
        if (this.count == 1000)
        {
            ErrorThrower.ThrowPsError(PsError.StackOverflow);
        }
        PsTokenNode node = new PsTokenNode(token);
        if (this.count != 0)
        {
            this.top.Next = node;
            node.Previous = this.top;
            this.top = node;
            this.count++;
        }
        else
        {
            this.top = node;
            this.bottom = node;
            this.count = 1;
        }
    }

    public PsObjectValue Pop()
    {
        if (this.count == 0)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        PsObjectValue token = this.top.Token;
        this.count--;
        if (this.count != 0)
        {
            this.top = this.top.Previous;
            this.top.Next = null;
        }
        else
        {
            this.top = null;
            this.bottom = null;
        }
        return token;
    }

    /// <summary>
    /// first gets the top item and second gets the item just below it; both are removed.
    /// </summary>
    public void Pop2(out PsObjectValue first, out PsObjectValue second)
    {
        if (this.count < 2)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        first = this.top.Token;
        PsTokenNode node = this.top.Previous;
        second = node.Token;
        if ((this.count -= 2) != 0)
        {
            this.top = node.Previous;
            this.top.Next = null;
            return;
        }
        this.top = null;
        this.bottom = null;
    }

    /// <summary>
    /// Pops the top three items in top-down order: first is the old top and third was two below it.
    /// </summary>
    public void Pop3(out PsObjectValue first, out PsObjectValue second, out PsObjectValue third)
    {
        if (this.count < 3)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        first = this.top.Token;
        PsTokenNode node = this.top.Previous;
        second = node.Token;
        node = node.Previous;
        third = node.Token;
        if ((this.count -= 3) != 0)
        {
            this.top = node.Previous;
            this.top.Next = null;
            return;
        }
        this.top = null;
        this.bottom = null;
    }

    public PsObjectValue Peek()
    {
        if (this.count == 0)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        return this.top.Token;
    }

    public void Replace(PsObjectValue token)
    {
        if (token == null)
        {
            throw new ArgumentNullException("token");
        }
        if (this.count == 0)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        this.top.Token = token;
    }

    /// <summary>
    /// Walks down from the top, so index 0 is the top item and index count-1 is the bottom; the
    /// cost grows with index.
    /// </summary>
    public PsObjectValue PeekAt(int index)
    {
        if (index >= this.count)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        if (index < 0)
        {
            ErrorThrower.ThrowPsError(PsError.RangeCheck);
        }
        PsTokenNode node = this.top;
        while (index != 0)
        {
            node = node.Previous;
            index--;
        }
        return node.Token;
    }

    public void SetAt(int index, PsObjectValue token)
    {
        if (token == null)
        {
            throw new ArgumentNullException("token");
        }
        if (index >= this.count)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        if (index < 0)
        {
            ErrorThrower.ThrowPsError(PsError.RangeCheck);
        }
        PsTokenNode node = this.top;
        while (index != 0)
        {
            node = node.Previous;
            index--;
        }
        node.Token = token;
    }

    /// <summary>
    /// Adds an item under the bottom, the mirror image of Push, using the same depth limit.
    /// </summary>
    public void PushBottom(PsObjectValue token)
    {
        if (token == null)
        {
            throw new ArgumentNullException("token");
        }
        if (this.count == 1000)
        {
            ErrorThrower.ThrowPsError(PsError.StackOverflow);
        }
        PsTokenNode node = new PsTokenNode(token);
        if (this.count != 0)
        {
            this.bottom.Previous = node;
            node.Next = this.bottom;
            this.bottom = node;
            this.count++;
        }
        else
        {
            this.top = node;
            this.bottom = node;
            this.count = 1;
        }
    }

    public PsObjectValue PopBottom()
    {
        if (this.count == 0)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        PsObjectValue token = this.bottom.Token;
        this.count--;
        if (this.count != 0)
        {
            this.bottom = this.bottom.Next;
            this.bottom.Previous = null;
        }
        else
        {
            this.top = null;
            this.bottom = null;
        }
        return token;
    }

    /// <summary>
    /// Exchanges the tokens of the top two nodes and leaves the node links unchanged.
    /// </summary>
    public void Swap()
    {
        if (this.count < 2)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        PsTokenNode upper = this.top;
        PsTokenNode lower = this.top.Previous;
        PsObjectValue upperToken = upper.Token;
        PsObjectValue lowerToken = lower.Token;
        lower.Token = upperToken;
        upper.Token = lowerToken;
    }

    /// <summary>
    /// The new node holds the same PsObjectValue reference as the old top, not a copy of it.
    /// </summary>
    public void Dup()
    {
        if (this.count == 0)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        if (this.count == 1000)
        {
            ErrorThrower.ThrowPsError(PsError.StackOverflow);
        }
        PsTokenNode node = new PsTokenNode(this.top.Token)
        {
            Previous = this.top
        };
        this.top.Next = node;
        this.top = node;
        this.count++;
    }

    /// <summary>
    /// Duplicates the top n items, keeping their order. A count of 0 does nothing, 1 falls back to
    /// Dup, and a negative count gives RangeCheck.
    /// </summary>
    public void CopyTop(int n)
    {
        if (n < 2)
        {
            if (n == 1)
            {
                this.Dup();
            }
            else if (n < 0)
            {
                ErrorThrower.ThrowPsError(PsError.RangeCheck);
            }
            return;
        }
        if (this.count < n)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        // The sum may reach exactly 1000; only going past it overflows.
        if (1000 < this.count + n)
        {
            ErrorThrower.ThrowPsError(PsError.StackOverflow);
        }
        // Starts at the n-th item from the top and walks upward through the originals. For a b c
        // with n 2, this gives a b c b c.
        PsTokenNode source = this.top;
        for (int steps = n - 1; steps != 0; steps--)
        {
            source = source.Previous;
        }
        for (int copied = 0; copied < n; copied++)
        {
            PsTokenNode copy = new PsTokenNode(source.Token)
            {
                Previous = this.top
            };
            this.top.Next = copy;
            this.top = copy;
            source = source.Next;
        }
        this.count += n;
    }

    /// <summary>
    /// Rotates the top n items by shift places toward the top, as the PostScript roll operator
    /// does. With a b c on the stack, 3 1 gives c a b.
    /// </summary>
    public void Roll(int n, int shift)
    {
        if (n == 0)
        {
            return;
        }
        if (this.count < n)
        {
            ErrorThrower.ThrowPsError(PsError.StackUnderflow);
        }
        if (n < 0)
        {
            ErrorThrower.ThrowPsError(PsError.RangeCheck);
        }
        // Brings shift into the range 0..n-1; for example, n 3 with shift -1 becomes 2, and a full
        // turn returns early.
        shift %= n;
        if (shift < 0)
        {
            shift += n;
        }
        else if (shift == 0)
        {
            return;
        }
        PsTokenNode newTop = this.top;
        // When the whole stack rolls, the list is closed into a ring and then cut below the new
        // top; that node's successor becomes the new bottom.
        if (n == this.count)
        {
            for (; shift != 0; shift--)
            {
                newTop = newTop.Previous;
            }
            this.top.Next = this.bottom;
            this.bottom.Previous = this.top;
            this.bottom = newTop.Next;
            this.bottom.Previous = null;
        }
        else
        {
            // n now counts the lower part of the group, which moves up; the top shift items move
            // down below it.
            n -= shift;
            for (; shift != 0; shift--)
            {
                newTop = newTop.Previous;
            }
            // For x a b c with 3 1: newTop is b, movedLowest is c, below is x and groupLowest is
            // a. Splicing these gives x c a b, and bottom is left unchanged.
            PsTokenNode movedLowest = newTop.Next;
            PsTokenNode below = newTop;
            for (; n != 0; n--)
            {
                below = below.Previous;
            }
            PsTokenNode groupLowest = below.Next;
            below.Next = movedLowest;
            movedLowest.Previous = below;
            this.top.Next = groupLowest;
            groupLowest.Previous = this.top;
        }
        newTop.Next = null;
        this.top = newTop;
    }

    /// <summary>
    /// Returns how many items lie above the topmost mark. If the stack has no mark, including when
    /// it is empty, UnmatchedMark is reported.
    /// </summary>
    public int CountToMark()
    {
        PsTokenNode node = this.top;
        int total = this.count;
        int found;
        for (found = 0; found < total && node.Token.ObjectType != PsObjectType.Mark; node = node.Previous, found++)
        {
        }
        if (found == total)
        {
            ErrorThrower.ThrowPsError(PsError.UnmatchedMark);
        }
        return found;
    }

    public void ClearToMark()
    {
        PsTokenNode node = this.top;
        int total = this.count;
        int found;
        for (found = 0; found < total && node.Token.ObjectType != PsObjectType.Mark; node = node.Previous, found++)
        {
        }
        if (found == total)
        {
            ErrorThrower.ThrowPsError(PsError.UnmatchedMark);
        }
        // total becomes the number of items under the mark, because the mark itself is removed
        // with everything above it.
        total -= found + 1;
        if (total == 0)
        {
            this.Clear();
            return;
        }
        this.top = node.Previous;
        this.top.Next = null;
        this.count = total;
    }

    /// <summary>
    /// Removes the topmost mark and the items above it. Those items are returned in bottom-to-top
    /// order, for example mark 1 2 gives [1, 2].
    /// </summary>
    public PsObjectValue[] PopToMarkArray()
    {
        PsTokenNode node = this.top;
        int total = this.count;
        int found;
        for (found = 0; found < total && node.Token.ObjectType != PsObjectType.Mark; node = node.Previous, found++)
        {
        }
        if (found == total)
        {
            ErrorThrower.ThrowPsError(PsError.UnmatchedMark);
        }
        total -= found + 1;
        if (total == 0)
        {
            this.Clear();
        }
        else
        {
            this.top = node.Previous;
            this.top.Next = null;
            this.count = total;
        }
        // Returns null, not an empty array, when the mark was already on top.
        if (found == 0)
        {
            return null;
        }
        // This walk still works after unlinking, because only the Next link of the node under the
        // mark was cleared.
        node = node.Next;
        PsObjectValue[] result = new PsObjectValue[found];
        for (int index = 0; index < found; index++)
        {
            result[index] = node.Token;
            node = node.Next;
        }
        return result;
    }

    public void Clear()
    {
        this.top = null;
        this.bottom = null;
        this.count = 0;
    }

    /// <summary>
    /// Lists the items from top to bottom, separated by spaces, and shows "&lt;empty&gt;" when
    /// there are none.
    /// </summary>
    public override string ToString()
    {
        int remaining = this.count;
        if (remaining == 0)
        {
            return "<empty>";
        }
        StringBuilder builder = new StringBuilder();
        PsTokenNode node = this.top;
        bool first = true;
        do
        {
            if (!first)
            {
                builder.Append(' ');
            }
            builder.Append(node.Token.ToString());
            node = node.Previous;
            first = false;
            remaining--;
        }
        while (remaining != 0);
        return builder.ToString();
    }
}
