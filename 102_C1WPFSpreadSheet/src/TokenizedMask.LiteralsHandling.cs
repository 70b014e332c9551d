namespace C1.WPF.SpreadSheet
{
    using System;
    using System.Collections.Generic;

    partial class TokenizedMask
    {
        // prompt symbol description:
        // {string symbol ==> (delegate that checks if a value matches, is the prompt required)}
        private class PromptSymbolInfo
        {
            private readonly Func<string, bool> _matchDelegate;
            private readonly bool _isRequired;

            public PromptSymbolInfo(Func<string, bool> matchDelegate, bool isRequired)
            {
                _matchDelegate = matchDelegate;
                _isRequired = isRequired;
            }

            public Func<string, bool> MatchDelegate
            {
                get
                {
                    return _matchDelegate;
                }
            }
            public bool IsRequired
            {
                get
                {
                    return _isRequired;
                }
            }
        }
        private class PromptSymbolToMatchDelegateMap : Dictionary<string, PromptSymbolInfo>
        {
        }

        // maps a context dependent literal to the delegate that returns
        // its actual (culture-specific) value
        private class ContextDependentLiteralToActualSymbolDelegateMap : Dictionary<string, Func<string, TokenizedMask, string>>
        {
        }

    }
}
