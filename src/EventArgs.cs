/*
 * Generic event-argument classes carrying one, two or three typed values. Each level derives from
 * the previous one, so a handler typed for fewer arguments can accept an instance with more.
 * Values are set only through constructors, which pass the earlier arguments to the base class,
 * and are exposed read-only.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Helpers.Extensions
{
    public class EventArgs<TArgument1> : EventArgs
    {

        #region Field(s)

        /// <summary>
        /// Assigned only in the constructor; whatever is passed, null included, is stored as given.
        /// </summary>
        TArgument1 _argument1;

        #endregion Field(s)


        #region Property(s)

        public TArgument1 Argument1
        {
            get { return _argument1; }
        }

        #endregion Property(s)


        #region Constructor(s)

        public EventArgs(TArgument1 argument1)
            : base()
        {
            _argument1 = argument1;
        }

        #endregion Constructor(s)
    }


    public class EventArgs<TArgument1, TArgument2> : EventArgs<TArgument1>
    {

        #region Field(s)

        TArgument2 _argument2;

        #endregion Field(s)


        #region Property(s)

        /// <summary>
        /// The private setter keeps the value fixed after construction, matching Argument1's
        /// getter-only property.
        /// </summary>
        public TArgument2 Argument2 { get { return _argument2; } private set { _argument2 = value; } }

        #endregion Property(s)


        #region Constructor(s)

        public EventArgs(TArgument1 argument1, TArgument2 argument2)
            : base(argument1)
        {
            Argument2 = argument2;
        }

        #endregion Constructor(s)
    }
    
    
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
    public class EventArgs<TArgument1, TArgument2, TArgument3> : EventArgs<TArgument1,TArgument2>
    {

        #region Field(s)

        TArgument3 _argument3;

        #endregion Field(s)


        #region Property(s)

        public TArgument3 Argument3 { get { return _argument3; } private set { _argument3 = value; } }

        #endregion Property(s)


        #region Constructor(s)

        /// <summary>
        /// Each constructor forwards the earlier arguments up the chain, so this one fills
        /// Argument1 in the first class and Argument2 in the second.
        /// </summary>
        public EventArgs(TArgument1 argument1, TArgument2 argument2, TArgument3 argument3)
            : base(argument1, argument2)
        {
            Argument3 = argument3;
        }

        #endregion Constructor(s)
    }
}
