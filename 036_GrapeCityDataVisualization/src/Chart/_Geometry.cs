/*
 * Paths hold a list of drawing commands and compare by them. _Path stores the list it is given, or
 * an empty one. _SvgPath keeps an expression string and fills the same inherited list by parsing
 * it on the first read of commands. _Path compares command lists through the shared array
 * comparer, while _SvgPath compares expression strings only.
 */
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public  class _Path : IPath, IEquatable<IPath>
    {
        /// <summary>
        /// Shared with _SvgPath, which replaces it after parsing; the list passed in is kept rather
        /// than copied, and the getter returns it itself, so callers that add to it change the
        /// path.
        /// </summary>
        protected List<IPathCommand> _pathCommands;

        public _Path(List<IPathCommand> commands = null)
        {
            this._pathCommands = commands != null ? commands : new List<IPathCommand>();
        }
        [System.Obsolete("The \"expression\" has been deprecated.")] 
        public string expression
        {
            get
            {
                return _PathCommandUtility._getPathExpression(this, false);
            }
        }

        public virtual List<IPathCommand> commands
        {
            get
            {
                return this._pathCommands;
            }
        }

        /// <summary>
        /// An _SvgPath argument passes the is _Path test, so its commands getter runs and may parse
        /// its expression before the lists are compared.
        /// </summary>
        public virtual bool equalsWith(IPath other)
        {
            if ((other == null) == true) return false;
            if (((object)this == (object)other) == true) return true;
            if (other is _Path == true)
            {
                return _PathCommandEqualityComparer._pathCommandArrayEqualityComparer._equalsWith(this.commands, (other as _Path).commands);
            }
            return false;
        }
    }

    public  class _SvgPath : _Path, ISvgPath
    {
        private string _svg;

        public _SvgPath(string expression = null)           
            : base(null)
        {
            if ((expression == null) == true)
            {
                this._svg = "";
                return;
            }
            this._svg = expression;
        }

        public override List<IPathCommand> commands
        {
            get
            {
                // An empty expression never reaches the builder; a non-empty one is parsed only
                // while the list is still empty, and a null result is stored as an empty list.
                if (this._expression != "")
                {
                    if (this._pathCommands.Count == 0)
                    {
                        var commands = _PathCommandBuilder._defaultPathCommandBuilder._buildPathCommands(this._svg);
                        this._pathCommands = commands != null ? commands : new List<IPathCommand>();
                    }
                }
                return this._pathCommands;
            }
        }

        public string _expression
        {
            get
            {
                return this._svg;
            }
        }

        public override bool equalsWith(IPath other)
        {
            if ((other == null) == true) return false;
            if (((object)this == (object)other) == true) return true;
            if (other is _SvgPath == true)
            {
                // Plain string comparison: nothing is parsed, so expressions that differ only in
                // spacing are unequal.
                return this._expression == (other as _SvgPath)._expression;
            }
            return false;
        }
    }
}
