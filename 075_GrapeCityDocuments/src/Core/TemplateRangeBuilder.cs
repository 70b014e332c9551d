/*
 * Builds the node tree for one range template and assigns a revision kind to each tagged text
 * inside it. BeginRange clears earlier state and records the range's opening node. AddNode makes
 * its first node the root and can then hold one nested node open. CloseRange matches a closing
 * node by Id, either to the root or to the open nested node, which it attaches to the root as a
 * child. Classify moves a private state from Initial to Inside to Completed as it meets the
 * range's own Range and End tags, so EnsureComplete succeeds only after Classify has seen both
 * tags.
 */
using System;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
    internal class TemplateRangeBuilder
    {
        /// <summary>
        /// At most one nested node can be open at a time; it is cleared once CloseRange attaches it
        /// to Root.
        /// </summary>
        private TemplateNode pendingNode;
        private RangeState state;
        /// <summary>
        /// Classify compares tag ids with this node's Id, so BeginRange must run before Classify.
        /// </summary>
        private TemplateNode rangeStart;
        private TemplateNode root;

        public TemplateNode Root
        {
            get => this.root;
            private set => this.root = value;
        }

        public void BeginRange(TemplateNode node)
        {
            // The reset happens before the type check, so even a rejected node discards the
            // previous range's state.
            this.Reset();
            if (node.Type != TemplateType.Range)
            {
                throw new ArgumentException(string.Format(LocalizedMessages.Label033, node.Text.Value));
            }

            this.rangeStart = node;
        }

        public void AddNode(TemplateNode node)
        {
            // BeginRange does not set the root, so the first node added becomes the root whatever
            // it is.
            if (this.Root == null)
            {
                this.Root = node;
            }
            else if (this.pendingNode != null)
            {
                // Nesting deeper than one level is rejected: a second node cannot open while
                // another is still pending.
                throw new InvalidTemplateStructureException(
                    string.Format(LocalizedMessages.Label042, this.pendingNode.Text.Value));
            }
            else
            {
                this.pendingNode = node;
            }
        }

        public void EnsureComplete()
        {
            // Only the Completed state, which Classify sets on meeting the range's End tag,
            // passes; a range never entered or left unclosed raises the same error.
            switch (this.state)
            {
                case RangeState.Initial:
                    throw new InvalidTemplateStructureException(LocalizedMessages.Label002);
                case RangeState.Inside:
                    throw new InvalidTemplateStructureException(LocalizedMessages.Label002);
                case RangeState.Completed:
                    return;
                default:
                    throw new InvalidOperationException();
            }
        }

        public void CloseRange(TemplateNode node)
        {
            // The root is tried first; a matching Id only records the root's end and leaves any
            // pending node open.
            if (this.TryCloseRoot(node))
                return;
            if (this.pendingNode == null || this.pendingNode.Id != node.Id)
            {
                throw new InvalidTemplateStructureException(ErrorMessages.ForNode(node, LocalizedMessages.Label038));
            }

            // Attaching the node and then clearing the field lets AddNode accept the next nested
            // node.
            this.pendingNode.SetEnd(node);
            this.Root.AddChild(this.pendingNode);
            this.pendingNode = null;
        }

        public RevisionKind Classify(Text text)
        {
            // Texts without a tag, or whose tag has an empty key, never change state and get no
            // revision.
            if (!text.HasState)
                return RevisionKind.None;

            var tag = text.State;

            if (string.IsNullOrEmpty(tag.Key))
                return RevisionKind.None;

            switch (tag.Type)
            {
                case TemplateType.Value:
                    // Outside the range (Initial or Completed), a resolved value gets None and an
                    // unresolved one gets Insert.
                    if (this.state != RangeState.Inside)
                    {
                        if (text.State.IsResolved)
                        {
                            return RevisionKind.None;
                        }
                        else
                        {
                            return RevisionKind.Insert;
                        }
                    }

                    // Inside the range, a value with no nested node open gets Delete, while one
                    // within an open nested node is left alone.
                    if (this.pendingNode == null)
                    {
                        return RevisionKind.Delete;
                    }
                    else
                    {
                        return RevisionKind.None;
                    }

                case TemplateType.Range:
                    switch (this.state)
                    {
                        case RangeState.Initial:
                            // Only the Range tag whose id matches rangeStart enters the range.
                            // Example: with rangeStart Id 5, a Range tag with UniqueId 5 moves the
                            // state to Inside and returns Format, while UniqueId 7 returns Insert.
                            if (this.rangeStart.Id == tag.UniqueId)
                            {
                                this.state = RangeState.Inside;
                                return RevisionKind.Format;
                            }
                            else
                            {
                                return RevisionKind.Insert;
                            }

                        case RangeState.Inside:
                            if (this.pendingNode == null)
                            {
                                return RevisionKind.Format;
                            }
                            else
                            {
                                return RevisionKind.None;
                            }

                        case RangeState.Completed:
                            return RevisionKind.Insert;
                            
                        default:
                            throw new InvalidOperationException();
                    }

                case TemplateType.End:
                    switch (this.state)
                    {
                        case RangeState.Initial:
                            return RevisionKind.Insert;
                        case RangeState.Inside:
                            // The End tag of the range itself closes it for good, and every later
                            // Range or End tag returns Insert.
                            if (this.rangeStart.Id == tag.UniqueId)
                            {
                                this.state = RangeState.Completed;
                                return RevisionKind.Move;
                            }

                            // Any other End tag inside the range needs an open nested node, or it
                            // throws.
                            if (this.pendingNode == null)
                            {
                                throw new InvalidTemplateStructureException(
                                    ErrorMessages.ForText(tag.RawText, LocalizedMessages.Label041));
                            }

                            // Only the open nested node's own End tag is moved; End tags with
                            // other ids are left as they are.
                            if (this.pendingNode.Id == tag.UniqueId)
                            {
                                return RevisionKind.Move;
                            }

                            return RevisionKind.None;
                        case RangeState.Completed:
                            return RevisionKind.Insert;
                        default:
                            throw new InvalidOperationException();
                    }

                default:
                    throw new InvalidOperationException();
            }
        }

        private bool TryCloseRoot(TemplateNode node)
        {
            // Closing before any node has been added is an error rather than a false return.
            if (this.Root == null)
            {
                throw new InvalidTemplateStructureException(ErrorMessages.ForNode(node, LocalizedMessages.Label038));
            }

            if (this.Root.Id != node.Id)
            {
                return false;
            }

            this.Root.SetEnd(node);
            return true;
        }

        private void Reset()
        {
            this.state = RangeState.Initial;
            this.pendingNode = null;
            this.rangeStart = null;
            // Going through the property clears the root along with the other state.
            this.Root = null;
        }

        private enum RangeState
        {
            Initial = 0,
            Inside = 1,
            Completed = 2,
        }
    }
}
