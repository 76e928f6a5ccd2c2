/*
 * Defines a fixed set of liturgical seasons as shared static instances, each pairing a display
 * name with a color, and converts between those instances and their names. Equality compares name
 * and color rather than references, and the == operator routes through Equals once nulls are
 * handled. Parse and TryParse map a name back to one of the static instances and fall back to None
 * for unrecognized text.
 */
using System;
using RENVATRA.Dialogs;

namespace LANROTOR.Recordsets
{
    public sealed class Season : CustomNode
    {
        public static readonly Season None = new Season("None", LiturgicalColor.None);
        public static readonly Season Advent = new Season("Advent", LiturgicalColor.Blue);
        public static readonly Season Christmas = new Season("Christmas", LiturgicalColor.White);
        public static readonly Season Epiphany = new Season("Epiphany", LiturgicalColor.Green);
        public static readonly Season Lent = new Season("Lent", LiturgicalColor.Purple);
        public static readonly Season Easter = new Season("Easter", LiturgicalColor.White);
        public static readonly Season Pentecost = new Season("Pentecost", LiturgicalColor.Green);
        
        public string name;
        public LiturgicalColor color;

        /// <summary>
        /// The constructor is protected on a sealed class, so only code inside this class can
        /// create instances, and the shown code creates only the seven statics above.
        /// </summary>
        protected Season( string name, LiturgicalColor color )
        {
            this.name = name;
            this.color = color;
        }

        public override string ToString()
        {
            return name;
        }

        #region CustomNode Requirement
        /// <summary>
        /// Text returns the name, and the setter ignores any value assigned, so the node's text
        /// cannot be changed through this property.
        /// </summary>
        public override string Text { get { return name; } set { } }
        #endregion
        #region Equality functions

        public override bool Equals( object obj )
        {
            if ( obj is Season )
            {
                Season other = (Season)obj;
                return this.name == other.name && this.color.Equals( other.color );
            }
            return base.Equals( obj );
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==( Season a, Season b )
        {
            // Casting to Object compares references with null and avoids calling this operator
            // recursively; two nulls are equal, and a single null is not.
            if ( (Object)a == null || (Object)b == null )
                return ((Object)a == null) && ((Object)b == null);
            return a.Equals( b );
        }

        public static bool operator !=( Season a, Season b )
        {
            return !(a == b);
        }

        #endregion
        #region Static Parse Functions

        /// <summary>
        /// Each call builds a new array in declaration order, with seven entries when includeNone
        /// is true (None first) and six otherwise.
        /// </summary>
        public static Season[] GetSeasons( bool includeNone )
        {
            if ( includeNone )
                return new Season[] { None, Advent, Christmas, Epiphany, Lent, Easter, Pentecost };
            return new Season[] { Advent, Christmas, Epiphany, Lent, Easter, Pentecost };
        }
        
        // ToString is implicitly the inverse of this method.
        public static Season Parse( String name )
        {
            Season season;
            // The bool result is discarded, so an unknown name such as "Summer" returns None, just
            // as "None" itself does.
            TryParse( name, out season );
            return season;
        }

        // ToString is implicitly the inverse of this method.
        public static bool TryParse( String name, out Season season )
        {
            switch ( name )
            {
                case "Advent":
                    season = Advent;
                    break;
                case "Christmas":
                    season = Christmas;
                    break;
                case "Epiphany":
                    season = Epiphany;
                    break;
                case "Lent":
                    season = Lent;
                    break;
                case "Easter":
                    season = Easter;
                    break;
                case "Pentecost":
                    season = Pentecost;
                    break;
                case "None":
                    season = None;
                    break;
                // Matching is exact and case-sensitive, so "advent" or a null name ends up here,
                // setting None and returning false.
                default:
                    season = None;
                    return false;
            }
            return true;
        }

        #endregion
    }
}
