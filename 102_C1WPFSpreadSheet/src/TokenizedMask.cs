namespace C1.WPF.SpreadSheet
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;

    internal partial class TokenizedMask
    {
        // initial prompt presenter symbol
        private const string DefaultPromptPresenter = "_";

        /// <summary>
        /// Maps each prompt symbol of the mask to its match test and whether the slot must be
        /// filled before the mask is valid; the tests only look at the first char of the typed
        /// symbol.
        /// </summary>
        private readonly TokenizedMask.PromptSymbolToMatchDelegateMap _symbolToMatchDelegateMap = new TokenizedMask.PromptSymbolToMatchDelegateMap
        {
           {   "0",new  TokenizedMask. PromptSymbolInfo(s => Char.IsDigit( s, 0), true) },
           {   "9",new PromptSymbolInfo(s => Char.IsDigit( s, 0), false) },
           {   "#",new PromptSymbolInfo(s => Char.IsDigit( s, 0)||s=="+" || s=="-", false) },
           {   "L",new PromptSymbolInfo(s => Char.IsLetter( s, 0), true) },
           {   "?",new PromptSymbolInfo(s => Char.IsLetter( s, 0), false) },
           {   "A",new PromptSymbolInfo(s => Char.IsLetterOrDigit( s, 0), true) },
           {   "a",new PromptSymbolInfo(s => Char.IsLetterOrDigit( s, 0), false) },
           {   "&",new PromptSymbolInfo(s => true, true) },
           {   "C",new PromptSymbolInfo(s =>true,false) } };

        /// <summary>
        /// Mask literals whose shown text comes from the current culture; a backslash in front of
        /// one keeps it as typed.
        /// </summary>
        private readonly TokenizedMask.ContextDependentLiteralToActualSymbolDelegateMap _contextLiteralToValueDelegateMap =
            new TokenizedMask.ContextDependentLiteralToActualSymbolDelegateMap
            {
                { ".", (symbol, ownerMask) => ownerMask.Culture.NumberFormat.CurrencyDecimalSeparator },
                { ",", (symbol, ownerMask) => ownerMask.Culture.NumberFormat.CurrencyGroupSeparator },
                { ":", (symbol, ownerMask) => ownerMask.Culture.DateTimeFormat.TimeSeparator },
                { "/", (symbol, ownerMask) => ownerMask.Culture.DateTimeFormat.DateSeparator },
                { "$", (symbol, ownerMask) => ownerMask.Culture.NumberFormat.CurrencySymbol },
            };

        // fields
        private readonly MaskTokenCollection _tokens = new MaskTokenCollection();
        private string _promptPresenter = DefaultPromptPresenter;
        /// <summary>
        /// Null means "follow CultureInfo.CurrentCulture", so the culture read through the Culture
        /// property is never null.
        /// </summary>
        private CultureInfo _culture = null;
        private IList<string> _maskSymbols = new List<string>();

        public CultureInfo Culture
        {
            get
            {
                return _culture ?? CultureInfo.CurrentCulture;
            }
            set
            {
                // Only a new instance rebuilds the tokens; setting the same object again keeps
                // literals and prompt values unchanged.
                if(!ReferenceEquals(_culture, value))
                {
                    _culture = value;
                    UpdateCulture();
                }
            }
        }
        public MaskTokenCollection Tokens
        {
            get
            {
                return _tokens;
            }
        }
        public string PromptPresenter
        {
            get
            {
                return _promptPresenter;
            }
            set
            {
                // Only the first symbol of a multi-symbol value is kept, so each empty prompt
                // shows exactly one symbol; null or empty falls back to "_".
                _promptPresenter = string.IsNullOrEmpty(value) ? DefaultPromptPresenter : CompositeTextUtils.ConvertToSymbolList(value)[0];
            }
        }
        public bool IsEmpty
        {
            get
            {
                return Tokens.Count == 0;
            }
        }

        public bool IsPromptSymbol(string symbol)
        {
            return _symbolToMatchDelegateMap.ContainsKey(symbol);
        }
        public bool IsRequiredPromptSymbol(string symbol)
        {
            return _symbolToMatchDelegateMap[symbol].IsRequired;
        }

        public bool IsContextDependentLiteral(string symbol)
        {
            return _contextLiteralToValueDelegateMap.ContainsKey(symbol);
        }

        public string TranslateContextDependentLiteral(string symbol)
        {
            Func<string, TokenizedMask, string> func;
            return _contextLiteralToValueDelegateMap.TryGetValue(symbol, out func) ? func(symbol, this) : symbol;
        }

        public bool IsControlSymbol(string symbol)
        {
            switch (symbol)
            {
                case "<":
                case ">":
                case "|":
                    return true;
            }
            return false;
        }

        public bool IsCustomPromptMarker(string symbol)
        {
            return ";" == symbol;
        }

        public bool IsResetSymbol(string symbol)
        {
            // A space or the prompt presenter typed into a prompt clears it instead of storing a
            // value.
            return symbol == PromptPresenter || symbol == " ";
        }

        /// <summary>
        /// Rebuilds all tokens from the mask symbols. With tryToKeepContent the filled prompt
        /// values are read before clearing and then re-applied from the first token, so values that
        /// no longer fit the new prompts are dropped or shifted.
        /// </summary>
        public void UpdateMask(IList<string> maskSymbols, bool tryToKeepContent)
        {
            _maskSymbols = maskSymbols;

            IList<string> cachedText = null;
            if(tryToKeepContent)
                cachedText = GetTextSymbols(MaskFormat.ExcludePromptAndLiterals);

            Tokens.Clear();

            bool? isUppercase = null;
            bool backSlashFound = false;

            for(int i = 0; i < maskSymbols.Count; ++i)
            {
                string symbol = maskSymbols[i];

                bool changeMask = true;

                // if we found backslash it means we should process
                // literal escaped-symbol that could potentially be mapped into prompt symbol
                // ("back slash" is spread to the 'symbol' array as two separate symbols).
                if(!backSlashFound)
                {
                    // this 'if' tries to parse service characters
                    // that are used to change case for the prompt symbols
                    if(IsPromptSymbol(symbol))
                    {
                        // found 'usual' mask prompt symbol: add new prompt token
                        // and set the current prompt-case marker
                        var token = new PromptToken(this, symbol, isUppercase);
                        Tokens.Add(token);
                        changeMask = false;
                    }
                    else if(IsControlSymbol(symbol))
                    {
                        // found case-change prompt marker: update the current marker
                        switch(symbol)
                        {
                            case "<":
                                isUppercase = false;
                                break;
                            case ">":
                                isUppercase = true;
                                break;
                            default:  // '|'
                                Debug.Assert(symbol == "|");
                                isUppercase = null;
                                break;
                        }
                        changeMask = false;
                    }
                    else if(IsCustomPromptMarker(symbol)
                        && (i == (maskSymbols.Count - 2)))
                    {
                        PromptPresenter = maskSymbols[i + 1];
                        break;
                    }
                }

                if(changeMask)
                {
                    if(!backSlashFound && symbol == "\\")
                    {
                        backSlashFound = true;
                    }
                    else
                    {
                        // Process literals:
                        // 1) Convert context dependant symbols if needed.
                        string actualSymbol = backSlashFound ? symbol : TranslateContextDependentLiteral(symbol);
                        // 2) If the literal is a composite text value - return symbol array.
                        // 3) Add all symbols of the value-list as literal tokens.
                        IList<string> symbols = CompositeTextUtils.ConvertToSymbolList(actualSymbol);
                        for(int symIdx = 0; symIdx < symbols.Count; ++symIdx)
                        {
                            var currentToken = new LiteralToken(this, symbols[symIdx]);
                            Tokens.Add(currentToken);
                        }

                        // The escape applies to a single mask symbol only.
                        backSlashFound = false;
                    }
                }
            }

            if(tryToKeepContent)
            {
                int dontCare;
                // Cached values are fed as added symbols at offset 0 with nothing deleted, so they
                // are applied from the first token onward.
                ProcessTextChange(0, null, cachedText, 0, false, out dontCare);
            }
        }

        // Processes symbol-by-symbol adding.
        // offset - offset into entire complex value (number of symbols - 1)
        // NB: the offset can be pointing to the literal token!
        public bool ProcessTextChange(int offset, IList<string> replacedSymbols,
            IList<string> addedSymbols, int deletedSymbolsCount, bool emulateReplace, out int cursorPosition)
        {
            cursorPosition = -1;

            int addedSymbolsCount = addedSymbols != null ? addedSymbols.Count : 0;

            Debug.Assert(!(addedSymbolsCount > 0 && deletedSymbolsCount > 0));

            int replacedSymbolsCount = replacedSymbols != null ? replacedSymbols.Count : 0;

            int tokenCount = Tokens.Count;
            bool invalid = false;

            // gather the remove and the added sequences into a single joined processing sequence
            IList<string> symbols = new List<string>(replacedSymbolsCount + addedSymbolsCount);

            if (replacedSymbolsCount > 0) ((List<string>)symbols).AddRange(replacedSymbols);
            if (addedSymbolsCount > 0) ((List<string>)symbols).AddRange(addedSymbols);

            int symbolCount = symbols.Count;
            bool activeShifting = emulateReplace;

            BeginEdit();
            try
            {
                int tokenIdx = offset;
                int symbolIdx = 0;

            	int locationsToReject = replacedSymbolsCount + deletedSymbolsCount;

                bool processed = false;
                if (symbolCount > 0)
                {
                    // null means overwrite in place; true means the first non-empty prompt hit
                    // triggers a shift right to make room (insert mode). Replacing or
                    // emulateReplace starts in overwrite mode.
                    bool? trailingBlanksToCorrect = (replacedSymbolsCount <= 0 && !activeShifting) ? true : (bool?)null;

                    while (symbolIdx < symbols.Count && !invalid && tokenIdx < tokenCount)
                    {
                        string symbol = symbols[symbolIdx];
                        MaskToken token = Tokens[tokenIdx];

                        int actualTokenIdx;

                        switch (CanApplySymbolToTokenWithSkip(symbol, tokenIdx, out actualTokenIdx))
                        {
                            case SymbolMatchResult.InvalidLiteral:
                                // note: this case should never occur since
                                // CanApplySymbolToTokenWithSkip looks ahead
                                // for the next prompt if the 'symbol' is
                                // a literal and doesn't match the processed token
                                ++tokenIdx; // skip the invalid literal
                                break;
                            case SymbolMatchResult.InvalidPrompt:
                                // A symbol that doesn't fit the prompt is dropped and the prompt
                                // is left as it was.
                                tokenIdx = actualTokenIdx;  // skip prompt tokens
                                ++symbolIdx;
                                break;
                            case SymbolMatchResult.MatchedPrompt:

                            	if (!trailingBlanksToCorrect.HasValue)
                            	{
                                    // If we are in the certain mode we can't shift back the
                                    // the content of the next non-empty prompt.
									if (actualTokenIdx == tokenIdx)
									{
									    ((PromptToken)token).Value = symbol;
									    processed = true;
									    ++tokenIdx;
									    ++symbolIdx;
									}
									else
									{
										tokenIdx = actualTokenIdx;  // skip prompt tokens
									}
                            	}
                            	else
                            	{
                                    var targetToken = Tokens[actualTokenIdx] as PromptToken;

                                    if(!(targetToken == null || targetToken.IsEmpty) && trailingBlanksToCorrect.Value)
                                    {
                                        // correct the blanks at the end of a prompt sequence
                                        // on the FIRST non-empty prompt token found
                                        trailingBlanksToCorrect = false;

                                        // check if we need to shift and if possible calculate the actual shift
                                        int blanksCount = CalcTrailingBlankTokens(actualTokenIdx + 1);

                                        // NB! make sure to hide "blanks count" detail from the
                                        // client
                                        symbols = GetApplicableSymbolList(symbols, symbolIdx, actualTokenIdx, blanksCount);
                                        symbolIdx = 0;
                                        invalid = blanksCount == 0 || !ShiftSymbols(actualTokenIdx, symbols.Count);
                                    }

                                    targetToken.Value = symbol;
                                    processed = true;
                                    ++symbolIdx;
                                    tokenIdx = actualTokenIdx + 1;
                            	}
                                break;
                            case SymbolMatchResult.MatchedLiteral:
                                ++symbolIdx;
                                ++tokenIdx;
                                break;
                            default:
                                Debug.Assert(false);
                                break;
                        }


						// Once the replaced or deleted range has been passed, the remaining added
						// symbols switch to insert mode.
						if (!activeShifting && tokenIdx - offset >= locationsToReject && !trailingBlanksToCorrect.HasValue)
						{
							trailingBlanksToCorrect = true;
						}
                    }
                }

                if (!invalid)
                {
                    // Cursor is a character offset, not a token index: literals may be several
                    // characters long.
                    cursorPosition = GetTextLength(tokenIdx);

                    // Part of the replaced or deleted range not yet covered by typed symbols, e.g.
                    // deleting 3 from offset 2 with nothing typed gives 3.
                    int remainingSymbols = locationsToReject - (tokenIdx - offset);
                    // A pure delete counts as processed even though no prompt was written.
                    processed |= replacedSymbolsCount == 0;

                    // process any remaining remove symbols or additional "shifts"
                    if (remainingSymbols > 0 && processed)
                    {
                        int maxTokenIdx = Math.Min(tokenIdx + remainingSymbols, tokenCount);

                        // Replace mode only clears the remaining prompts; nothing to the right
                        // moves.
                        if (emulateReplace) // fast track
                        {
                            for (int t = tokenIdx; t < maxTokenIdx; ++t)
                            {
                                if (!Tokens[t].IsLiteral)
                                {
(((PromptToken)Tokens[t])).ClearValue();
                                }
                            }
                        }
                        else
                        {
                            for (int t = tokenIdx; t < maxTokenIdx; ++t)
                            {
                                if (Tokens[t].IsLiteral)
                                    --remainingSymbols;
                            }

                            invalid = !ShiftSymbols(tokenIdx, -remainingSymbols);
                        }
                    }
                }

                // A replacement where no symbol matched any prompt fails the edit as a whole.
                invalid |= !processed;
            }
            finally
            {
                if (invalid)
                {
                    cursorPosition = -1;
                    CancelEdit();
                }
                else
                {
                    EndEdit();
                }
            }
            return !invalid;
        }


        public IList<string> GetTextSymbols()
        {
            return GetTextSymbols(MaskFormat.IncludePromptAndLiterals, false);
        }

        public IList<string> GetTextSymbols(MaskFormat maskFormat)
        {
            return GetTextSymbols(maskFormat, false);
        }

        /// <summary>
        /// promptsAsSpaces outputs a space for each included empty prompt instead of the prompt
        /// presenter; empty prompts in the excluding formats are skipped.
        /// </summary>
        public IList<string> GetTextSymbols(MaskFormat maskFormat, bool promptsAsSpaces)
        {
            bool includePrompts = maskFormat == MaskFormat.IncludePrompt ||
                                  maskFormat == MaskFormat.IncludePromptAndLiterals;
            bool includeLiterals = maskFormat == MaskFormat.IncludeLiterals ||
                                   maskFormat == MaskFormat.IncludePromptAndLiterals;

            var res = new List<string>(Tokens.Count);

            for(int t = 0; t < Tokens.Count; ++t)
            {
                bool addToken;
                bool isEmptyToken = false;

                MaskToken currentToken = Tokens[t];

                if(currentToken.IsLiteral)
                    addToken = includeLiterals;
                else
                {
                    isEmptyToken = ((PromptToken)currentToken).IsEmpty;
                    addToken = !isEmptyToken || includePrompts;
                }

                if (addToken)
                {
                    res.Add((isEmptyToken && promptsAsSpaces) ? " " : currentToken.OutputSymbol);
                }
            }

            return res;
        }

        /// <summary>
        /// Valid only when every required prompt ("0", "L", "A", "&amp;") holds a value; optional
        /// ones may stay empty.
        /// </summary>
        public bool GetIsValid()
        {
            for (int t = 0; t < Tokens.Count; ++t)
            {
                var token = Tokens[t] as PromptToken;
                if (token != null && token.IsEmpty && IsRequiredPromptSymbol(token.OriginalSymbol))
                {
                    return false;
                }
            }

            return true;
        }


        internal Func<string, bool> GetMatchPromptDelegate(string promptSymbol)
        {
            return _symbolToMatchDelegateMap[promptSymbol].MatchDelegate;
        }


        private void BeginEdit()
        {
            foreach(var t in Tokens) t.BeginEdit();
        }
        private void EndEdit()
        {
            foreach(var t in Tokens) t.EndEdit();
        }
        private void CancelEdit()
        {
            foreach(var t in Tokens) t.CancelEdit();
        }

        private enum SymbolMatchResult
        {
            MatchedPrompt = 0,
            MatchedLiteral = 1,
            InvalidPrompt = 2,
            InvalidLiteral = 3
        }

        private SymbolMatchResult CanApplySymbolToToken(string symbol, MaskToken token)
        {
            if (token.MatchSymbol(symbol))
            {
                return token.IsLiteral ? SymbolMatchResult.MatchedLiteral : SymbolMatchResult.MatchedPrompt;
            }

            return token.IsLiteral ? SymbolMatchResult.InvalidLiteral : SymbolMatchResult.InvalidPrompt;
        }

        // Shifts the prompt values starting at 'offset' by 'shift' prompt positions
        // (positive - towards the end, negative - towards the beginning). Returns false
        // if there is not enough room or a moved value doesn't match its new prompt.
        private bool ShiftSymbols(int offset, int shift)
        {
            if (shift == 0) return true;

            int leftFixedPromptIdx, rightFixedPromptIdx, t;
            PromptToken promptFixed;

            if (shift > 0)
            {
                // simple shifting to the right:
                // a) insert several empty symbols somewhere in the middle
                //    of the existing content
                // b) delete non-empty symbols somewhere at the beginning
                //    of the entire line/sequence

                leftFixedPromptIdx = Tokens.Count - 1;
                rightFixedPromptIdx = leftFixedPromptIdx + 1;

                // Collects shift+1 prompts walking left from the end; the first shift of them must
                // be empty and at or after offset, otherwise the content would fall off the end.
                for(t = 0; !(t > shift); ++t)
                {
                    rightFixedPromptIdx = FindNextPrompt(rightFixedPromptIdx, false);
                    if (rightFixedPromptIdx < 0)
                    {
                        return false;
                    }

                    if(t == 0) leftFixedPromptIdx = rightFixedPromptIdx;

                    promptFixed = (PromptToken)Tokens[rightFixedPromptIdx];

                    // note: the sequence is too long, we can't shift.
					if (t != shift && (!promptFixed.IsEmpty || rightFixedPromptIdx < offset)) return false;
                }

                // move fixed prompt tokens from the left-most empty token
                // all the way to the starting point "nullifying" empty
                // prompt tokens while shifting
                int rightMovingIdx = rightFixedPromptIdx;
                int leftMovingIdx = leftFixedPromptIdx;

                // Copies values rightward prompt by prompt, back to offset, so each prompt
                // receives the value from 'shift' prompts before it; a value that fails its new
                // prompt's test aborts the shift.
                for(/*completed*/; !(rightMovingIdx < offset); 
                    rightMovingIdx = FindNextPrompt(rightMovingIdx, false),
                    leftMovingIdx = FindNextPrompt(leftMovingIdx, false))
                {
                    PromptToken promptMovingTo = (PromptToken)Tokens[leftMovingIdx];
                    var promptMovingFrom = (PromptToken)Tokens[rightMovingIdx];

                    if(promptMovingFrom.IsEmpty)
                        promptMovingTo.ClearValue();
                    else
                    {
                        string movedSymbolValue = promptMovingFrom.Value;
                        if (CanApplySymbolToToken(movedSymbolValue, promptMovingTo) == SymbolMatchResult.MatchedPrompt)
                            promptMovingTo.Value = movedSymbolValue;
                        else return false;
                    }
                }
            }
            else
            {
                // simple shifting to the left:
                // a) delete a series of symbols (with trailing blanks) from the
                //    middle of the existing content (validation == length)
                // b) insert non-empty symbols somewhere at the beginning of the
                //    entire line (validation = trailing blanks)
				shift = -shift;			

                // shift left while moving over the range of supplied masked edit symbols
                leftFixedPromptIdx = offset;
                rightFixedPromptIdx = leftFixedPromptIdx - 1;

                for (t = 0; t < shift; ++t)
                {
                    rightFixedPromptIdx = FindNextPrompt(rightFixedPromptIdx, true);
                    if (rightFixedPromptIdx < 0)
                    {
                        // not enough prompts to the left to pull up!
                        return false;
                    }

                    if (t == 0) leftFixedPromptIdx = rightFixedPromptIdx;

                    promptFixed = (PromptToken)Tokens[rightFixedPromptIdx]; 
                }

                // pull up rightmost prompt to the left of the first prompt off
                // left shift range
                rightFixedPromptIdx = FindNextPrompt(rightFixedPromptIdx, true);

                // move fixed prompt tokens from the left-most empty token
                // all the way to the starting point "nullifying" empty
                // prompt tokens while shifting
                int rightMovingIdx = rightFixedPromptIdx;
                int leftMovingIdx = leftFixedPromptIdx;

                for(/*completed*/; !(leftMovingIdx < 0);
                    /*completed*/ leftMovingIdx = FindNextPrompt(leftMovingIdx, true))
                {
                    PromptToken promptMovingTo = (PromptToken)Tokens[leftMovingIdx];
                    if (! (rightMovingIdx < 0))
                    {
                    var promptMovingFrom = (PromptToken)Tokens[rightMovingIdx];


                    if(promptMovingFrom.IsEmpty)
                        promptMovingTo.ClearValue();
                    else
                    {
                        string movedSymbolValue = promptMovingFrom.Value;
                        if (CanApplySymbolToToken(movedSymbolValue, promptMovingTo) == SymbolMatchResult.MatchedPrompt)
                            promptMovingTo.Value = movedSymbolValue;
                        else return false;
                    }

                    rightMovingIdx = FindNextPrompt(rightMovingIdx, true);
                    }
                    else
                    {
                        // Once the source runs out, the tail prompts are emptied.
                        promptMovingTo.ClearValue();
                    }
                }
            }

            return true;
        }


        private int FindNextPrompt(int offset, bool toTheRight)
        {
            int tokenCount = Tokens.Count;
            // Clamped to -1..Count so that searching from "before start" or "after end" is valid.
            if(offset < -1)
                offset = -1;
            else
                if(offset > tokenCount) offset = tokenCount;

            int stepMultiplier;
            int start, stop;

            if(toTheRight)
            {
                stepMultiplier = 1;
                start = offset + 1;
                stop = tokenCount;
            }
            else
            {
                stepMultiplier = -1;
                start = offset - 1;
                stop = -1;
            }

            for(int idx = start; !(idx == stop); idx += stepMultiplier)
            {
                if (!Tokens[idx].IsLiteral) return idx;
            }

            return -1; // reached the end of the token's array
        }


        // skips immediate literals (if 'tokenIdx' token is literal) updates token index
        private SymbolMatchResult CanApplySymbolToTokenWithSkip(string symbol, int tokenIdx, out int actualTokenIdx)
        {
            MaskToken t = Tokens[tokenIdx];

            SymbolMatchResult res = CanApplySymbolToToken(symbol, t);
            actualTokenIdx = tokenIdx;

            // A symbol that doesn't match a literal is tried against the next prompt instead, so
            // typing "12" into "0-0" fills both prompts.
            if(res == SymbolMatchResult.InvalidLiteral)
            {
                int nextPromptIdx = FindNextPrompt(tokenIdx, true);
                if(!(nextPromptIdx < 0))
                {
                    res = CanApplySymbolToToken(symbol, Tokens[nextPromptIdx]);
                    actualTokenIdx = nextPromptIdx;
                }
            }

            return res;
        }

        // collects the symbols (starting at 'symbolIdx') that can be applied to the
        // tokens starting at 'tokenIdx', until 'promptCount' prompts are matched
        private IList<string> GetApplicableSymbolList(IList<string> symbols, int symbolIdx, int tokenIdx, int promptCount)
        {
            var res = new List<string>(symbols.Count);

            // cross-counter protect
            for(int symIdx = symbolIdx, tokIdx = tokenIdx; /*below*/
                symIdx < symbols.Count && tokIdx < Tokens.Count && promptCount > 0; ++symIdx)
            {
                string currentSymbol = symbols[symIdx];
                int actualIdx;

                SymbolMatchResult res2 = CanApplySymbolToTokenWithSkip(currentSymbol, tokIdx, out actualIdx);

                bool add = true;

                switch(res2)
                {
                    case SymbolMatchResult.MatchedPrompt:
                        --promptCount;
                        break;
                    case SymbolMatchResult.MatchedLiteral:
                        break;
                    default: // InvalidPrompt, InvalidLiteral
                        add = false;
                        break;
                }

                if(add)
                {
                    res.Add(currentSymbol);
                    tokIdx = actualIdx + 1; // don't forget to skip already used tokens
                }
            }

            return res;
        }

        // counts the empty prompt tokens from 'mostLeftIdx' (negative values
        // are treated as zero) to the end of the token list
        private int CalcTrailingBlankTokens(int mostLeftIdx)
        {
            int res = 0;
            for(int t = Math.Max(mostLeftIdx, 0), tokenCount = Tokens.Count - 1;
                !(tokenCount < t);
                --tokenCount)
            {
                var prompt = Tokens[tokenCount] as PromptToken;
                if(prompt != null && prompt.IsEmpty) ++res;
            }
            return res;
        }

        // length of the text produced by the first 'tokenCount' tokens
        private int GetTextLength(int tokenCount)
        {
            int res = 0;
            for(int t = 0; t < tokenCount; ++t)
                res += Tokens[t].OutputSymbol.Length;
            return res;
        }

        // rebuilds the culture-dependent literals and restores the prompt values
        private void UpdateCulture()
        {
            if(IsEmpty) return;

            var prompts = new List<PromptToken>(Tokens.Count);
            for(int t = 0; t < Tokens.Count; ++t)
            {
                var prompt = Tokens[t] as PromptToken;
                if(prompt != null) prompts.Add(prompt);
            }

            // no literals - nothing depends on the culture
            if(prompts.Count == Tokens.Count) return;

            // Rebuilding drops the prompt tokens, so the old ones are saved first and their values
            // copied back in order; the mask's prompt sequence does not depend on culture, so the
            // order matches.
            UpdateMask(_maskSymbols, false);

            for(int t = 0, promptIdx = 0; t < Tokens.Count && promptIdx < prompts.Count; ++t)
            {
                var prompt = Tokens[t] as PromptToken;
                if(prompt != null)
                {
                    PromptToken oldPrompt = prompts[promptIdx];
                    if(!oldPrompt.IsEmpty) prompt.Value = oldPrompt.Value;
                    ++promptIdx;
                }
            }
        }
        
    }
}
